/*
 * Shows a popup message centred on the viewport over a darkened view of the screens beneath, and
 * reports the player's answer through the Accepted or Cancelled event before closing itself. As a
 * popup it takes the input focus, while the screens below keep drawing and are not told they are
 * covered. Both answers go through ExitScreen, so the box fades off over 0.2 seconds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CaveBottom
{
    /// <summary>
    /// A yes/no question over the darkened screens beneath: A or Start accepts, Back cancels.
    /// Either way the box closes.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        private readonly string message;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        public MessageBoxScreen(string message)
        {
            // The key hints are appended here, so the centring in Draw measures them too.
            this.message = message + "\n\nA / Enter = yes\nB / Esc = no";

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) ||
                input.IsMenuSelectStart(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                // The event is raised before exiting, so a handler can push new screens while this
                // one is still fading off.
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // The darkening is two thirds of TransitionAlpha: when fully on, 255*2/3 = 170 in
            // integer math, leaving the screens below faintly visible.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Each axis gets half of the gap between the viewport and the text size, e.g. a width
            // of 1280 with 400 of text gives x = 440.
            Vector2 textPosition = (new Vector2(viewport.Width, viewport.Height) - font.MeasureString(message)) / 2;

            spriteBatch.Begin();
            spriteBatch.DrawString(font, message, textPosition, Color.White * (TransitionAlpha / 255f));
            spriteBatch.End();
        }
    }
}
