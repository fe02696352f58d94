/*
 * Fills the viewport with one background texture drawn behind the other screens. The texture loads
 * through a ContentManager that this screen owns, so UnloadContent frees it along with the screen.
 * Update always passes false for being covered, so unless the screen is exiting its state never
 * becomes Hidden, and ScreenManager keeps drawing it under full screens. Its opacity follows
 * TransitionAlpha, fading on and off over half a second.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CaveBottom
{
    /// <summary>
    /// Draws "Backgrounds/" + textureName over the whole screen, behind the menus. It stays when
    /// other screens cover it.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        private ContentManager content;
        private Texture2D backgroundTexture;
        private readonly string textureName;

        public BackgroundScreen(string textureName)
        {
            this.textureName = textureName;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The manager is created once per screen, and a later LoadContent reuses the same one.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>("Backgrounds/" + textureName);
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            spriteBatch.Begin();
            // The white tint scaled by TransitionAlpha/255 sets the opacity, e.g. a
            // TransitionAlpha of 128 draws the texture at about half strength.
            spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.White * (TransitionAlpha / 255f));
            spriteBatch.End();
        }
    }
}
