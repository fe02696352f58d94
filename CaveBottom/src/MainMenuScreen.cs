/*
 * Builds the main menu with an empty title and three entries. New Game and Continue each pass a
 * save path to a new GameplayScreen, loaded through LoadingScreen for the player who chose. Exit
 * quits the game. Overriding OnCancel with an empty body keeps Back or Escape from closing the
 * menu.
 */
using Microsoft.Xna.Framework;

namespace CaveBottom
{
    /// <summary>
    /// New Game, Continue (from the save) and Exit.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        public MainMenuScreen(int xPos, int yPos)
            : base("", xPos, yPos)
        {
            MenuEntry newGameMenuEntry = new MenuEntry("New Game");
            MenuEntry continueMenuEntry = new MenuEntry("Continue");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            // e.PlayerIndex is the player who pressed select, and it is passed on to the loading
            // screen.
            newGameMenuEntry.Selected += (s, e) => StartGame("Save/NewGame", e.PlayerIndex);
            continueMenuEntry.Selected += (s, e) => StartGame("Save/Save1", e.PlayerIndex);
            exitMenuEntry.Selected += (s, e) => ScreenManager.Game.Exit();

            MenuEntries.Add(newGameMenuEntry);
            MenuEntries.Add(continueMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        private void StartGame(string start, PlayerIndex playerIndex)
        {
            LoadingScreen.Load(ScreenManager, true, "Loading...", playerIndex, new GameplayScreen(start));
        }

        /// <summary>
        /// Cancelling is ignored on this screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }
    }
}
