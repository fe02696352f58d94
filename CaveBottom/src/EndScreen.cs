/*
 * Shows the closing screens after the last level, as a menu screen with one entry that starts
 * blank and a mode string, taken from the constructor's level argument, that picks one of three
 * scenes. "theend1" shows a still picture, the death count and a text that depends on trial mode.
 * "tractorbeam" shows the player standing in an animated beam until a select press launches a
 * bubble that rises off screen, after which the mode becomes "stars": a scrolling starfield with a
 * shaking ship, credits and thanks. HandleInput sets the flags, Update advances the bubble, timer
 * and texts, and Draw reads the same mode string, so all three must agree on its values.
 * LoadContent must run before Update, because Update reads the bubble strip's height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CaveBottom
{
    /// <summary>
    /// The end screen is displayed when the game has been finished.
    /// </summary>
    class EndScreen : MenuScreen
    {

        #region Fields
        /// <summary>
        /// Seconds accumulated since the last shake flip; reset to zero each time it reaches 0.1.
        /// </summary>
        float theTime;
        /// <summary>
        /// Shake direction, either -1 or 1; Draw subtracts it from the ship's coordinates, so each
        /// flip moves the ship by 2 pixels on both axes.
        /// </summary>
        int dir = -1;
        /// <summary>
        /// Rebuilt on every Update from the current mode and drawn at (760, 220) in all modes; it
        /// is not rebuilt for any other level string.
        /// </summary>
        string endText = string.Empty;


        /// <summary>
        /// True while the bubble is rising; while it is set, Draw shows the bubble instead of the
        /// idle player sprite.
        /// </summary>
        bool bubbleMove = false;
        /// <summary>
        /// Bubble's vertical position in pixels, lowered by one per Update while bubbleMove is set.
        /// </summary>
        int bubblePosY = 510;
        /// <summary>
        /// Latches the first select press in the tractor-beam scene, so the bubble can be launched
        /// only once.
        /// </summary>
        bool moveOnce = false;

        // Animations
        AnimationPlayer player_ship_beam1;
        AnimationPlayer player_ship_beam2;
        AnimationPlayer player_ship_minibeam;
        AnimationPlayer player_ship_flash;

        /// <summary>
        /// Players for the tractor-beam scene; the flash players share one strip and Draw places
        /// them at different heights.
        /// </summary>
        AnimationPlayer player_tractor_beam;
        AnimationPlayer player_tractor_beam_flash1;
        AnimationPlayer player_tractor_beam_flash2;
        AnimationPlayer player_tractor_beam_flash3;
        AnimationPlayer player_tractor_beam_flash4;
        AnimationPlayer player_tractor_beam_flash5;
        AnimationPlayer player_tractor_beam_bubble;

        // Animations Data
        TileTexture ship_beam;
        TileTexture ship_minibeam;
        TileTexture ship_flash;
        TileTexture tractor_beam;
        TileTexture tractor_beam_flash;
        TileTexture tractor_beam_bubble;

        /// <summary>
        /// Static hull drawn over the beam animations and shifted by the same shake offset.
        /// </summary>
        Texture2D ship_body;

        Texture2D background1;
        Texture2D backgroundTB;
        Texture2D pi;

        /// <summary>
        /// Starfield for the "stars" scene; Update scrolls it every frame whatever the mode.
        /// </summary>
        ScrollingBackground myBackground;

        /// <summary>
        /// Death count text from the constructor, shown after the "Deathcount: " prefix.
        /// </summary>
        string deathCounts;
        string deaths = string.Empty;

        /// <summary>
        /// Scene selector, compared against "theend1", "tractorbeam" and "stars" in HandleInput,
        /// Update and Draw, and switched to "stars" when the bubble leaves the screen.
        /// </summary>
        string theLevel;
        string specialThanxLeft = string.Empty;
        string specialThanxMiddle = string.Empty;
        string specialThanxRight = string.Empty;

        /// <summary>
        /// These fonts are fetched from the ScreenManager in Draw each frame, not in LoadContent.
        /// </summary>
        SpriteFont font;
        SpriteFont fontEnd;
        SpriteFont fontHUD;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public EndScreen(string deaths, string level, int xPos, int yPos)
            : base("", xPos, yPos)
        {
            theTime = 0;

            deathCounts = deaths;
            theLevel = level;

            // Created here but only given its texture and viewport size in LoadContent.
            myBackground = new ScrollingBackground();

            // Create our menu entries.
            MenuEntry StartGameMenuEntry = new MenuEntry("");
            
            // Hook up menu event handlers.
            StartGameMenuEntry.Selected += StartGameMenuEntrySelected;
            // The sole entry leads back to the main menu; in the tractor-beam scene HandleInput
            // withholds Start until the mode has changed.
            MenuEntries.Add(StartGameMenuEntry);
        }

        /// <summary>
        /// Loads every scene texture, starts each animation player on its strip, then lets the base
        /// menu load its own content.
        /// </summary>
        public override void LoadContent()
        {
            // Create a new content manager to load content used just by this screen.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");


            Texture2D backgroundTexture =
                content.Load<Texture2D>("Backgrounds/stars");
            // The starfield reads the viewport size here, so the graphics device must already be
            // set up.
            myBackground.Load(ScreenManager.GraphicsDevice, backgroundTexture);

            background1 = content.Load<Texture2D>("Backgrounds/theend1");

            backgroundTB = content.Load<Texture2D>("Backgrounds/tractor_beam");

            // Player Sprites preload
            pi = content.Load<Texture2D>("Sprites/Player/pi_idle");


            // The main gun load
            ship_beam = new TileTexture();
            // Each strip's Width is a whole multiple of its FrameWidth: 844 = 2 × 422 here, and
            // 1140 = 3 × 380 for the tractor beam.
            ship_beam.Texture = content.Load<Texture2D>("Sprites/ship_beam");
            ship_beam.FrameTime = 0.1f;
            ship_beam.IsLooping = true;
            ship_beam.FrameWidth = 422;
            ship_beam.Height = 92;
            ship_beam.Width = 844;

            // mini laser load
            ship_minibeam = new TileTexture();
            ship_minibeam.Texture = content.Load<Texture2D>("Sprites/ship_minibeam");
            ship_minibeam.FrameTime = 0.05f;
            ship_minibeam.IsLooping = true;
            ship_minibeam.FrameWidth = 440;
            ship_minibeam.Height = 26;
            ship_minibeam.Width = 880;


            // Load ship_flash
            ship_flash = new TileTexture();
            ship_flash.Texture = content.Load<Texture2D>("Sprites/ship_flash");
            ship_flash.FrameTime = 0.08f;
            ship_flash.IsLooping = true;
            ship_flash.FrameWidth = 74;
            ship_flash.Height = 370;
            ship_flash.Width = 148;

            // Load Tractor Beam
            tractor_beam = new TileTexture();
            tractor_beam.Texture = content.Load<Texture2D>("Sprites/tractorbeam");
            tractor_beam.FrameTime = 0.4f;
            tractor_beam.IsLooping = true;
            tractor_beam.FrameWidth = 380;
            tractor_beam.Height = 640;
            tractor_beam.Width = 1140;

            // Load Tractor Beam Flash
            tractor_beam_flash = new TileTexture();
            tractor_beam_flash.Texture = content.Load<Texture2D>("Sprites/tractorbeam_flash");
            tractor_beam_flash.FrameTime = 0.15f;
            tractor_beam_flash.IsLooping = true;
            tractor_beam_flash.FrameWidth = 333;
            tractor_beam_flash.Height = 66;
            tractor_beam_flash.Width = 666;

            // Load Tractor Beam Bubble
            tractor_beam_bubble = new TileTexture();
            tractor_beam_bubble.Texture = content.Load<Texture2D>("Sprites/tractorbeam_bubble");
            // The height of 152 also sets where the rise ends: Update stops the bubble at
            // bubblePosY == -152, that is, after 662 one-pixel steps from 510.
            tractor_beam_bubble.FrameTime = 0.4f;
            tractor_beam_bubble.IsLooping = true;
            tractor_beam_bubble.FrameWidth = 308;
            tractor_beam_bubble.Height = 152;
            tractor_beam_bubble.Width = 616;

            // Load the ships body.
            ship_body = content.Load<Texture2D>("Sprites/ship_body");

            // Both main-gun players play the same strip; Draw places them at different heights.
            player_ship_beam1.tile = true;
            player_ship_beam1.PlayAnimation(ship_beam);

            player_ship_beam2.tile = true;
            player_ship_beam2.PlayAnimation(ship_beam);

            player_ship_minibeam.tile = true;
            player_ship_minibeam.PlayAnimation(ship_minibeam);

            player_ship_flash.tile = true;
            player_ship_flash.PlayAnimation(ship_flash);

            player_tractor_beam.tile = true;
            player_tractor_beam.PlayAnimation(tractor_beam);

            player_tractor_beam_flash1.tile = true;
            player_tractor_beam_flash1.PlayAnimation(tractor_beam_flash);

            player_tractor_beam_flash2.tile = true;
            player_tractor_beam_flash2.PlayAnimation(tractor_beam_flash); 

            player_tractor_beam_flash3.tile = true;
            player_tractor_beam_flash3.PlayAnimation(tractor_beam_flash);

            player_tractor_beam_flash4.tile = true;
            player_tractor_beam_flash4.PlayAnimation(tractor_beam_flash);

            player_tractor_beam_flash5.tile = true;
            player_tractor_beam_flash5.PlayAnimation(tractor_beam_flash);

            player_tractor_beam_bubble.tile = true;
            player_tractor_beam_bubble.PlayAnimation(tractor_beam_bubble);

            base.LoadContent();
        }
        
        /// <summary>
        /// Event handler for when the Start Game menu entry is selected.
        /// </summary>
        void StartGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Pushes a fresh main menu at (150, 400) for the player who pressed, then takes this
            // screen off the stack.
            ScreenManager.AddScreen(new MainMenuScreen(150, 400), e.PlayerIndex);
            this.ScreenManager.RemoveScreen(this);
        }
        #endregion

        #region Handle Input


        /// <summary>
        /// Cancelling is ignored on this screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }



        /// <summary>
        /// Replaces the base menu input so that Start is ignored during the tractor-beam scene and
        /// a separate select press launches the bubble.
        /// </summary>
        public override void HandleInput(InputState input)
        {

            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                menuSound.Play(Global.volumeEffects, 0, 0);
                selectedEntry--;

                // Wraps to the last entry; with the single entry here, the selection stays at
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

                // In the tractor-beam scene Start does nothing; the player must launch the bubble
                // first and wait for the mode to become "stars".
                if (theLevel != "tractorbeam")
                {
                    // Raises the entry's Selected event, whose handler adds the main menu before
                    // this screen is removed below.
                    OnSelectEntry(selectedEntry, playerIndex);
                    selectSound.Play(Global.volumeEffects, 0, 0);
                    this.ScreenManager.RemoveScreen(this);
                }

            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // OnCancel is empty on this screen, so cancel has no effect.
                OnCancel(playerIndex);
            }

            // Checked independently of the Start branch above; once moveOnce is set, further
            // presses do nothing.
            if ( (theLevel == "tractorbeam") && (moveOnce == false) && input.IsMenuSelect(ControllingPlayer, out playerIndex) )
            {
                moveOnce = true;
                bubbleMove = true;
            }

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
               theTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Exact equality is enough because the position falls by exactly one per Update,
                // so it lands on -152 rather than skipping past it.
                if (bubblePosY == (0 - tractor_beam_bubble.Height) )
                {
                    bubbleMove = false;

                    // Only now does the blank entry get visible text, telling the player that
                    // Start leads back.
                    MenuEntries[0].Text = "Press Start\n" + "to start over";

                    // Switches to the starfield ending; from the next Update on, the tractor-beam
                    // text and input branch no longer apply.
                    theLevel = "stars";

                }

                // Set on every Update in this mode, so the hint shows from the first frame.
                if (theLevel == "theend1") {
                    MenuEntries[0].Text = "Press Start\n" + "to start over";

                }

                if (bubbleMove)
                {
                    // Moves one pixel per Update call, so the rise speed follows the update rate,
                    // not elapsed seconds.
                    bubblePosY--;
                }
            
            
               
                // Flips the shake every 0.1 s; resetting to zero drops any overshoot, so a period
                // that ends at 0.116 s starts the next one from 0.
                if (theTime >= 0.1f)
                {
                    theTime = 0;
                    if (dir == -1)
                    {
                        dir = 1;
                    }
                    else
                    {
                        dir = -1;
                    }
                }


                // Scrolls the starfield 100 pixels per second of game time, for example about 1.7
                // pixels in a 1/60 s frame.
                float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
                myBackground.Update(time * 100);


                // The text is rebuilt from scratch every frame; the branch depends on the mode
                // and, for "theend1", on trial mode.
                if (theLevel == "theend1")
                {

                        if(!Guide.IsTrialMode){
                            endText = "YOU: Where is the\n";
                            endText += "princess?\n";
                            endText += "PI: There is no\n";
                            endText += "nice lady in this\n";
                            endText += "deep cave, silly\n";
                            endText += "boy! Try again\n";
                            endText += "with less then 500\n";
                            endText += "deaths, the blue\n";
                            endText += "beam will be\n";
                            endText += "visible.";
                            endText += "\n\n";
                            endText += "CREDITS \n\n";
                            endText += "Programmer: Kim\n";
                            endText += "Graphics: Rob Kim\n";
                            endText += "Music: NightTune\n";
                            endText += "Effects: Kim\n";
                            endText += "\n\n";
                        } else {
                            endText = "END OF TRIAL\n\n";
                            endText += "Thank you for\n";
                            endText += "playing the game.\n";
                            endText += "Buy the game and\n";
                            endText += "you will get 80\n";
                            endText += "challeging levels\n";
                            endText += "to play.";
                            endText += "\n\n\n\n";
                            endText += "/Kim";
                            endText += "\n\n";
                        }

                    
                } else if (theLevel == "stars")
                {
                    endText = "It is finaly over.\n";
                    endText += "But what is this?\n";
                    endText += "A space ship? Is\n";
                    endText += "this the real end?\n";
                    endText += "Will it be a part\n";
                    endText += "2? The Deep Space?";
                    endText += "\n\n";
                    endText += "CREDITS \n\n";
                    endText += "Programmer: Kim\n";
                    endText += "Graphics: Rob Kim\n";
                    endText += "Music: NightTune\n";
                    endText += "Effects: Kim\n";
                    endText += "\n\n";
                } else if (theLevel == "tractorbeam")
                {
                    // Before the bubble is launched the character asks to be set free; afterwards
                    // a single thank-you line replaces that text.
                    if (!moveOnce)
                    {
                        endText = "PI: Finally, the\n";
                        endText += "bottom of the\n";
                        endText += "cave. What a\n";
                        endText += "bright light.\n";
                        endText += "What power could\n";
                        endText += "have caused this?\n";
                        endText += "Ohh, I am already\n";
                        endText += "standing in it.\n";
                        endText += "I hope nothing bad\n";
                        endText += "will happen. Can\n";
                        endText += "you make me jump\n";
                        endText += "for the last time?\n\n";
                        endText += "Set me free.\n";
                    }
                    else
                    {
                        endText = "PI: Thank you!";
                    }
                }

                deaths = "Deathcount: " + deathCounts;

                // The thanks are split over three columns drawn side by side; the middle and right
                // columns start with two newlines so that their names line up under the heading in
                // the left column.
                specialThanxLeft = "SPECIAL THANKS \n\n";
                specialThanxLeft += "Anna\n";
                specialThanxLeft += "Bert\n";
                specialThanxMiddle = "\n\nCleo\n";
                specialThanxMiddle += "Rob\n";
                specialThanxRight = "\n\nDino\n";
                specialThanxRight += "NightTune\n";

                // The base update runs last, after this frame's entry text has been set.
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the end screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            font = ScreenManager.FontSmall;
            fontEnd = ScreenManager.FontEnd;
            fontHUD = ScreenManager.Font;
            
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // One default Begin/End pair wraps the background, text and sprites, so later draws
            // cover earlier ones.
            spriteBatch.Begin();

            // Backgrounds are drawn first so that the text and sprites below appear on top of
            // them.
            if (theLevel == "theend1")
            {
                spriteBatch.Draw(background1, new Vector2(0, 0), Color.White);
                spriteBatch.DrawString(fontEnd, "THE END", new Vector2(750, 80), Color.White);
                spriteBatch.DrawString(font, deaths, new Vector2(760, 170), Color.White);

            }
            else if (theLevel == "tractorbeam")
            {
                spriteBatch.Draw(backgroundTB, new Vector2(0, 0), Color.White);
            }
            else if (theLevel == "stars")
            {
                myBackground.Draw(spriteBatch);
            }

             
            // Drawn in every mode, before the scene sprites below, so the ship or beams can cover
            // it where they overlap.
            spriteBatch.DrawString(font, endText, new Vector2(760, 220), Color.White);

            if (theLevel == "stars")
            {
        
                spriteBatch.DrawString(fontEnd, "THE END", new Vector2(750, 80), Color.White);
                spriteBatch.DrawString(font, deaths, new Vector2(760, 170), Color.White);
                spriteBatch.DrawString(font, specialThanxLeft, new Vector2(620, 550), Color.White);
                spriteBatch.DrawString(font, specialThanxMiddle, new Vector2(800, 550), Color.White);
                spriteBatch.DrawString(font, specialThanxRight, new Vector2(950, 550), Color.White);

                // Every part subtracts dir, so all parts shift together: with dir = 1 the body
                // sits at (148, 79), with dir = -1 at (150, 81).
                player_ship_beam1.Draw(gameTime, spriteBatch, new Vector2(-1 - dir, 200 - dir), SpriteEffects.None, 0f, Color.White, 1 );
                player_ship_minibeam.Draw(gameTime, spriteBatch, new Vector2(-1 - dir, 308 - dir), SpriteEffects.None, 0f, Color.White, 1);
                player_ship_flash.Draw(gameTime, spriteBatch, new Vector2(632 - dir, 135 - dir), SpriteEffects.None, 0f, Color.White, 1);
                player_ship_beam2.Draw(gameTime, spriteBatch, new Vector2(-1 - dir, 350 - dir), SpriteEffects.None, 0f, Color.White, 1);

                spriteBatch.Draw(ship_body, new Vector2(149 - dir, 80 - dir), Color.White);


            } else if (theLevel == "tractorbeam")
            {
                

                // The beam scene uses fixed positions with no shake offset.
                player_tractor_beam.Draw(gameTime, spriteBatch, new Vector2(151, 0), SpriteEffects.None, 0f, Color.White, 1);

                // While rising, the bubble stands in for the idle player sprite; when it stops,
                // the mode has already become "stars", so the idle sprite is not shown again.
                if (bubbleMove)
                {
                    player_tractor_beam_bubble.Draw(gameTime, spriteBatch, new Vector2(187, bubblePosY), SpriteEffects.None, 0f, Color.White, 1);
                } else {
                    spriteBatch.Draw(pi, new Vector2(336, 600), Color.White);
                }

                player_tractor_beam_flash1.Draw(gameTime, spriteBatch, new Vector2(174, 100), SpriteEffects.None, 0f, Color.White, 1);
                player_tractor_beam_flash2.Draw(gameTime, spriteBatch, new Vector2(174, 300), SpriteEffects.None, 0f, Color.White, 1);
                player_tractor_beam_flash3.Draw(gameTime, spriteBatch, new Vector2(174, 550), SpriteEffects.None, 0f, Color.White, 1);
            }

            spriteBatch.End();

            // The base draw renders the menu entry after this batch has ended, so it appears on
            // top.
            base.Draw(gameTime);
        }

        #endregion
    }
}
