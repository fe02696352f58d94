/*
 * Sets up a 1280x720 back buffer and registers a ScreenManager as a game component, so the
 * framework updates and draws the screen stack each frame. The first screen is pushed in the
 * constructor, before the manager is initialized, so its content is loaded later by the manager's
 * LoadContent.
 */
using Microsoft.Xna.Framework;

namespace CaveBottom
{
    /// <summary>
    /// The game: a 1280x720 window whose screens the ScreenManager runs, starting with the intro.
    /// </summary>
    public class CaveBottom : Game
    {
        private readonly GraphicsDeviceManager graphics;

        public ScreenManager ScreenManager { get; private set; }

        public CaveBottom()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            ScreenManager = new ScreenManager(this);
            Components.Add(ScreenManager);
            // A null controlling player lets the first screen take input from any player.
            ScreenManager.AddScreen(new ValtavoScreen(0, 0), null);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
