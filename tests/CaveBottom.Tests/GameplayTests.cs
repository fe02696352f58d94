/*
 * Plays the game from New Game and checks movement, the camera, death and respawn, how each enemy
 * kind moves, the gravity items, and doors. The tests mostly set the player's position or velocity
 * directly and step frames rather than steering him. GameHarness.Enter loads a level through the
 * screen's private LoadLevel, as a door would. After each Enter, the Level and Player are fetched
 * again so the test reads the freshly loaded ones. Enter and the start-cell fields take tile
 * cells, while Position is in pixels. The trial flag decides whether TheDeepCave_08 can be loaded
 * directly, so tests that need that level clear the flag first.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CaveBottom.Tests
{
    public class GameplayTests
    {
        [Fact]
        public void NewGameStartsTheStartLevelAtItsCell()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                // Three frames let the level run before its start state is read. The ground layer
                // holds one Tile per cell of a 48 by 18 level, giving 864 tiles.
                game.Frames(3);

                Assert.Equal("Levels/TheDeepCave_01", screen.localLevel);
                Assert.Equal("The Deep Cave 1", GameHarness.LevelOf(screen).Name);
                Assert.Equal(48 * 18, screen.levelTilesGround.Count);
                Assert.Equal(new Vector2(100, 640), GameHarness.PlayerOf(screen).Position);
                Assert.Equal(0, Global.DeathCount);
            }
        }

        [Fact]
        public void PlayerWalksJumpsLandsStopsAtTheWallAndTheCameraFollows()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                Player player = GameHarness.PlayerOf(screen);

                // Thirty frames of Right must carry the player past x 200 while he stays on the
                // floor at y 640.
                game.Hold(screen, 30, Keys.Right);
                Assert.True(player.Position.X > 200);
                Assert.Equal(640, player.Position.Y);

                // Fifteen frames of Z must lift him above 560, since smaller y is higher on the
                // screen. RunUntil then waits for the landing back on 640.
                game.Hold(screen, 15, Keys.Z);
                Assert.True(player.Position.Y < 560);
                game.RunUntil(() => player.IsOnGround);
                Assert.Equal(640, player.Position.Y);

                // Ninety frames of Left are enough to reach the left wall, where he stops at x 50
                // and the camera stays at 0.
                game.Hold(screen, 90, Keys.Left);
                Assert.Equal(50, player.Position.X);
                Assert.Equal(0, GameHarness.Get<float>(screen, "cameraPositionXAxis"));

                // Two hundred frames of Right take him far enough that the camera starts to
                // scroll.
                game.Hold(screen, 200, Keys.Right);
                Assert.True(GameHarness.Get<float>(screen, "cameraPositionXAxis") > 0);
            }
        }

        [Fact]
        public void TouchingAnEnemyKillsAndXRespawnsAtTheStartWithEnemiesReset()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                Enemy_Crawler crawler = GameHarness.LevelOf(screen).Enemy_Crawler[0];
                // The crawler's placed start is (740, 440). It must have moved within 20 frames so
                // that the later reset can be seen.
                Vector2 crawlerStart = new Vector2(740, 440);
                game.Frames(20);
                Assert.NotEqual(crawlerStart, crawler.Position);

                // Putting the player on the crawler kills him in one frame. The ten frames after
                // that must not count the same death again.
                GameHarness.PlayerOf(screen).Position = crawler.Position;
                game.Frames(1);

                Assert.False(GameHarness.PlayerOf(screen).IsAlive);
                Assert.Equal(1, Global.DeathCount);
                game.Frames(10);
                Assert.Equal(1, Global.DeathCount);

                // Reverse is set to True first, so that pressing X is seen to restore normal
                // gravity as well as bring the player back alive at (100, 640).
                Global.reverse = Global.Reverse.True;
                game.Hold(screen, 1, Keys.X);
                Assert.Equal(Global.Reverse.False, Global.reverse);
                Player player = GameHarness.PlayerOf(screen);
                Assert.True(player.IsAlive);
                Assert.Equal(new Vector2(100, 640), player.Position);
                // Hold runs one frame after the X input, so the crawler may already have crept a
                // little from its start. Its y must match exactly, but its x only needs to be
                // within 5 pixels.
                Assert.Equal(crawlerStart.Y, crawler.Position.Y);
                Assert.True(System.Math.Abs(crawler.Position.X - crawlerStart.X) < 5);
            }
        }

        [Fact]
        public void EnemiesMoveAsTheirKindsDo()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();

                // Cell (2, 15) of TheDeepCave_04 has a circle, a bouncer and a jumper. The bouncer
                // is moved to y 640, the floor height the player walks at.
                GameHarness.Enter(screen, "Levels/TheDeepCave_04", 2, 15);
                Level level = GameHarness.LevelOf(screen);
                level.Enemy_Bouncer[0].Position = new Vector2(660, 640);
                Vector2 circle = level.Enemy_Circle[0].Position;
                Vector2 bouncer = level.Enemy_Bouncer[0].Position;
                float jumperTop = level.Enemy_Jumper[0].Position.Y;
                // The jumper's highest point is tracked every frame because a single sample after
                // 90 frames could catch it between jumps.
                for (int i = 0; i < 90; i++)
                {
                    game.Frames(1);
                    jumperTop = System.Math.Min(jumperTop, level.Enemy_Jumper[0].Position.Y);
                }
                Assert.NotEqual(circle, level.Enemy_Circle[0].Position);
                // The bouncer must travel sideways only, keeping its y, and the jumper must get
                // above 600 and come back down to 640 within 120 frames.
                Assert.Equal(bouncer.Y, level.Enemy_Bouncer[0].Position.Y);
                Assert.NotEqual(bouncer.X, level.Enemy_Bouncer[0].Position.X);
                Assert.True(jumperTop < 600);
                game.RunUntil(() => level.Enemy_Jumper[0].Position.Y == 640, 120);

                // The maggot rises out of its hole when the player is over it.
                Guide.IsTrialMode = false;
                // TheDeepCave_08 is loaded with the trial off; ten frames with the player at x 600
                // must bring the maggot above 680.
                GameHarness.Enter(screen, "Levels/TheDeepCave_08", 2, 15);
                level = GameHarness.LevelOf(screen);
                GameHarness.PlayerOf(screen).Position = new Vector2(600, 640);
                game.Frames(10);
                Assert.True(level.Enemy_Maggot[0].Position.Y < 680);

                // Falling spikes fall when the player is below and burst on the floor.
                GameHarness.Enter(screen, "Levels/TheDeepCave_08", 2, 15);
                level = GameHarness.LevelOf(screen);
                // The second falling spike is used. The player is placed under it, 32 pixels right
                // of its position, at floor height.
                Enemy_FallingSpikes spikes = level.Enemy_FallingSpikes[1];
                GameHarness.PlayerOf(screen).Position = new Vector2(spikes.Position.X + 32, 640);
                // RunUntil waits for the spike to die, and the extra frame lets it start its
                // particles. Its y is then checked to be 600 or lower on the screen.
                game.RunUntil(() => !spikes.IsAlive, 120);
                game.Frames(1);
                Assert.True(spikes.particleStarted);
                Assert.True(spikes.Position.Y >= 600);

                // The worm comes in from the left.
                GameHarness.Enter(screen, "Levels/TheDeepCave_40", 10, 15);
                // The worm's starting x is taken right after the load, so thirty frames must show
                // it moving to the right.
                Enemy_Worm worm = GameHarness.LevelOf(screen).Enemy_Worm[0];
                float wormX = worm.Position.X;
                game.Frames(30);
                Assert.True(worm.Position.X > wormX);
            }
        }

        [Fact]
        public void ReverserFlipsGravityBeamStreamPushesAndMovingBlockCarries()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                // Cell (2, 0) starts the player in TheDeepCave_30. After each Enter below, the
                // level and player are fetched again.
                GameHarness.Enter(screen, "Levels/TheDeepCave_30", 2, 0);
                Level level = GameHarness.LevelOf(screen);
                Player player = GameHarness.PlayerOf(screen);

                // Touching the reverser sets Global.reverse to True in one frame, and 30 more
                // frames carry the player up above 500.
                player.Position = level.Item_Reverser[0].Position;
                game.Frames(1);
                Assert.Equal(Global.Reverse.True, Global.reverse);
                game.Frames(30);
                Assert.True(player.Position.Y < 500);

                // Reloading the level must reset Global.reverse to False. Otherwise the beam
                // stream check below would be lifting a player who already falls upward.
                GameHarness.Enter(screen, "Levels/TheDeepCave_30", 2, 0);
                level = GameHarness.LevelOf(screen);
                player = GameHarness.PlayerOf(screen);
                Assert.Equal(Global.Reverse.False, Global.reverse);
                player.Position = new Vector2(level.Item_BeamStream[0].Position.X, 600);
                game.Frames(30);
                Assert.True(player.Position.Y < 500);

                GameHarness.Enter(screen, "Levels/TheDeepCave_30", 2, 0);
                level = GameHarness.LevelOf(screen);
                player = GameHarness.PlayerOf(screen);
                Item_MovingBlock block = level.Item_MovingBlock[0];
                // The player is set 2 pixels into the block's top edge. After 30 frames the block
                // has moved past x 340 and he is still alive, within 20 pixels of its x, with his
                // bottom on its top.
                player.Position = new Vector2(block.Position.X, block.BoundingRectangle.Top + 2);
                game.Frames(30);
                Assert.True(player.IsAlive);
                Assert.True(block.Position.X > 340);
                Assert.True(System.Math.Abs(player.Position.X - block.Position.X) < 20);
                Assert.Equal(block.BoundingRectangle.Top, player.BoundingRectangle.Bottom);

                // Bumping the block from below does not stand the player on it.
                player.Position = new Vector2(block.Position.X, block.BoundingRectangle.Bottom + 40);
                // Velocity is zeroed and a frame run before the upward shot, so the -800 is the
                // only push. He must end below the block, not standing on it.
                player.Velocity = Vector2.Zero;
                game.Frames(1);
                player.Velocity = new Vector2(0, -800);
                game.Frames(1);
                Assert.False(player.IsOnGround);
                Assert.True(player.BoundingRectangle.Top >= block.BoundingRectangle.Bottom);
            }
        }

        [Fact]
        public void DoorsFadeIntoTheirLevelsWithStoryTextAndTheTrialRedirects()
        {
            using (GameHarness game = new GameHarness())
            {
                // The first door of the start level is a trapdoor. Putting the player 40 pixels
                // into its box is enough to open it and take him through.
                GameplayScreen screen = game.NewGame();
                Door door = GameHarness.LevelOf(screen).Doors[0];

                // A closed trapdoor opens under the player and takes him down.
                GameHarness.PlayerOf(screen).Position = new Vector2(door.Position.X + 40, door.Position.Y + 40);
                // Arriving in TheDeepCave_04 at cell (2, 15) puts him at (92, 640). The door fade
                // has not finished yet and a story TextScreen is up.
                game.RunUntil(() => screen.localLevel == "Levels/TheDeepCave_04", 120);
                Assert.Equal("The Deep Cave 4", GameHarness.LevelOf(screen).Name);
                Assert.Equal(new Vector2(92, 640), GameHarness.PlayerOf(screen).Position);
                Assert.Equal(2, screen.localPlayerStartPosX);
                Assert.Equal(15, screen.localPlayerStartPosY);
                Assert.False(GameHarness.Get<Fade>(screen, "doorFade").Faded);
                TextScreen text = game.Top<TextScreen>();
                Assert.NotNull(text);
                // The text is dismissed only after 30 frames. The test then waits for the text to
                // leave and the fade to finish before using the next door.
                game.Frames(30);
                text.HandleInput(GameHarness.Press(Keys.Enter));
                game.RunUntil(() => game.Top<TextScreen>() == null, 60);
                game.RunUntil(() => GameHarness.Get<Fade>(screen, "doorFade").Faded, 90);

                // The hidden door to TheDeepCave_08 leads to TheDeepCave_30 in the trial.
                door = GameHarness.LevelOf(screen).Doors[0];
                // With the trial on, this door leads into TheDeepCave_30 at cell (2, 0) within one
                // frame. Its story text is dismissed at once.
                GameHarness.PlayerOf(screen).Position = new Vector2(door.Position.X + 40, door.Position.Y + 40);
                game.Frames(1);
                Assert.Equal("The Deep Cave 30", GameHarness.LevelOf(screen).Name);
                Assert.Equal(2, screen.localPlayerStartPosX);
                Assert.Equal(0, screen.localPlayerStartPosY);
                game.Top<TextScreen>().HandleInput(GameHarness.Press(Keys.Enter));

                // The worm swallows the player through its door.
                GameHarness.Enter(screen, "Levels/TheDeepCave_40", 10, 15);
                // No input is given here: standing at cell (10, 15) is enough for the worm to
                // carry the player into TheDeepCave_41 within 600 frames, with a story text shown.
                game.RunUntil(() => screen.localLevel == "Levels/TheDeepCave_41", 600);
                Assert.Equal("Inside The Worm", GameHarness.LevelOf(screen).Name);
                Assert.NotNull(game.Top<TextScreen>());
            }
        }

        [Fact]
        public void TheFullVersionLoadsTheLevelThatTheTrialRedirects()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                // The flag is cleared after NewGame, since the harness constructor has set it back
                // to true. A direct Enter then loads level 8 itself at the given cell.
                Guide.IsTrialMode = false;
                GameHarness.Enter(screen, "Levels/TheDeepCave_08", 2, 15);
                Assert.Equal("The Deep Cave 8", GameHarness.LevelOf(screen).Name);
                Assert.Equal(2, screen.localPlayerStartPosX);
            }
        }
    }
}
