using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CaveBottom.Tests
{
    /// <summary>
    /// The CaveBottom game run frame by frame in this process (under Xvfb), started over at its
    /// first screen for each test, with saves in a fresh folder and the trial answer that the
    /// Guide stand-in starts with. One game serves all tests: audio cannot start twice in one
    /// process.
    /// </summary>
    internal sealed class GameHarness : IDisposable
    {
        private static CaveBottom shared;

        public readonly CaveBottom Game;

        public GameHarness()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "cavebottom-tests-" + Guid.NewGuid()));
            Guide.IsTrialMode = true;
            Global.DeathCount = 0;
            Global.reverse = Global.Reverse.False;
            Global.sharedSaveDevice = null;

            if (shared == null)
            {
                shared = new CaveBottom();
                shared.RunOneFrame();
            }
            else
            {
                foreach (GameScreen screen in shared.ScreenManager.GetScreens())
                    shared.ScreenManager.RemoveScreen(screen);
                foreach (SaveDevice device in shared.Components.OfType<SaveDevice>().ToArray())
                    shared.Components.Remove(device);
                shared.ScreenManager.AddScreen(new ValtavoScreen(0, 0), null);
            }
            Game = shared;
        }

        public ScreenManager Screens
        {
            get { return Game.ScreenManager; }
        }

        public T Top<T>() where T : GameScreen
        {
            return Screens.GetScreens().OfType<T>().LastOrDefault();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Step();
        }

        /// <summary>
        /// One frame of exactly one update: the clock is reset first, so a slow machine does not
        /// make the game catch up with extra updates that the test's input would miss.
        /// </summary>
        private void Step()
        {
            Game.ResetElapsedTime();
            Game.RunOneFrame();
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after maxFrames.
        /// </summary>
        public void RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                Step();
            Assert.True(condition(), "condition not reached in " + maxFrames + " frames");
        }

        /// <summary>
        /// Input where the keys are down now and were up in the last update.
        /// </summary>
        public static InputState Press(params Keys[] keys)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(keys);
            return input;
        }

        /// <summary>
        /// Intro, Start on the start screen, and the storage device: the main menu.
        /// </summary>
        public MainMenuScreen ToMainMenu()
        {
            RunUntil(() => Top<StartScreen>() != null);
            Top<StartScreen>().HandleInput(Press(Keys.Enter));
            RunUntil(() => Top<MainMenuScreen>() != null, 5);
            return Top<MainMenuScreen>();
        }

        /// <summary>
        /// New Game from the main menu, run until the level is on.
        /// </summary>
        public GameplayScreen NewGame()
        {
            ToMainMenu().HandleInput(Press(Keys.Enter));
            RunUntil(() => Top<GameplayScreen>() != null && Top<GameplayScreen>().ScreenState == ScreenState.Active);
            return Top<GameplayScreen>();
        }

        /// <summary>
        /// Gives the screen these keys held for the given number of frames.
        /// </summary>
        public void Hold(GameScreen screen, int frames, params Keys[] keys)
        {
            for (int i = 0; i < frames; i++)
            {
                screen.HandleInput(Press(keys));
                Step();
            }
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
        }

        public static void Call(object target, string name, params object[] args)
        {
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
        }

        public static Player PlayerOf(GameplayScreen screen)
        {
            return Get<Player>(screen, "player");
        }

        public static Level LevelOf(GameplayScreen screen)
        {
            return Get<Level[]>(screen, "levels")[0];
        }

        /// <summary>
        /// Loads a level the way a door does, with the player at the cell.
        /// </summary>
        public static void Enter(GameplayScreen screen, string level, int x, int y)
        {
            Call(screen, "LoadLevel", level, x, y, Global.DoorDirection.Left, false);
        }

        public void Dispose()
        {
            Guide.IsTrialMode = true;
        }
    }
}
