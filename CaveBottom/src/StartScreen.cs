using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace CaveBottom
{
    /// <summary>
    /// The start screen is the first thing displayed when the game starts up.
    /// </summary>
    class StartScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public StartScreen(int xPos, int yPos)
            : base("", xPos, yPos)
        {
            // Create our menu entries.
            MenuEntry StartGameMenuEntry = new MenuEntry("Press Start");
            // Hook up menu event handlers.
            StartGameMenuEntry.Selected += StartGameMenuEntrySelected;
            MenuEntries.Add(StartGameMenuEntry);
        }


        /// <summary>
        /// Event handler for when the Start Game menu entry is selected.
        /// </summary>
        void StartGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            PromptMe(e.PlayerIndex);
        }


        /// <summary>
        /// Sets up the shared storage device and asks the player to pick one. The main menu is
        /// added only from the DeviceSelected handler, so the game cannot move past this screen
        /// until a device is chosen.
        /// </summary>
        void PromptMe(PlayerIndex pi)
        {
            SharedSaveDevice dev = new SharedSaveDevice();
            // Added as a game component so the framework updates it along with the game.
            ScreenManager.Game.Components.Add(dev);
            
            dev.DeviceSelected += (s, e) =>
                {
                    Global.sharedSaveDevice = (SaveDevice)s;
                    this.ScreenManager.AddScreen(new MainMenuScreen(150, 400), pi);
                };
            
            // Cancelling the selector or disconnecting the device both answer Force, so the player
            // is not allowed to go on without a storage device.
            dev.DeviceSelectorCanceled += (s, e) => e.Response = SaveDeviceEventResponse.Force;
            
            dev.DeviceDisconnected += (s, e) => e.Response = SaveDeviceEventResponse.Force;
            
            dev.PromptForDevice();

            // Set right after prompting, so the global is non-null before the player has picked a
            // device. The selection handler assigns it again.
            Global.sharedSaveDevice = dev;
        }
        #endregion

        #region Handle Input


        /// <summary>
        /// Cancelling is ignored on this screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }

        public override void HandleInput(InputState input)
        {

            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                menuSound.Play(Global.volumeEffects,0, 0);
                selectedEntry--;

                // Wraps around. With the single entry on this screen, both directions stay on
                // index 0.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                menuSound.Play(Global.volumeEffects, 0, 0);
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            PlayerIndex playerIndex;

            // Accept or cancel the menu?
            if (input.IsMenuSelectStart(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
                selectSound.Play(Global.volumeEffects, 0, 0);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }
        #endregion
    }
}
