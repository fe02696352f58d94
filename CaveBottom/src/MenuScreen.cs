using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CaveBottom
{
    /// <summary>
    /// A screen with a title and a list of entries drawn at (xPos, yPos). Up and down move the
    /// selection, A or Start chooses the entry, Back cancels.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        protected List<MenuEntry> menuEntries = new List<MenuEntry>();
        protected int selectedEntry = 0;
        protected SoundEffect menuSound;
        protected SoundEffect selectSound;

        /// <summary>
        /// The screen's own content, unloaded with the screen.
        /// </summary>
        protected ContentManager content;

        private readonly string menuTitle;
        protected readonly int xPos;
        protected readonly int yPos;

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public MenuScreen(string menuTitle, int xPos, int yPos)
        {
            this.menuTitle = menuTitle;
            this.xPos = xPos;
            this.yPos = yPos;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// The menu sounds come from the game's content, so they outlive the screen that plays
        /// them.
        /// </summary>
        public override void LoadContent()
        {
            menuSound = ScreenManager.Game.Content.Load<SoundEffect>("Sound/Effects/menu_move");
            selectSound = ScreenManager.Game.Content.Load<SoundEffect>("Sound/Effects/menu_select");
        }

        public override void UnloadContent()
        {
            if (content != null)
                content.Unload();
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                menuSound.Play(Global.volumeEffects, 0, 0);
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                menuSound.Play(Global.volumeEffects, 0, 0);
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) ||
                input.IsMenuSelectStart(ControllingPlayer, out playerIndex))
            {
                selectSound.Play(Global.volumeEffects, 0, 0);
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// Closes the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Handler form of OnCancel, for hooking to a menu entry.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        /// <summary>
        /// The title above the entries, the selected entry in yellow; all fade with the
        /// transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            float alpha = TransitionAlpha / 255f;

            spriteBatch.Begin();

            spriteBatch.DrawString(font, menuTitle, new Vector2(xPos, yPos - 2 * font.LineSpacing), Color.White * alpha);

            Vector2 position = new Vector2(xPos, yPos);
            for (int i = 0; i < menuEntries.Count; i++)
            {
                Color color = i == selectedEntry ? Color.Yellow : Color.White;
                spriteBatch.DrawString(font, menuEntries[i].Text, position, color * alpha);
                position.Y += font.MeasureString(menuEntries[i].Text + " ").Y;
            }

            spriteBatch.End();
        }
    }
}
