using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CaveBottom.Tests
{
    /// <summary>
    /// A CaveBottom game run frame by frame in this process (under Xvfb), with saves in a fresh
    /// folder and the trial answer that the Guide stand-in starts with.
    /// </summary>
    internal sealed class GameHarness : IDisposable
    {
        public readonly CaveBottom Game;

        public GameHarness()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "cavebottom-tests-" + Guid.NewGuid()));
            Guide.IsTrialMode = true;
            Global.DeathCount = 0;
            Game = new CaveBottom();
            Game.RunOneFrame();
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
                Game.RunOneFrame();
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after maxFrames.
        /// </summary>
        public void RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                Game.RunOneFrame();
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

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
