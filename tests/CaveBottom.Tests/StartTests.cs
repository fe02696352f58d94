/*
 * Checks startup: the harness begins with only the intro screen on a 1280 by 720 viewport, and
 * after ToMainMenu the shared save device is ready and the intro screen is gone.
 */
using System.Linq;
using Xunit;

namespace CaveBottom.Tests
{
    public class StartTests
    {
        [Fact]
        public void IntroHandsOverToStartScreenAndStartWithDeviceBringsMainMenu()
        {
            using (GameHarness game = new GameHarness())
            {
                Assert.IsType<ValtavoScreen>(game.Screens.GetScreens().Single());
                Assert.Equal(1280, game.Game.GraphicsDevice.Viewport.Width);
                Assert.Equal(720, game.Game.GraphicsDevice.Viewport.Height);

                game.ToMainMenu();

                Assert.True(Global.sharedSaveDevice.IsReady);
                Assert.DoesNotContain(game.Screens.GetScreens(), s => s is ValtavoScreen);
            }
        }
    }
}
