/*
 * Runs a stack of GameScreen objects as one drawable game component. Update walks a copy of the
 * stack from top to bottom, so screens added or removed during the walk do not disturb it. The
 * first screen found transitioning on or active gets the input, and the first such non-popup
 * screen marks every screen below it as covered. Draw goes bottom up over a snapshot and skips
 * hidden screens, so later screens paint over earlier ones. Screens added before Initialize load
 * in LoadContent; later ones load at once in AddScreen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CaveBottom
{
    /// <summary>
    /// Keeps the stack of screens: updates each one, gives the input to the top screen that has
    /// the focus, tells the screens below whether they are covered, and draws them bottom up.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        private readonly List<GameScreen> screens = new List<GameScreen>();
        private readonly List<GameScreen> screensToUpdate = new List<GameScreen>();
        private readonly InputState input = new InputState();
        private Texture2D blankTexture;
        private bool isInitialized;

        public SpriteBatch SpriteBatch { get; private set; }
        public SpriteFont Font { get; private set; }
        public SpriteFont FontSmall { get; private set; }
        public SpriteFont FontEnd { get; private set; }

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("Fonts/menufont");
            FontSmall = Game.Content.Load<SpriteFont>("Fonts/menufontSmall");
            FontEnd = Game.Content.Load<SpriteFont>("Fonts/FontEnd");
            // A 1x1 white pixel that FadeBackBufferToBlack stretches over the viewport and tints.
            blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            blankTexture.SetData(new[] { Color.White });

            foreach (GameScreen screen in screens)
                screen.LoadContent();
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
                screen.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // Input is polled once per frame before any screen reads it, so every screen sees the
            // same press edges.
            input.Update();

            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                // Taking from the end of the copy visits the top of the stack first.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // The two flags passed here reflect only the screens above this one.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // Only the topmost screen that is on or active gets HandleInput; every screen
                    // below it then sees otherScreenHasFocus as true.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    // A popup leaves coveredByOtherScreen unchanged, so the screens below keep
                    // drawing and do not fade off.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // ToArray lets a screen's Draw add or remove screens without breaking the loop.
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }
        }

        /// <summary>
        /// Puts the screen on top; it loads its content now if the manager already has a device.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // Before Initialize the screens' content is not loaded here; the manager's LoadContent
            // loads every screen in the list later.
            if (isInitialized)
                screen.LoadContent();

            screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
                screen.UnloadContent();

            screens.Remove(screen);
            // The screen is also dropped from the pending update copy, so one removed during
            // Update is not updated again that frame.
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// A copy of the stack, bottom first.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Draws black over the whole screen, alpha 0 (clear) to 255 (black).
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            SpriteBatch.Begin();
            // Black is scaled by alpha/255, e.g. an alpha of 170 gives about two thirds opacity.
            SpriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.Black * (alpha / 255f));
            SpriteBatch.End();
        }
    }
}
