/*
 * Checks the level rules under the play itself. These are how tile layers are filled, what
 * collision is answered at and beyond a level's edges, the camera in a small level, landing on
 * platforms from above, a door opening, and death on the animated layer. Some checks go through
 * the running game. Others build a Door, an Enemy_Jumper or a Player by hand with tiny tile lists
 * and step them with a fixed GameTime, so one rule is tested without a loaded level.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CaveBottom.Tests
{
    public class LevelRulesTests
    {
        [Fact]
        public void LoadTilesFillsEachLayerRowByRowWithTheTileTexturesCollision()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                Guide.IsTrialMode = false;
                GameHarness.Enter(screen, "Levels/TheDeepCave_08", 2, 15);

                // TheDeepCave_08 is 32 by 18, and every one of the four layers holds one Tile per
                // cell, 576 each.
                foreach (List<Tile> layer in new[] { screen.levelTilesBehind, screen.levelTilesGround, screen.levelTilesInfront, screen.levelTilesAnimated })
                    Assert.Equal(32 * 18, layer.Count);

                // The layers are indexed row * width + column, so 16 * 32 + 13 is column 13 of row
                // 16. The Tile's Position holds that cell, (13, 16), not pixels.
                Tile rock = screen.levelTilesGround[16 * 32 + 13];
                Assert.Equal(1, rock.Id);
                Assert.Equal(new Vector2(13, 16), rock.Position);
                Assert.Equal(Global.TileCollision.Impassable, rock.Collision);

                Tile hole = screen.levelTilesGround[16 * 32 + 14];
                Assert.Equal(0, hole.Id);
                Assert.Equal(Global.TileCollision.Passable, hole.Collision);

                GameHarness.Enter(screen, "Levels/TheDeepCave_04", 2, 15);
                // The animated lava tile's AniPlayer must use the very TileTexture object the
                // level holds for Id 5, not a copy. The tile that follows is read from the
                // in-front layer.
                Tile lava = screen.levelTilesAnimated[16 * 32 + 10];
                Assert.Equal(5, lava.Id);
                Assert.Equal(Global.TileCollision.Impassable, lava.Collision);
                Assert.Same(GameHarness.LevelOf(screen).TileTexture[5], lava.AniPlayer.TileTexture);
                Assert.Equal(4, screen.levelTilesInfront[15 * 32 + 13].Id);
            }
        }

        [Fact]
        public void GetCollisionWallsTheSidesAndOpensTopAndBottom()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();

                // Beyond the level, columns -1 and 48 answer Impassable while rows -1 and 18
                // answer Passable. Inside, the corners (0, 0) and (47, 17) are rock and (28, 10)
                // is a platform.
                Assert.Equal(Global.TileCollision.Impassable, screen.GetCollision(-1, 5));
                Assert.Equal(Global.TileCollision.Impassable, screen.GetCollision(48, 5));
                Assert.Equal(Global.TileCollision.Passable, screen.GetCollision(5, -1));
                Assert.Equal(Global.TileCollision.Passable, screen.GetCollision(5, 18));
                Assert.Equal(Global.TileCollision.Impassable, screen.GetCollision(0, 0));
                Assert.Equal(Global.TileCollision.Impassable, screen.GetCollision(47, 17));
                Assert.Equal(Global.TileCollision.Platform, screen.GetCollision(28, 10));
                Assert.Equal(Global.TileCollision.Passable, screen.GetCollision(5, 5));
            }
        }

        [Fact]
        public void TheCameraStaysStillInALevelNoLargerThanTheScreen()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                // In TheDeepCave_41, walking right past x 700 must still leave the camera at 0.
                GameHarness.Enter(screen, "Levels/TheDeepCave_41", 14, 15);
                game.Hold(screen, 30, Keys.Right);
                Assert.True(GameHarness.PlayerOf(screen).Position.X > 700);
                Assert.Equal(0, GameHarness.Get<float>(screen, "cameraPositionXAxis"));
            }
        }

        [Fact]
        public void ThePlayerAndAJumperLandOnAPlatformFromAbove()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                Player player = GameHarness.PlayerOf(screen);
                // Dropped at (980, 480) in the start level, the player must land on a platform and
                // rest at y 520.
                player.Position = new Vector2(980, 480);
                game.Frames(1);
                game.RunUntil(() => player.IsOnGround, 60);
                Assert.Equal(520, player.Position.Y);
            }

            // The jumper gets a map one column wide and three rows high, with one platform tile in
            // row 2, and a 40 by 40 frame for both animations.
            TileTexture frame = new TileTexture { FrameWidth = 40, Height = 40 };
            Enemy_Jumper jumper = new Enemy_Jumper
            {
                IdleAnimation = frame, JumpAnimation = frame, Position = new Vector2(20, 40), levelWidth = 1, levelHeight = 3,
                levelTiles = new List<Tile> { new Tile { Id = 2, Position = new Vector2(0, 2), Collision = Global.TileCollision.Platform } },
            };
            // Thirty updates of 1/60 s each let it fall from y 40 and stand on the platform at y
            // 80.
            for (int i = 0; i < 30; i++)
                jumper.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1 / 60.0)));
            Assert.True(jumper.IsOnGround);
            Assert.Equal(80, jumper.Position.Y);
        }

        [Fact]
        public void AClosedDoorIsEnteredOnlyOnceItHasOpened()
        {
            // EnterRectangle stays empty while the door is closed. One 0.6 s update does not open
            // it, and a second one does, so opening takes between 0.6 and 1.2 s. The open
            // rectangle is localBounds moved by Position: (0, 0, 80, 40) plus (80, 120) gives (80,
            // 120, 80, 40).
            Door door = new Door { PosX = 2, PosY = 3, NotVisible = false };
            door.Position = new Vector2(80, 120);
            door.localBounds = new Rectangle(0, 0, 80, 40);

            Assert.Equal(Rectangle.Empty.Size, door.EnterRectangle.Size);
            door.IsOpening = true;
            door.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(0.6)));
            Assert.False(door.Open);
            door.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(0.6)));
            Assert.True(door.Open);
            Assert.Equal(new Rectangle(80, 120, 80, 40), door.EnterRectangle);
        }

        [Fact]
        public void ADeadlyTileAtTheEndOfTheAnimatedLayerKillsThePlayer()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                Level level = GameHarness.LevelOf(screen);
                // The lava entry gets its sprite from content before the hand-made animated tile
                // uses it.
                TileTexture lava = level.TileTexture[5];
                lava.Texture = game.Game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/lava");
                // The deadly tile is the last of the two animated tiles. One ApplyPhysics call
                // with the player at (60, 30) must already kill him.
                List<Tile> animated = new List<Tile>
                {
                    new Tile { Id = 0, Position = new Vector2(0, 0), Collision = Global.TileCollision.Passable },
                    new Tile { Id = 5, Position = new Vector2(1, 0), Collision = Global.TileCollision.Impassable, AniPlayer = new AnimationPlayer { TileTexture = lava } },
                };
                Player player = new Player(game.Game.Content, new List<Tile>(), animated, 1, 2, new List<Door>(), 99,
                                           new List<Enemy_Crawler>(), new List<Enemy_Circle>(), new List<Item_BeamStream>(), PlayerIndex.One);
                player.Position = new Vector2(60, 30);

                player.ApplyPhysics(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1 / 60.0)));

                Assert.False(player.IsAlive);
            }
        }
    }
}
