/*
 * Drives the game through a test harness to check the pause menu, saving, quitting and the save
 * device. PauseSaveTests opens the pause menu with Escape and picks entries by pressing Down a
 * given number of times and then Enter, running frames between presses. They then check music
 * state, the level timer, message boxes and the save file on disk. SaveDeviceTests exercise
 * SharedSaveDevice file operations and the device selector flow, each test first pointing
 * XDG_DATA_HOME at a fresh temporary folder. That environment variable is process-wide, and
 * SaveFile reads it on each access, so the save path follows whichever folder was set last.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace CaveBottom.Tests
{
    public class PauseSaveTests
    {
        private static string SaveFile
        {
            // The path is rebuilt from XDG_DATA_HOME on every read; if the variable is unset,
            // Path.Combine receives null and throws ArgumentNullException.
            get { return Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "SavedGames", "TheDeepCaveSave", "CaveBottomSave1.sav"); }
        }

        /// <summary>
        /// Sends Escape to the gameplay screen, then waits (limit 60) until a PauseMenuScreen is on
        /// top and Active, so callers send their input to a menu that has finished its transition.
        /// </summary>
        private static PauseMenuScreen Pause(GameHarness game, GameplayScreen screen)
        {
            screen.HandleInput(GameHarness.Press(Keys.Escape));
            game.RunUntil(() => game.Top<PauseMenuScreen>() != null && game.Top<PauseMenuScreen>().ScreenState == ScreenState.Active, 60);
            return game.Top<PauseMenuScreen>();
        }

        /// <summary>
        /// Moves down to the entry and chooses it.
        /// </summary>
        private static void Choose(GameHarness game, GameScreen menu, int entry)
        {
            // Entry is a zero-based index from the top: entry 2 sends Down, Down, then Enter, with
            // one frame run after each key.
            for (int i = 0; i < entry; i++)
            {
                menu.HandleInput(GameHarness.Press(Keys.Down));
                game.Frames(1);
            }
            menu.HandleInput(GameHarness.Press(Keys.Enter));
            game.Frames(1);
        }

        [Fact]
        public void EscapePausesTheLevelAndMusicAndResumeOrEscapeGoesOn()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                Assert.Equal(MediaState.Playing, MediaPlayer.State);

                PauseMenuScreen pause = Pause(game, screen);
                Assert.True(pause.IsPopup);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                // The timer is read before and after 20 paused frames; equal values show the level
                // clock stops while the menu is up.
                TimeSpan played = GameHarness.Get<TimeSpan>(screen, "TimeRemaining");
                game.Frames(20);
                Assert.Equal(played, GameHarness.Get<TimeSpan>(screen, "TimeRemaining"));

                // Entry 0 resumes; after 5 more frames the timer must have dropped below the value
                // held while paused.
                Choose(game, pause, 0);
                game.RunUntil(() => game.Top<PauseMenuScreen>() == null, 60);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                game.Frames(5);
                Assert.True(GameHarness.Get<TimeSpan>(screen, "TimeRemaining") < played);

                pause = Pause(game, screen);
                // Escape sent to the pause menu closes it too, and music plays again.
                pause.HandleInput(GameHarness.Press(Keys.Escape));
                game.RunUntil(() => game.Top<PauseMenuScreen>() == null, 60);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void SaveInTheTrialAsksToBuyAndWritesNothing()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                PauseMenuScreen pause = Pause(game, screen);

                // Guide.IsTrialMode is not changed here, and choosing Save (entry 1) only relabels
                // the entry: no message box opens and no file is written.
                Choose(game, pause, 1);

                Assert.Equal("Buy the game to save...", GameHarness.Get<MenuEntry>(pause, "saveGameMenuEntry").Text);
                Assert.Null(game.Top<MessageBoxScreen>());
                Assert.False(File.Exists(SaveFile));
            }
        }

        [Fact]
        public void SaveInTheFullVersionWritesTheLevelAndContinueReadsItBack()
        {
            using (GameHarness game = new GameHarness())
            {
                // Turning trial mode off is what lets Save open the confirmation box rather than
                // the buy text.
                Guide.IsTrialMode = false;
                GameplayScreen screen = game.NewGame();
                Door door = GameHarness.LevelOf(screen).Doors[0];
                // Placing the player 40 units right of and below the first door triggers the level
                // change; the wait (limit 120) ends on TheDeepCave_04, whose text screen is then
                // dismissed with Enter.
                GameHarness.PlayerOf(screen).Position = new Vector2(door.Position.X + 40, door.Position.Y + 40);
                game.RunUntil(() => screen.localLevel == "Levels/TheDeepCave_04", 120);
                game.Top<TextScreen>().HandleInput(GameHarness.Press(Keys.Enter));
                game.RunUntil(() => game.Top<TextScreen>() == null, 60);
                // A death count of 3 is set so the same value can be found in the file and again
                // after Continue.
                Global.DeathCount = 3;

                PauseMenuScreen pause = Pause(game, screen);
                Choose(game, pause, 1);
                MessageBoxScreen question = game.Top<MessageBoxScreen>();
                Assert.Equal("Do you want to SAVE your game?\n\nA / Enter = yes\nB / Esc = no", GameHarness.Get<string>(question, "message"));
                game.Frames(15);
                question.HandleInput(GameHarness.Press(Keys.Enter));

                // The file is read straight after Enter with no frame run in between, so the write
                // happens during the box's input handling; it holds Level, StartPosX, StartPosY
                // and DeathCount as XML elements.
                string saved = File.ReadAllText(SaveFile);
                Assert.Contains("<Level>Levels/TheDeepCave_04</Level>", saved);
                Assert.Contains("<StartPosX>2</StartPosX>", saved);
                Assert.Contains("<StartPosY>15</StartPosY>", saved);
                Assert.Contains("<DeathCount>3</DeathCount>", saved);

                // After saving, a new GameplayScreen replaces the old one, starts from
                // "Save/Save1" and shows The Deep Cave 4.
                game.RunUntil(() => game.Top<GameplayScreen>() != null && game.Top<GameplayScreen>() != screen);
                screen = game.Top<GameplayScreen>();
                Assert.Equal("Save/Save1", screen.startSave);
                Assert.Equal("The Deep Cave 4", GameHarness.LevelOf(screen).Name);

                // Continue from the main menu reads the same save.
                Global.DeathCount = 0;
                // A fresh MainMenuScreen is loaded; DeathCount was zeroed first, so the 3 seen
                // after Continue (entry 1) must come from the file.
                LoadingScreen.Load(game.Screens, false, "", PlayerIndex.One, new MainMenuScreen(150, 400));
                game.RunUntil(() => game.Top<MainMenuScreen>() != null && game.Top<MainMenuScreen>().ScreenState == ScreenState.Active);
                Choose(game, game.Top<MainMenuScreen>(), 1);
                game.RunUntil(() => game.Top<GameplayScreen>() != null);
                screen = game.Top<GameplayScreen>();
                Assert.Equal("Levels/TheDeepCave_04", screen.localLevel);
                // A start X of 2 matches the StartPosX written into the save.
                Assert.Equal(2, screen.localPlayerStartPosX);
                Assert.Equal(3, Global.DeathCount);
            }
        }

        [Fact]
        public void QuitAsksFirstAndYesGoesBackToTheMainMenuWhereNewGameIgnoresTheSave()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen screen = game.NewGame();
                PauseMenuScreen pause = Pause(game, screen);

                // Entry 2 is Quit; its box message starts with "QUIT?", and Escape answers no,
                // leaving the pause menu as the last screen.
                Choose(game, pause, 2);
                MessageBoxScreen question = game.Top<MessageBoxScreen>();
                Assert.StartsWith("QUIT?", GameHarness.Get<string>(question, "message"));
                game.Frames(15);
                question.HandleInput(GameHarness.Press(Keys.Escape));
                game.RunUntil(() => game.Top<MessageBoxScreen>() == null, 30);
                Assert.Same(pause, game.Screens.GetScreens().Last());

                // The pause menu's selection is still on Quit, so Enter alone reopens the box;
                // Enter there answers yes.
                pause.HandleInput(GameHarness.Press(Keys.Enter));
                game.Frames(15);
                game.Top<MessageBoxScreen>().HandleInput(GameHarness.Press(Keys.Enter));
                game.RunUntil(() => game.Top<MainMenuScreen>() != null);

                Assert.Null(game.Top<GameplayScreen>());
                // After quitting, no gameplay screen remains and the background shows the
                // TitleScreen texture.
                Assert.Equal("TitleScreen", GameHarness.Get<string>(game.Top<BackgroundScreen>(), "textureName"));

                // New Game does not read a save and starts the death count over.
                Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
                // A save file holding plain text and a death count of 9 are planted so New Game
                // (entry 0) is shown to use neither: it starts at TheDeepCave_01 with a count of
                // 0.
                File.WriteAllText(SaveFile, "not read");
                Global.DeathCount = 9;
                game.RunUntil(() => game.Top<MainMenuScreen>().ScreenState == ScreenState.Active);
                Choose(game, game.Top<MainMenuScreen>(), 0);
                game.RunUntil(() => game.Top<GameplayScreen>() != null);
                Assert.Equal("Levels/TheDeepCave_01", game.Top<GameplayScreen>().localLevel);
                Assert.Equal(0, Global.DeathCount);
            }
        }
    }

    public class SaveDeviceTests
    {
        /// <summary>
        /// A device whose selector is cancelled the first time it is shown.
        /// </summary>
        private sealed class CancelledOnceDevice : SaveDevice
        {
            /// <summary>
            /// Counts calls to GetStorageDevice, so tests can tell whether the selector was asked
            /// for again.
            /// </summary>
            public int Prompts;

            protected override void GetStorageDevice(AsyncCallback callback)
            {
                // The first call completes the callback at once with an already finished Task,
                // which the device takes as a cancelled selection; later calls show the selector
                // through Guide.
                Prompts++;
                if (Prompts == 1)
                    callback(Task.CompletedTask);
                else
                    Guide.BeginShowStorageDeviceSelector(callback, null);
            }
        }

        /// <summary>
        /// One frame of 1/60 s elapsed at zero total time, passed to Update so the device processes
        /// a pending prompt.
        /// </summary>
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

        private static string NewDataFolder()
        {
            // A new GUID per call keeps each test's files apart; the folder itself is not created
            // here.
            string folder = Path.Combine(Path.GetTempPath(), "cavebottom-tests-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            return folder;
        }

        [Fact]
        public void FilesAreSavedLoadedListedAndDeletedInTheContainerFolder()
        {
            string folder = NewDataFolder();
            SharedSaveDevice device = new SharedSaveDevice();
            // Before a prompt and an Update the device is not ready, so Save returns false.
            Assert.False(device.Save("Box", "a.sav", s => s.WriteByte(1)));

            // One Update after PromptForDevice is enough for the shared device to become ready.
            device.PromptForDevice();
            device.Update(Frame);
            Assert.True(device.IsReady);

            Assert.True(device.Save("Box", "a.sav", s => s.WriteByte(42)));
            Assert.True(File.Exists(Path.Combine(folder, "SavedGames", "Box", "a.sav")));
            Assert.True(device.FileExists("Box", "a.sav"));
            Directory.CreateDirectory(Path.Combine(folder, "SavedGames", "Box", "sub"));
            File.WriteAllText(Path.Combine(folder, "SavedGames", "Box", "sub", "b.txt"), "");

            // GetFiles lists names relative to the container: the root gives only a.sav, the
            // subfolder gives sub joined to b.txt by the platform separator, *.txt at the root
            // finds nothing because b.txt lies in sub, and a missing folder gives an empty list.
            Assert.Equal(new[] { "a.sav" }, device.GetFiles("Box"));
            Assert.Equal(new[] { Path.Combine("sub", "b.txt") }, device.GetFiles("Box", "sub"));
            Assert.Empty(device.GetFiles("Box", "", "*.txt"));
            Assert.Empty(device.GetFiles("Box", "missing"));

            int read = -1;
            Assert.True(device.Load("Box", "a.sav", s => read = s.ReadByte()));
            Assert.Equal(42, read);

            // Delete returns true once, then false when the file is gone; Load of a missing file
            // returns false without running the reader.
            Assert.True(device.Delete("Box", "a.sav"));
            Assert.False(device.FileExists("Box", "a.sav"));
            Assert.False(device.Delete("Box", "a.sav"));

            bool called = false;
            Assert.False(device.Load("Box", "a.sav", s => called = true));
            Assert.False(called);
        }

        [Fact]
        public void ACancelledSelectorAnsweredWithForceIsShownAgainAndNothingEndsIt()
        {
            NewDataFolder();
            CancelledOnceDevice device = new CancelledOnceDevice();
            int selected = 0;
            device.DeviceSelected += (s, e) => selected++;
            // Answering the cancel event with Force makes the next Update prompt again: the first
            // Update cancels, the second selects, so Prompts is 2 and DeviceSelected fires once.
            device.DeviceSelectorCanceled += (s, e) => e.Response = SaveDeviceEventResponse.Force;

            device.PromptForDevice();
            device.Update(Frame);
            Assert.False(device.IsReady);
            device.Update(Frame);
            Assert.True(device.IsReady);
            Assert.Equal(2, device.Prompts);
            Assert.Equal(1, selected);

            // A ready device is not asked for again.
            device.PromptForDevice();
            device.Update(Frame);
            Assert.Equal(2, device.Prompts);

            // With no cancel handler the cancelled prompt is not repeated: two Updates still leave
            // one prompt and no device.
            CancelledOnceDevice leftAlone = new CancelledOnceDevice();
            leftAlone.PromptForDevice();
            leftAlone.Update(Frame);
            leftAlone.Update(Frame);
            Assert.False(leftAlone.IsReady);
            Assert.Equal(1, leftAlone.Prompts);
        }
    }
}
