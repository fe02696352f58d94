using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using System.IO;
using System.Xml.Serialization;

namespace CaveBottom
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume, save or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Fields

        MenuEntry saveGameMenuEntry;
        XmlSerializer serializer;
        #endregion


        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen(int xPos, int yPos)
            : base("Paused", xPos, yPos)
        {
            // Built once per pause menu and reused by SerializeSave. GameSaveSimple is the only
            // type it writes.
            serializer = new XmlSerializer(typeof(GameSaveSimple));
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            // Music pauses as soon as this menu is constructed. OnCancel resumes it, and Resume
            // Game is wired to OnCancel, so both ways of resuming restart the music.
            MediaPlayer.Pause();
            
            // Create our menu entries.

            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            saveGameMenuEntry = new MenuEntry("Save Game");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit To Menu");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            saveGameMenuEntry.Selected += SaveGameMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(saveGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }
        #endregion


        #region Handle Input

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Resumes before the base closes the menu, so music is back when gameplay regains
            // focus.
            MediaPlayer.Resume();
            base.OnCancel(playerIndex);
        }
        
        
        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "QUIT?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }


        void SaveGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // In trial mode the save prompt never opens; the entry's label changes instead.
            if (!Guide.IsTrialMode)
            {
                const string message = "Do you want to SAVE your game?";

                MessageBoxScreen confirmSaveMessageBox = new MessageBoxScreen(message);

                confirmSaveMessageBox.Accepted += ConfirmSaveMessageBoxAccepted;

                ScreenManager.AddScreen(confirmSaveMessageBox, ControllingPlayer);
            }
            else
            {
                saveGameMenuEntry.Text = "Buy the game to save...";
            }
          
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, false, "", null, new BackgroundScreen("TitleScreen"), new MainMenuScreen(150, 400));
        }

        void ConfirmSaveMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {


            GameScreen[] screens = ScreenManager.GetScreens();
            
            foreach(GameScreen g in screens)
            {
                // Matched by type name. Each gameplay screen found saves its level start position
                // and level name, not where the player currently stands.
                if (g.GetType().Name == "GameplayScreen")
                {
                    GameplayScreen gameGS;
                    gameGS = g as GameplayScreen;
     
                    DoSaveGame(gameGS.localPlayerStartPosX, gameGS.localPlayerStartPosY, gameGS.localLevel);

                }
            }
           
           
             

            // Reloads gameplay from "Save/Save1" behind a "Saving..." message. This runs whether
            // or not the save call succeeded, since a failure is only traced.
            LoadingScreen.Load(ScreenManager, true, "Saving...", e.PlayerIndex, new GameplayScreen("Save/Save1"));


        }


        /// <summary>
        /// These hold the values between DoSaveGame and SerializeSave, because the save callback
        /// receives only the stream.
        /// </summary>
        int saveStartY;
        int saveStartX;
        string saveLevel;

        private void DoSaveGame(int startX, int startY, string level)
        {
            saveStartY = startY;
            saveStartX = startX;
            saveLevel = level;

            SaveIT();
        }

        private void SaveIT()
        {
            // Writes to container "TheDeepCaveSave", file "CaveBottomSave1.sav". Save returns
            // false when the write fails.
            if (!Global.sharedSaveDevice.Save("TheDeepCaveSave", "CaveBottomSave1.sav", SerializeSave))
            {
                System.Diagnostics.Trace.WriteLine("Failed to save file.");
            }
        }

        private void SerializeSave(System.IO.Stream stream)
        {



            GameSaveSimple g = new GameSaveSimple();
            g.Name = "Save State 1";
            g.Id = 1;
            g.StartPosX = saveStartX;
            g.StartPosY = saveStartY;
            g.Level = saveLevel;
            // The death count comes from the global, not from the gameplay screen.
            g.DeathCount = Global.DeathCount;


            System.Diagnostics.Trace.WriteLine("Foo Saved: " + g);
            serializer.Serialize(stream, g);
        }


        /// <summary>
        /// Draws the pause menu screen. This darkens down the gameplay screen
        /// that is underneath us, and then chains to the base MenuScreen.Draw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Make sure the menu is drawn on top.
            base.Draw(gameTime);
        }
        #endregion
    }
}
