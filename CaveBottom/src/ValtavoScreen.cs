using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CaveBottom
{
    /// <summary>
    /// Screen der den Hintergrund für das Intro bildet.
    /// </summary>
    internal class ValtavoScreen : MenuScreen
    {
        /// <summary>
        /// Intro splash screen. It adds the title background and start screen after four seconds,
        /// then removes itself.
        /// </summary>
        public ValtavoScreen(int xPos, int yPos)
            : base("", xPos, yPos)
        {
            theTime = 0f;
        }

        private float theTime;

        public override void HandleInput(InputState input)
        {
            

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            
            // -1 marks the switch as done, so the time stops counting and the screens are added
            // only once.
            if (theTime != -1)
            {
                theTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            if (theTime >= 4.0)
            {
                theTime = -1;
                // The new screens are added before this one is removed, so the manager always has
                // a screen to show.
                startStartScreen();
                this.ScreenManager.RemoveScreen(this);
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        private void startStartScreen()
        {
            this.ScreenManager.AddScreen(new BackgroundScreen("TitleScreen_NEW"), null);
            this.ScreenManager.AddScreen(new StartScreen(150, 400), null);
        }
    }
}
