/*
 * Drives the game to its end level and checks which end screen, music, text and menu follow from
 * the trial flag and the death count. ToTheEnd loads the end level the way a door does and waits
 * for an active EndScreen. The tests then read that screen's private fields through
 * GameHarness.Get and hand it key presses directly. Each test opens its own GameHarness, whose
 * constructor puts the trial flag back to true and the death count to 0, so what one test changes
 * does not reach the next.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace CaveBottom.Tests
{
    public class EndTests
    {
        /// <summary>
        /// Waits up to 120 frames for the last EndScreen to be Active, not merely present, so the
        /// caller gets a screen that has finished coming in. Top takes the last matching screen in
        /// the manager's list, so after a second call in one test it returns the newest one.
        /// </summary>
        private static EndScreen ToTheEnd(GameHarness game, GameplayScreen screen)
        {
            GameHarness.Enter(screen, "Levels/TheEnd", 0, 0);
            game.RunUntil(() => game.Top<EndScreen>() != null && game.Top<EndScreen>().ScreenState == ScreenState.Active, 120);
            return game.Top<EndScreen>();
        }

        [Fact]
        public void TheDoorToTheEndBringsTheEndScreenAndTheEndMusic()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                // Starting in TheDeepCave_41 and putting the player 40 pixels into its first door
                // sends him through the door itself, so the door's own transition to the end is
                // what gets checked.
                GameHarness.Enter(screen, "Levels/TheDeepCave_41", 25, 15);
                Door door = GameHarness.LevelOf(screen).Doors[0];
                GameHarness.PlayerOf(screen).Position = new Vector2(door.Position.X + 40, door.Position.Y + 40);

                // This waits only for the EndScreen to exist; the level, song and player state are
                // read at once after that.
                game.RunUntil(() => game.Top<EndScreen>() != null, 120);

                Assert.Equal("Levels/TheEnd", screen.localLevel);
                Assert.Equal("spectronosis", GameHarness.LevelOf(screen).MusicString);
                Assert.Same(GameHarness.LevelOf(screen).Music, MediaPlayer.Queue.ActiveSong);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal("TitleScreen", GameHarness.Get<string>(game.Top<BackgroundScreen>(), "textureName"));
                // The picture name is read only after five more frames, so the end screen has
                // updated a few times first.
                game.Frames(5);
                Assert.Equal("theend1", GameHarness.Get<string>(game.Top<EndScreen>(), "theLevel"));
            }
        }

        [Fact]
        public void TheTrialAndFiveHundredDeathsEndOnTheEndTextAndStartGoesToTheMenu()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                EndScreen end = ToTheEnd(game, screen);
                Assert.Equal("theend1", GameHarness.Get<string>(end, "theLevel"));
                Assert.StartsWith("END OF TRIAL", GameHarness.Get<string>(end, "endText"));

                // With the trial cleared and the death count at exactly 500, the second visit
                // still shows theend1 but gives credits instead of the trial notice. So 500 falls
                // on the same side as the trial, while the next test's 499 does not.
                Guide.IsTrialMode = false;
                Global.DeathCount = 500;
                end = ToTheEnd(game, screen);
                Assert.Equal("theend1", GameHarness.Get<string>(end, "theLevel"));
                Assert.Contains("CREDITS", GameHarness.Get<string>(end, "endText"));
                Assert.Equal("Deathcount: 500", GameHarness.Get<string>(end, "deaths"));
                Assert.Equal("Press Start\nto start over", GameHarness.Get<System.Collections.Generic.List<MenuEntry>>(end, "menuEntries")[0].Text);

                // Enter counts as Start and removes the end screen at once, with no frame run,
                // leaving a main menu on the stack.
                end.HandleInput(GameHarness.Press(Keys.Enter));
                Assert.DoesNotContain(end, game.Screens.GetScreens());
                Assert.NotNull(game.Top<MainMenuScreen>());
            }
        }

        [Fact]
        public void UnderFiveHundredDeathsTheBubbleRisesOnSelectAndTurnsToTheStars()
        {
            using (GameHarness game = new GameHarness())
            {
                // The flag is cleared before NewGame and the count set after it, and both come
                // after the harness constructor has reset them.
                Guide.IsTrialMode = false;
                GameplayScreen screen = game.NewGame();
                Global.DeathCount = 499;
                EndScreen end = ToTheEnd(game, screen);
                Assert.Equal("tractorbeam", GameHarness.Get<string>(end, "theLevel"));

                // Below 500 deaths, Enter does not leave the screen. After one frame the bubble is
                // expected to stand at 510.
                end.HandleInput(GameHarness.Press(Keys.Enter));
                game.Frames(1);
                Assert.Contains(end, game.Screens.GetScreens());
                Assert.Equal(510, GameHarness.Get<int>(end, "bubblePosY"));

                // Space moves the text on, and the bubble rises until theLevel turns to stars
                // within 720 frames, ending at -152. Only then does Enter go to the main menu.
                end.HandleInput(GameHarness.Press(Keys.Space));
                game.Frames(1);
                Assert.Equal("PI: Thank you!", GameHarness.Get<string>(end, "endText"));
                game.RunUntil(() => GameHarness.Get<string>(end, "theLevel") == "stars", 720);
                Assert.Equal(-152, GameHarness.Get<int>(end, "bubblePosY"));
                game.Frames(1);
                Assert.StartsWith("It is finaly over.", GameHarness.Get<string>(end, "endText"));

                end.HandleInput(GameHarness.Press(Keys.Enter));
                Assert.NotNull(game.Top<MainMenuScreen>());
            }
        }
    }
}
