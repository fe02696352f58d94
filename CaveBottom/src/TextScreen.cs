/*
 * Shows a block of text in the small font over the dimmed screens below, with MenuScreen's single
 * Continue entry drawn under it. Selecting Continue goes through the handler form of OnCancel, so
 * it closes the popup just as Back does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CaveBottom
{
    /// <summary>
    /// The story text over the darkened level, with one entry at (xPos, yPos) that closes it.
    /// </summary>
    class TextScreen : MenuScreen
    {
        private readonly string text;

        public TextScreen(string text, int xPos, int yPos)
            : base("", xPos, yPos)
        {
            this.text = text;
            IsPopup = true;

            MenuEntry continueMenuEntry = new MenuEntry("Continue");
            // The handler form of OnCancel calls OnCancel, which calls ExitScreen, so this popup
            // fades off when Continue is chosen.
            continueMenuEntry.Selected += OnCancel;
            MenuEntries.Add(continueMenuEntry);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            spriteBatch.Begin();
            // x follows the constructor's xPos, while y is fixed at 130.
            spriteBatch.DrawString(ScreenManager.FontSmall, text, new Vector2(xPos, 130), Color.White * (TransitionAlpha / 255f));
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
