using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace CaveBottom
{
    /// <summary>
    /// Game class that loads one level file at a time, keeps four tile layers, moves the camera
    /// after the player and switches levels when the player touches a door.
    /// </summary>
    public class CaveBottom_OLD : Game
    {
        private const int BackBufferWidth = 1280;
        private const int BackBufferHeight = 720;
        /// <summary>
        /// Tile size in pixels; grid coordinates from levels, doors and saves are multiplied by
        /// these to get world pixels.
        /// </summary>
        private const int tileWidth = 20;
        private const int tileHeight = 20;
        private const int backgroundTextureCount = 10;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private TimeSpan TimeRemaining;

        /// <summary>
        /// Only element 0 of the loaded array is ever read; the rest of the file's levels are
        /// ignored here.
        /// </summary>
        private Level[] levels;
        private Player player;
        private Fade doorFade;
        private GameSave gameSave;

        /// <summary>
        /// Compared against the current state in Update, so each key action fires once per press
        /// rather than on every frame it is held.
        /// </summary>
        KeyboardState previousKeyboardState = Keyboard.GetState();

        /// <summary>
        /// These four lists hold tile grid positions, not pixels. LoadTiles clears and refills them
        /// on every level load. Enemies keep a reference to the ground list, so it is cleared in
        /// place and never replaced.
        /// </summary>
        public System.Collections.Generic.List<Tile> levelTilesGround = new System.Collections.Generic.List<Tile>();
        public System.Collections.Generic.List<Tile> levelTilesBehind = new System.Collections.Generic.List<Tile>();
        public System.Collections.Generic.List<Tile> levelTilesInfront = new System.Collections.Generic.List<Tile>();
        public System.Collections.Generic.List<Tile> levelTilesAnimated = new System.Collections.Generic.List<Tile>();

        Texture2D fadeTexture;

        //HUD
        SpriteFont fontHUD;

        /// <summary>
        /// The level and start cell that a death restart (Z) goes back to. A door overwrites them,
        /// so a restart begins at the last door's target, not at the save.
        /// </summary>
        string localLevel = string.Empty;
        int localPlayerStartPosX;
        int localPlayerStartPosY;

        float cameraPositionXAxis;
        float cameraPositionYAxis;

        int levelWidth;
        int levelHeight;

        /// <summary>
        /// Seconds gathered toward the next window title refresh.
        /// </summary>
        float deltaFPSTime = 0;

        public CaveBottom_OLD()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = BackBufferWidth;
            graphics.PreferredBackBufferHeight = BackBufferHeight;
            graphics.IsFullScreen = false;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Set two minute timer
            TimeRemaining = TimeSpan.FromMinutes(2.0);

            // The save decides the first level and start cell. Nothing here writes it back.
            gameSave = Content.Load<GameSave>("Save/Save1");

            doorFade = new Fade(Content, "Sprites/Fade");
            // Faded = true means no fade is running. Update and Draw only touch the fade while it
            // is false.
            doorFade.Faded = true;

            // Load fonts
            fontHUD = Content.Load<SpriteFont>("Fonts/FontHUD");
            fadeTexture = Content.Load<Texture2D>("Sprites/fade");
            
            localLevel = gameSave.Level;
            localPlayerStartPosX = gameSave.StartPosX;
            localPlayerStartPosY = gameSave.StartPosY;

            // The player has not been created yet, so LoadLevel skips its player block here.
            LoadLevel(localLevel, localPlayerStartPosX, localPlayerStartPosY, Global.DoorDirection.Left, true);
            LoadPlayer(localPlayerStartPosX, localPlayerStartPosY);
        }

        /// <summary>
        /// Replaces everything tied to the current level. Textures must be loaded before LoadTiles
        /// and Draw use them. Enemies take levelWidth, levelHeight and the ground list before
        /// LoadTiles refills that list, which works because they hold a reference to it. firstTime
        /// is not read.
        /// </summary>
        private void LoadLevel(string levelName, int playerPosX, int playerPosY, Global.DoorDirection doorDirection, bool firstTime)
        {
            levels = null;
            levels = Content.Load<Level[]>(levelName);

            // Level size in tiles, taken from the first tilemap. All four layers are parsed with
            // these sizes.
            levelWidth = levels[0].Tilemap[0].Columns;
            levelHeight = levels[0].Tilemap[0].Rows;

            LoadTileTextures();
            LoadEnemyValues();
            LoadDoorValues();
            LoadWeatherValues();
            LoadTiles(levels[0]);
            LoadBackgroundTextures();
            LoadMusic();

            // Start Player in start x/y
            if (player != null)
            {
                // The player block runs only on reloads, when a player already exists.
                player = null;
                LoadPlayer(playerPosX, playerPosY);

                // Bottom middle of player
                Vector2 temp = RectangleExtensions.GetBottomCenter(GetBoundsPlayer(playerPosX, playerPosY));

                // Moves the player 8 pixels off the door's bottom centre, to the left or right
                // depending on the door. For example, cell (3, 6) with a 20 px grid and a 16 px
                // wide player gives a bottom centre of (68, y). A Left door puts the player at x =
                // 60.
                if (doorDirection == Global.DoorDirection.Left)
                {
                    temp.X = temp.X - 8;
                }
                else
                {
                    temp.X = temp.X + 8;
                }

                player.Position = temp;
            }
        }

        private void LoadTileTextures()
        {
            // Textures are attached to the shared TileTexture entries in place, so Draw reads them
            // through levels[0].TileTexture.
            foreach (var item in levels[0].TileTexture)
            {
                TileTexture value = item.Value;
                value.Texture = Content.Load<Texture2D>("Sprites/" + value.TextureString);
            }
        }

        private void LoadEnemyValues()
        {
            foreach (var item in levels[0].Enemy_Crawler)
            {
                // Each crawler shares the live ground list and the level size for its own tile
                // checks.
                item.levelTiles = levelTilesGround;
                item.levelWidth = levelWidth;
                item.levelHeight = levelHeight;
                item.RunAnimation.Texture = Content.Load<Texture2D>("Sprites/Enemies/" + item.RunAnimation.TextureString);
                // PosX/PosY are grid cells. The enemy's Position is the bottom centre of that
                // 20x20 cell.
                item.Position = RectangleExtensions.GetBottomCenter(GetBounds(item.PosX, item.PosY));
                item.localBounds = new Rectangle(0, 0, item.RunAnimation.FrameWidth, item.RunAnimation.Height);
                item.sprite.tile = false;
                item.IsAlive = true;
                // Every load revives all enemies at full life, including on a death restart.
                item.Life = 100;
            }


            foreach (var item in levels[0].Enemy_Circle)
            {
                item.levelTiles = levelTilesGround;
                item.levelWidth = levelWidth;
                item.levelHeight = levelHeight;
                item.RunAnimation.Texture = Content.Load<Texture2D>("Sprites/Enemies/" + item.RunAnimation.TextureString);
                // Circle enemies start from StartPosX/StartPosY. PosX, PosY and rotation are reset
                // to zero on every load, so a reload always starts them from the beginning.
                item.Position = RectangleExtensions.GetBottomCenter(GetBounds(item.StartPosX, item.StartPosY));
                item.PosX = 0;
                item.PosY = 0;
                item.rotation = 0;
                item.localBounds = new Rectangle(0, 0, item.RunAnimation.FrameWidth, item.RunAnimation.Height);
                item.sprite.tile = false;
                item.IsAlive = true;
                item.Life = 100;
            }
        }

        private void LoadMusic()
        {
            // An empty MusicString keeps whatever song is already playing.
            if (levels[0].MusicString != "")
            {
                levels[0].Music = Content.Load<Song>("Sound/Music/" + levels[0].MusicString);  
                // ContentManager returns the same cached Song for the same asset name. Moving
                // between levels that share a track therefore does not restart it.
                if (MediaPlayer.Queue.ActiveSong != levels[0].Music)
                {
                    MediaPlayer.Play(levels[0].Music);
                    MediaPlayer.IsRepeating = true;
                }                            
            }
        }

        private void LoadDoorValues()
        {
            foreach (var item in levels[0].Doors)
            {
                // Invisible doors load a texture by its raw name with no folder prefix, and start
                // open. Visible doors start closed and have open and closed animations.
                if (item.NotVisible)
                {
                    item.NotVisibleTexture = Content.Load<Texture2D>(item.NotVisibleTextureString);
                    // Grid cell to pixels.
                    item.Position = new Vector2(item.PosX * tileWidth, item.PosY * tileHeight);
                    item.localBounds = new Rectangle(0, 0, item.doorWidth, item.doorHeight);
                    item.sprite.tile = true;
                    item.Open = true;
                    item.IsOpening = false; 
                }
                else
                {
                    item.OpenAnimation.Texture = Content.Load<Texture2D>("Sprites/Items/" + item.OpenAnimation.TextureString);
                    item.ClosedAnimation.Texture = Content.Load<Texture2D>("Sprites/Items/" + item.ClosedAnimation.TextureString);
                    item.Position = new Vector2(item.PosX * tileWidth, item.PosY * tileHeight);
                    item.localBounds = new Rectangle(0, 0, item.doorWidth, item.doorHeight);
                    item.sprite.tile = true;
                    item.Open = false;
                    item.IsOpening = false; 
                }
            }
        }

        private void LoadWeatherValues()
        {
            foreach (var item in levels[0].Weather)
            {
                item.WeatherAnimation.Texture = Content.Load<Texture2D>("Weather/" + item.WeatherAnimation.TextureString);
                item.AniPlayer.tile = true;
            }
        }

        private void LoadBackgroundTextures()
        {
            foreach (var item in levels[0].Background)
            {
                // Every slot of the array holds the same background texture. The slot count comes
                // from backgroundTextureCount, so there are 10 slots.
                Texture2D[] layers = new Texture2D[backgroundTextureCount];           

                for (int i = 0; i < backgroundTextureCount; ++i)
                {
                    layers[i] = Content.Load<Texture2D>("Backgrounds/" + item.TextureString);
                }

                item.Textures = layers;
            }
        }

        /// <summary>
        /// Creates the player and puts its bottom centre under grid cell (startX, startY).
        /// </summary>
        public void LoadPlayer(int startX, int startY)
        {
            player = new Player(Content, levelTilesGround, levelTilesAnimated, levelHeight, levelWidth, levels[0].Doors, 99, levels[0].Enemy_Crawler, levels[0].Enemy_Circle, levels[0].Item_BeamStream, PlayerIndex.One);
            player.Position = RectangleExtensions.GetBottomCenter(GetBoundsPlayer(startX, startY));
        }

        /// <summary>
        /// Parses four comma-separated layers, each holding rows × columns tile ids in row-major
        /// order. Layer 3 goes to the animated list, 2 to the front list, 1 to the ground list and
        /// 0 to the behind list. Each Tile stores its grid cell, so with 3 columns the 4th id lands
        /// at (0, 1).
        /// </summary>
        private void LoadTiles(Level level)
        {
            int heigth = 0;
            int width = 0;
            int xPos = 0;
            int yPos = 0;
            string data_ = string.Empty;          
           
            int rows = level.Tilemap[0].Rows;
            int columns = level.Tilemap[0].Columns;

            //Clear Tile list to load Items from next level
            this.levelTilesAnimated.Clear();
            this.levelTilesInfront.Clear();
            this.levelTilesGround.Clear();
            this.levelTilesBehind.Clear();

            // A trailing comma is added so the last id is also followed by a comma and can be cut
            // out the same way as the others.
            data_ = level.Tilemap[0].TilemapLayer[3].Data;
            data_ += ",";

            string tile = string.Empty;

            while (heigth < rows)
            {
                while (width < columns)
                {
                    AnimationPlayer ani = new AnimationPlayer();
                    ani.tile = true;

                    // Takes the text up to the next comma and removes it together with that comma
                    // from the rest. The data must hold at least rows × columns ids.
                    // Convert.ToInt32 throws on an empty or non-numeric token.
                    tile = data_.Substring(0, data_.IndexOf(','));
                    data_ = data_.Substring(data_.IndexOf(',') + 1, (data_.Length - data_.IndexOf(',')) - 1);

                    Tile _tile = new Tile();

                    // Ids that are not in TileTexture are still stored as passable cells. Draw
                    // skips them because it checks the same dictionary.
                    if (level.TileTexture.ContainsKey(Convert.ToInt32(tile)))
                    {
                        _tile.Id = Convert.ToInt32(tile);
                        _tile.Position = new Vector2(xPos, yPos);
                        _tile.Collision = level.TileTexture[Convert.ToInt32(tile)].Collision;
                        _tile.AniPlayer = ani;
                        this.levelTilesAnimated.Add(_tile);
                    }
                    else
                    {
                        _tile.Id = Convert.ToInt32(tile);
                        _tile.Position = new Vector2(xPos, yPos);
                        _tile.Collision = Global.TileCollision.Passable;
                        _tile.AniPlayer = ani;
                        this.levelTilesAnimated.Add(_tile);
                    }

                    xPos++;
                    width++;
                }
                
                // Move to the next row: the column goes back to 0 and the row goes up by one.
                xPos = 0;
                yPos++;
                width = 0;
                heigth++;
            }

            data_ = level.Tilemap[0].TilemapLayer[2].Data;
            data_ += ",";

            heigth = 0;
            width = 0;
            xPos = 0;
            yPos = 0;

            while (heigth < rows)
            {
                while (width < columns)
                {
                    AnimationPlayer ani = new AnimationPlayer();
                    ani.tile = true;

                    tile = data_.Substring(0, data_.IndexOf(','));
                    data_ = data_.Substring(data_.IndexOf(',') + 1, (data_.Length - data_.IndexOf(',')) - 1);

                    Tile _tile = new Tile();               

                    if (level.TileTexture.ContainsKey(Convert.ToInt32(tile)))
                    {
                        _tile.Id = Convert.ToInt32(tile);
                        _tile.Position = new Vector2(xPos, yPos);
                        _tile.Collision = level.TileTexture[Convert.ToInt32(tile)].Collision;
                        _tile.AniPlayer = ani;
                        this.levelTilesInfront.Add(_tile);
                    }
                    else
                    {
                        _tile.Id = Convert.ToInt32(tile);
                        _tile.Position = new Vector2(xPos, yPos);
                        _tile.Collision = Global.TileCollision.Passable;
                        _tile.AniPlayer = ani;
                        this.levelTilesInfront.Add(_tile);
                    }

                    xPos++;
                    width++;
                }

                xPos = 0;
                yPos++;
                width = 0;
                heigth++;
            }

            data_ = level.Tilemap[0].TilemapLayer[1].Data;
            data_ += ",";

            heigth = 0;
            width = 0;
            xPos = 0;
            yPos = 0;

            while (heigth < rows)
            {
                while (width < columns)
                {
                    AnimationPlayer ani = new AnimationPlayer();
                    ani.tile = true;

                    tile = data_.Substring(0, data_.IndexOf(','));
                    data_ = data_.Substring(data_.IndexOf(',') + 1, (data_.Length - data_.IndexOf(',')) - 1);

                    Tile _tile = new Tile();

                    if (level.TileTexture.ContainsKey(Convert.ToInt32(tile)))
                    {
                        _tile.Id = Convert.ToInt32(tile);
                        _tile.Position = new Vector2(xPos, yPos);
                        _tile.Collision = level.TileTexture[Convert.ToInt32(tile)].Collision;   
                        _tile.AniPlayer = ani;
                        this.levelTilesGround.Add(_tile);
                    }
                    else
                    {
                        _tile.Id = Convert.ToInt32(tile);
                        _tile.Position = new Vector2(xPos, yPos);
                        _tile.Collision = Global.TileCollision.Passable;
                        _tile.AniPlayer = ani;
                        this.levelTilesGround.Add(_tile);
                    }

                    xPos++;
                    width++;
                }
                
                xPos = 0;
                yPos++;
                width = 0;
                heigth++;
            }

            data_ = level.Tilemap[0].TilemapLayer[0].Data;
            data_ += ",";

            heigth = 0;
            width = 0;
            xPos = 0;
            yPos = 0;

            while (heigth < rows)
            {
                while (width < columns)
                {
                    AnimationPlayer ani = new AnimationPlayer();
                    ani.tile = true;

                    tile = data_.Substring(0, data_.IndexOf(','));
                    data_ = data_.Substring(data_.IndexOf(',') + 1, (data_.Length - data_.IndexOf(',')) - 1);

                    Tile _tile = new Tile();

                    if (level.TileTexture.ContainsKey(Convert.ToInt32(tile)))
                    {
                        _tile.Id = Convert.ToInt32(tile);
                        _tile.Position = new Vector2(xPos, yPos);
                        _tile.Collision = level.TileTexture[Convert.ToInt32(tile)].Collision;
                        _tile.AniPlayer = ani;
                        this.levelTilesBehind.Add(_tile);
                    }
                    else
                    {
                        _tile.Id = Convert.ToInt32(tile);
                        _tile.Position = new Vector2(xPos, yPos);
                        _tile.Collision = Global.TileCollision.Passable;                       
                        _tile.AniPlayer = ani;
                        this.levelTilesBehind.Add(_tile);
                    }

                    xPos++;
                    width++;
                }
                
                xPos = 0;
                yPos++;
                width = 0;
                heigth++;
            }
   
        }

        protected override void UnloadContent()
        {

        }

        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                this.Exit();
            }

            // A dead player still falls under physics, but the timer, input movement and enemies
            // are frozen until a restart.
            if (!player.IsAlive)
            {
                player.ApplyPhysics(gameTime);
            }
            else
            {
                TimeRemaining -= gameTime.ElapsedGameTime;
                player.Update(gameTime);
                UpdateEnemies(gameTime);              
            }


            // The timer never goes below zero.
            if (TimeRemaining < TimeSpan.Zero)
                TimeRemaining = TimeSpan.Zero;

            KeyboardState keyState = Keyboard.GetState();

            // Player Direction Move
            if (keyState.IsKeyDown(Keys.Up) || keyState.IsKeyDown(Keys.Down) || keyState.IsKeyDown(Keys.Left) || keyState.IsKeyDown(Keys.Right))
            {
                // Later checks override earlier ones when several arrows are held: Left beats
                // Right, and Right beats Down and Up. Values are radians: -1.57 ≈ -π/2, -3.14 ≈
                // -π, and -4.71 ≈ -3π/2, which points the same way as +π/2.
                if (keyState.IsKeyDown(Keys.Up))
                {
                    player.Rotation = -1.57f;
                }

                if (keyState.IsKeyDown(Keys.Down))
                {
                    player.Rotation = -4.71f;
                }

                if (keyState.IsKeyDown(Keys.Right))
                {
                    player.Rotation = 0;
                }

                if (keyState.IsKeyDown(Keys.Left))
                {
                    player.Rotation = -3.14f;
                }
            }

            // L and K jump straight to fixed levels at cell (3, 6).
            if (keyState.IsKeyDown(Keys.L) && previousKeyboardState.IsKeyUp(Keys.L))
            {
                LoadLevel("Levels/2_HiddenShip/2-2_HiddenShip", 3, 6, Global.DoorDirection.Left, true);
            }

            if (keyState.IsKeyDown(Keys.K) && previousKeyboardState.IsKeyUp(Keys.K))
            {
                LoadLevel("Levels/2_HiddenShip/2-1_HiddenShip", 3, 6, Global.DoorDirection.Left, true);
            }

            // Doors are checked before the fade update, so a fade started by a door in this frame
            // advances in the same frame.
            UpdateDoors(gameTime);

            if (keyState.IsKeyDown(Keys.Q) && previousKeyboardState.IsKeyUp(Keys.Q))
            {
                doorFade.Faded = false;
                doorFade.ResetValues();
            }

            if (doorFade.Faded == false)
            {
                doorFade.Update(gameTime);
            }

            // Z restarts only while the player is dead, using the last door target or the save.
            if (keyState.IsKeyDown(Keys.Z) && previousKeyboardState.IsKeyUp(Keys.Z) && !player.IsAlive)
            {
                LoadLevel(localLevel, localPlayerStartPosX, localPlayerStartPosY, Global.DoorDirection.Left, true);
            }
            
            previousKeyboardState = keyState;

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Frame rate of the last frame only, not an average over the second.
            float framerate = 1 / elapsed;
                       
            deltaFPSTime += elapsed;

            if (deltaFPSTime > 1)
            {
                Window.Title = "Prisaren FPS: " + framerate.ToString();
                // Subtracting 1 instead of resetting keeps the overshoot. For example, 1.02
                // becomes 0.02, so refreshes stay about one second apart.
                deltaFPSTime--;
            }

            base.Update(gameTime);
        }

        private void UpdateEnemies(GameTime gameTime)
        {
            foreach (Enemy_Crawler enemy in levels[0].Enemy_Crawler)
            {
                enemy.Update(gameTime);

                Rectangle enemyRec = enemy.BoundingRectangle;

                // Any overlap kills the player. This is checked again on every frame the overlap
                // lasts.
                if (enemyRec.Intersects(player.BoundingRectangle))
                {
                    OnPlayerKilled();
                }
            }

            //Circle Enemy
            foreach (Enemy_Circle enemy in levels[0].Enemy_Circle)
            {
                enemy.Update(gameTime);

                if (enemy.BoundingRectangle.Intersects(player.BoundingRectangle))
                {
                    OnPlayerKilled();
                }
            }
        }

        private void UpdateDoors(GameTime gameTime)
        {
            foreach (Door doorItem in levels[0].Doors)
            {
                doorItem.Update(gameTime);

                // Touching a door's enter area starts the fade, records the door's target as the
                // restart point and loads that level right away.
                if (doorItem.EnterRectangle.Intersects(player.BoundingRectangle))
                {
                    doorFade.Faded = false;
                    doorFade.ResetValues();

                    localLevel = doorItem.Level;
                    localPlayerStartPosX = doorItem.PlayerPosX;
                    localPlayerStartPosY = doorItem.PlayerPosY;

                    LoadLevel(doorItem.Level, doorItem.PlayerPosX, doorItem.PlayerPosY, doorItem.Direction, false);
                }
            }
        }
        
        private void OnPlayerKilled()
        {
            player.OnKilled(String.Empty);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            
            
            // Backgrounds are drawn without the camera matrix. Each one gets the camera position
            // from the previous frame, because ScrollCamera runs after this batch.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, null, null);

            for (int i = 0; i <= levels[0].Background.Count - 1; i++)
            {
                levels[0].Background[i].Draw(spriteBatch, cameraPositionXAxis, cameraPositionYAxis, levels[0].Background[i].DrawHorizontal);
            }           
        
            spriteBatch.End();

            // The camera moves before the world batch, so tiles and the player use this frame's
            // position.
            ScrollCamera(spriteBatch.GraphicsDevice.Viewport);

            // The negative translation moves world pixels into screen space.
            Matrix camX = Matrix.CreateTranslation(-cameraPositionXAxis, -cameraPositionYAxis, 0);
            // With Deferred sorting, sprites appear in call order. The layering is: behind,
            // ground, player, front, animated, enemies, doors, weather, then the fade on top.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, camX);
                       
            // Behind
            foreach (var item in this.levelTilesBehind)
            {
                if (levels[0].TileTexture.ContainsKey(item.Id))
                {
                    if (levels[0].TileTexture[item.Id].IsAnimated == false)
                    {
                        // Tile grid cell times the tile's own Width/Height gives the pixel
                        // position. The source rectangle picks the tile out of its sheet.
                        spriteBatch.Draw(levels[0].TileTexture[item.Id].Texture, new Vector2(item.Position.X * levels[0].TileTexture[item.Id].Width, item.Position.Y * levels[0].TileTexture[item.Id].Height),
                                            new Rectangle(levels[0].TileTexture[item.Id].PosX, levels[0].TileTexture[item.Id].PosY, levels[0].TileTexture[item.Id].Width, levels[0].TileTexture[item.Id].Height), Color.White, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0f);
                    }
                    else
                    {
                        item.AniPlayer.PlayAnimation(levels[0].TileTexture[item.Id]);
                        // Animated tiles use FrameWidth for X because their texture holds several
                        // frames side by side.
                        item.AniPlayer.Draw(gameTime, spriteBatch, new Vector2(item.Position.X * levels[0].TileTexture[item.Id].FrameWidth, item.Position.Y * levels[0].TileTexture[item.Id].Height), SpriteEffects.None, 0f, Color.White, 1);
                    }
                }
            }

            // Ground
            foreach (var item in this.levelTilesGround)
            {
                if (levels[0].TileTexture.ContainsKey(item.Id))
                {
                    if (levels[0].TileTexture[item.Id].IsAnimated == false)
                    {
                        spriteBatch.Draw(levels[0].TileTexture[item.Id].Texture, new Vector2(item.Position.X * levels[0].TileTexture[item.Id].Width, item.Position.Y * levels[0].TileTexture[item.Id].Height),
                                            new Rectangle(levels[0].TileTexture[item.Id].PosX, levels[0].TileTexture[item.Id].PosY, levels[0].TileTexture[item.Id].Width, levels[0].TileTexture[item.Id].Height), Color.White, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0f);
                    }
                    else
                    {                     
                        item.AniPlayer.PlayAnimation(levels[0].TileTexture[item.Id]);
                        item.AniPlayer.Draw(gameTime, spriteBatch, new Vector2(item.Position.X * levels[0].TileTexture[item.Id].FrameWidth, item.Position.Y * levels[0].TileTexture[item.Id].Height), SpriteEffects.None, 0f, Color.White, 1);
                    }
                }
            }

            // Player
            player.Draw(gameTime, spriteBatch);
          
            // Front
            foreach (var item in this.levelTilesInfront)
            {
                if (levels[0].TileTexture.ContainsKey(item.Id))
                {
                    if (levels[0].TileTexture[item.Id].IsAnimated == false)
                    {
                        spriteBatch.Draw(levels[0].TileTexture[item.Id].Texture, new Vector2(item.Position.X * levels[0].TileTexture[item.Id].Width, item.Position.Y * levels[0].TileTexture[item.Id].Height),
                                            new Rectangle(levels[0].TileTexture[item.Id].PosX, levels[0].TileTexture[item.Id].PosY, levels[0].TileTexture[item.Id].Width, levels[0].TileTexture[item.Id].Height), Color.White, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0f);
                    }
                    else
                    {
                        item.AniPlayer.PlayAnimation(levels[0].TileTexture[item.Id]);
                        item.AniPlayer.Draw(gameTime, spriteBatch, new Vector2(item.Position.X * levels[0].TileTexture[item.Id].FrameWidth, item.Position.Y * levels[0].TileTexture[item.Id].Height), SpriteEffects.None, 0f, Color.White, 1);
                    }
                }
            }

            // Animated
            foreach (var item in this.levelTilesAnimated)
            {
                if (levels[0].TileTexture.ContainsKey(item.Id))
                {
                    if (levels[0].TileTexture[item.Id].IsAnimated == false)
                    {
                        spriteBatch.Draw(levels[0].TileTexture[item.Id].Texture, new Vector2(item.Position.X * levels[0].TileTexture[item.Id].Width, item.Position.Y * levels[0].TileTexture[item.Id].Height),
                                            new Rectangle(levels[0].TileTexture[item.Id].PosX, levels[0].TileTexture[item.Id].PosY, levels[0].TileTexture[item.Id].Width, levels[0].TileTexture[item.Id].Height), Color.White, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0f);
                    }
                    else
                    {
                        item.AniPlayer.PlayAnimation(levels[0].TileTexture[item.Id]);
                        item.AniPlayer.Draw(gameTime, spriteBatch, new Vector2(item.Position.X * levels[0].TileTexture[item.Id].FrameWidth, item.Position.Y * levels[0].TileTexture[item.Id].Height), SpriteEffects.None, 0f, Color.White, 1);
                    }
                }
            }

            //Enemies
            foreach (Enemy_Crawler enemy in levels[0].Enemy_Crawler)
            {
                enemy.Draw(gameTime, spriteBatch);
            }

            foreach (Enemy_Circle enemy in levels[0].Enemy_Circle)
            {
                enemy.Draw(gameTime, spriteBatch);
            }

            // Doors / Objects
            foreach (var item in levels[0].Doors)
            {
                item.Draw(gameTime, spriteBatch);
            }

            foreach (var item in levels[0].Weather)
            {
                item.Draw(gameTime, spriteBatch, cameraPositionXAxis, cameraPositionYAxis);
            }

            // Fade effect until map is loaded
            if (doorFade.Faded == false)
            {
                // The fade is drawn at the camera origin, so it covers the screen in world space.
                doorFade.Draw(spriteBatch, (int)cameraPositionXAxis, (int)cameraPositionYAxis, BackBufferWidth, BackBufferHeight);
            }

            spriteBatch.End();
            
            DrawHUD();          
  
            base.Draw(gameTime);
        }

        private void DrawHUD()
        {
            // A separate batch with no matrix keeps the HUD fixed on the screen.
            spriteBatch.Begin();

            //TEXT
            spriteBatch.DrawString(fontHUD, "Health: " + player.Life, new Vector2(10, 10), Color.Black);
            
            spriteBatch.End();
        }

        private void ScrollCamera(Viewport viewport)
        {
             //Calculate the edges of the screen.
            float marginWidth = viewport.Width * 0.5f;
            float marginLeft = cameraPositionXAxis + marginWidth;
            float marginRight = cameraPositionXAxis + viewport.Width - marginWidth;
           

            float marginHeight = viewport.Height * 0.5f;
            float marginTop = cameraPositionYAxis + marginHeight;
            float marginBottom = cameraPositionYAxis + viewport.Height - viewport.Height * 0.5f;

            float cameraMovementXAxis = 0.0f;
            float cameraMovementYAxis = 0.0f;

            //If Player moves closer to edges => move camera 
            if (player.Position.X < marginLeft)
            {
                cameraMovementXAxis = player.Position.X - marginLeft;
            }
            else if (player.Position.X > marginRight)
            {
                cameraMovementXAxis = player.Position.X - marginRight;
            }

            if (player.Position.Y < marginTop)
            {
                cameraMovementYAxis = player.Position.Y - marginTop;
            }
            else if (player.Position.Y > marginBottom)
            {
                cameraMovementYAxis = player.Position.Y - marginBottom;
            }

            //LevelWidth                     
            float maxCameraPositionX = ((tileWidth * levelWidth) - viewport.Width);
            float maxCameraPositionY = ((tileHeight * levelHeight) - viewport.Height);

            //Calculate new position
            cameraPositionXAxis = MathHelper.Clamp(cameraPositionXAxis + cameraMovementXAxis,
                                                    0.0f, maxCameraPositionX);

            cameraPositionYAxis = MathHelper.Clamp(cameraPositionYAxis + cameraMovementYAxis,
                                                    0.0f, maxCameraPositionY);
        }

        public Rectangle GetBounds(int x, int y)
        {
            return new Rectangle(x * tileWidth, y * tileHeight, tileWidth, tileHeight);
        }

        public Rectangle GetBoundsPlayer(int x, int y)
        {
            return new Rectangle(x * tileWidth, y * tileHeight, player.playerWidth, player.playerHeight);
        }

        /// <summary>
        /// Returns the collision of a grid cell. Cells off the left or right edge are walls. Cells
        /// above or below the level are open, so the player can jump out of the top or fall out of
        /// the bottom.
        /// </summary>
        public Global.TileCollision GetCollision(int x, int y)
        {
            // Prevent escaping past the level ends.
            if (x < 0 || x >= this.levelWidth)
                return Global.TileCollision.Impassable;
            // Allow jumping past the level top and falling through the bottom.
            if (y < 0 || y >= this.levelHeight)
                return Global.TileCollision.Passable;

            // Linear search over every ground tile on each call. A cell has at most one ground
            // tile, so the first match is returned.
            foreach (var item in this.levelTilesGround)
            {
                if (item.Position.X == x && item.Position.Y == y)
                {
                    return item.Collision;
                }
            }

            // When tile is not loaded => empty
            return Global.TileCollision.Passable;
        }
    }
}
