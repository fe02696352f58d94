/*
 * Runs play inside one level at a time. It reads a stored save or a starting save asset, builds
 * the level from content, and then each frame reads input, moves the player, enemies and items,
 * tests their overlaps and draws everything through a scrolling camera. LoadLevel is the hub:
 * LoadContent calls it once, and entering a door or a worm's door calls it again. On each call it
 * refills the shared tile lists in place, rebinds enemies, items, doors, weather and backgrounds,
 * and recreates the player. Only element 0 of each loaded Level array is used. Global gravity,
 * death count and volume values are read and written throughout, and localPlayerStartPosX/Y hold
 * the tile where a dead player respawns.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace CaveBottom
{
    /// <summary>
    /// The screen that owns the current level, the player, the camera and the HUD. ScreenManager
    /// drives it by calling LoadContent once, then HandleInput, Update and Draw each frame, and
    /// finally UnloadContent.
    /// </summary>
    internal class GameplayScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Created on first use in LoadContent and unloaded in UnloadContent. Every asset of this
        /// screen goes through it, so loading the same name again returns the cached instance.
        /// LoadMusic's song comparison and the reuse of Level objects on re-entry both depend on
        /// this.
        /// </summary>
        private ContentManager content;
        /// <summary>
        /// Built once per screen and used by DeserializeSave to turn the save stream into a
        /// GameSaveSimple. Malformed XML makes Deserialize throw InvalidOperationException.
        /// </summary>
        private readonly XmlSerializer serializer = new XmlSerializer(typeof(GameSaveSimple));

        //
        // ISaveDevice interface to store the device for saving
        //
        private ISaveDevice saveDevice;

        //
        // The back buffer size
        //
        private const int BackBufferWidth = 1280;
        private const int BackBufferHeight = 720;

        /// <summary>
        /// Captured when the screen is constructed and overwritten at the end of every HandleInput
        /// call. Comparing against it lets the keyboard X key trigger a respawn only on the frame
        /// it goes down.
        /// </summary>
        KeyboardState previousKeyboardState = Keyboard.GetState();
        /// <summary>
        /// Starts at two minutes in LoadContent, drops by the elapsed game time only while the
        /// player is alive, and is clamped at zero. Inside this class it is only decremented and
        /// clamped.
        /// </summary>
        private TimeSpan TimeRemaining;
        /// <summary>
        /// Each list holds one tile layer, with positions in tile units: layer 3 goes to
        /// levelTilesAnimated, 2 to levelTilesInfront, 1 to levelTilesGround and 0 to
        /// levelTilesBehind. LoadTiles clears and refills these same list objects, so enemies,
        /// items and the player keep valid references across level changes.
        /// </summary>
        public List<Tile> levelTilesGround = new List<Tile>();
        public List<Tile> levelTilesBehind = new List<Tile>();
        public List<Tile> levelTilesInfront = new List<Tile>();
        public List<Tile> levelTilesAnimated = new List<Tile>();
        
        /// <summary>
        /// Assigned from a level asset in LoadLevel. Only its first element is ever read, for
        /// tiles, entities, music and backgrounds.
        /// </summary>
        private Level[] levels;
        private Player player;
        private Fade doorFade;
        private GameSave gameSave;
        private Particles particles;

        /// <summary>
        /// Pixel size of one grid cell. It converts tile coordinates to world pixels in GetBounds,
        /// in door placement and in the camera limits; for example, tile (3,5) starts at pixel
        /// (120,200).
        /// </summary>
        private const int tileWidth = 40;
        private const int tileHeight = 40;
        private const int backgroundTextureCount = 10;
        /// <summary>
        /// Respawn tile for the player, in tile units. It comes from the save, from a trial-mode
        /// redirect or from the last door entered, and HandleInput reads it when X revives a dead
        /// player.
        /// </summary>
        public int localPlayerStartPosX;
        public int localPlayerStartPosY;
        /// <summary>
        /// Top-left corner of the camera in world pixels. ScrollCamera updates it during Draw; the
        /// world pass uses its negation as a translation, and backgrounds, weather and the door
        /// fade also receive it.
        /// </summary>
        private float cameraPositionXAxis;
        private float cameraPositionYAxis;
        // The player's bottom at the end of the last UpdateItems. Only a player whose bottom was
        // not below a moving block's bottom stands on it, so bumping it from below does not.
        private float prevBottom;
        /// <summary>
        /// Grid size of the current level in tiles, taken from the first tilemap. It limits the
        /// camera and the range GetCollision accepts.
        /// </summary>
        private int levelWidth;
        private int levelHeight;
        /// <summary>
        /// Asset name of the level most recently requested through a door, or taken from the save.
        /// It is passed to LoadLevel only from LoadContent.
        /// </summary>
        public string localLevel = string.Empty;
        /// <summary>
        /// Asset name of the starting save passed to the constructor. The value "Save/NewGame"
        /// makes LoadGameSave skip the storage device entirely.
        /// </summary>
        public string startSave;

        private Texture2D fadeTexture;
        private Texture2D scull;
        private SoundEffect soundParticle;

        private SpriteFont fontHUD;
        private SpriteFont fontDeathCount;
        /// <summary>
        /// An alpha of 150 out of 255 makes the death skull partly transparent under the
        /// NonPremultiplied blend state used by the HUD pass.
        /// </summary>
        private Color skullColor = new Color(255, 255, 255, 150);

        #endregion

        #region Initialization

        /// <summary>
        /// The transition times are read by the GameScreen base class; Draw fades the back buffer
        /// while TransitionPosition is above zero.
        /// </summary>
        public GameplayScreen(string start)
        {
            this.startSave = start;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// The order of steps matters here. The save, or the start save asset, fills localLevel and
        /// the start tile first. LoadLevel then builds the level while player is still null, so its
        /// player reset is skipped. LoadPlayer comes last because it reads the level's lists and
        /// doors. ResetElapsedTime keeps the first Update from receiving the whole loading time as
        /// elapsed time.
        /// </summary>
        public override void LoadContent()
        {
            // A second call reuses the existing ContentManager and its cached assets instead of
            // creating a new one.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            TimeRemaining = TimeSpan.FromMinutes(2.0f);

            //
            // Loads the player save file unless the player wants a new game
            // If there is no save, the start values come from the start save content
            //

            if (!LoadGameSave())
            {
                // Reached both for a new game and when the storage device has no readable save.
                // The death count restarts at zero, and the level and start tile come from the
                // startSave content asset.
                Global.DeathCount = 0;
                gameSave = content.Load<GameSave>(startSave);
                localLevel = gameSave.Level;
                localPlayerStartPosX = gameSave.StartPosX;
                localPlayerStartPosY = gameSave.StartPosY;
            }

            // Faded set to true means the fade is neither updated nor drawn until a door or worm
            // door sets it false and calls ResetValues.
            doorFade = new Fade(content, "Sprites/Fade");
            doorFade.Faded = true;

            // To draw death count and other shit
            fontHUD = content.Load<SpriteFont>("Fonts/FontHUD");
            fontDeathCount = content.Load<SpriteFont>("Fonts/FontDeathCount");

            fadeTexture = content.Load<Texture2D>("Sprites/fade");
            scull = content.Load<Texture2D>("Sprites/scull");

            soundParticle = content.Load<SoundEffect>("Sound/Effects/particle1");

            // The level must exist before LoadPlayer, which takes levels[0] lists and doors and
            // uses the player-sized tile rectangle for placement.
            LoadLevel(localLevel, localPlayerStartPosX, localPlayerStartPosY, Global.DoorDirection.Right, true);
            LoadPlayer(localPlayerStartPosX, localPlayerStartPosY);

            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Callback handed to the shared save device's Load. It copies the stored level name, start
        /// tile and death count into this screen and into Global, ready for LoadContent to pass to
        /// LoadLevel.
        /// </summary>
        private void DeserializeSave(Stream stream)
        {
            GameSaveSimple gameSave = serializer.Deserialize(stream) as GameSaveSimple;

            localLevel = gameSave.Level;
            localPlayerStartPosX = gameSave.StartPosX;
            localPlayerStartPosY = gameSave.StartPosY;
            Global.DeathCount = gameSave.DeathCount;
        }

        /// <summary>
        /// Returns true only when the storage device reports that it loaded the save file through
        /// DeserializeSave. For a new game it returns false before prompting for a device, so no
        /// storage access happens.
        /// </summary>
        private bool LoadGameSave()
        {
            bool hasSave = false;

            if (startSave == "Save/NewGame")
                return hasSave;

            // get the game storage device.
            Global.sharedSaveDevice.PromptForDevice();
            // The device is kept in saveDevice; within this class it is only assigned here.
            saveDevice = Global.sharedSaveDevice;

            // if there is a save from earlier, let's load it
            if (Global.sharedSaveDevice.Load("TheDeepCaveSave", "CaveBottomSave1.sav", DeserializeSave))
            {
                hasSave = true;
            }

            return hasSave;
        }

        /// <summary>
        /// Loads a level asset and rebinds everything that depends on it, or, for "Levels/TheEnd",
        /// shows the ending screens instead. Door and worm-door entries call it with the target
        /// tile and door direction. Apart from the trial redirects, the method itself does not
        /// change localPlayerStartPosX/Y; the caller sets them first.
        /// </summary>
        private void LoadLevel(string levelName,int playerPosX, int playerPosY, Global.DoorDirection doorDirection, bool firstTime)
        {
            if (levelName != "Levels/TheEnd")
            {
                // In trial mode, some level names are replaced by other levels and fixed start
                // tiles. Both the arguments and localPlayerStartPosX/Y change, so the immediate
                // placement and any later respawn use the redirected tile. For example, a request
                // for TheDeepCave_42 loads TheDeepCave_45 and places the player at tile (30,9).
                if (Guide.IsTrialMode)
                {
                    
                    if (levelName == "Levels/TheDeepCave_42")
                    {
                        levelName = "Levels/TheDeepCave_45";
                        playerPosX = 30; 
                        playerPosY = 9;
                        localPlayerStartPosX = 30;
                        localPlayerStartPosY = 9;
                    }
                    else if (levelName == "Levels/TheDeepCave_47")
                    {
                        levelName = "Levels/TheDeepCave_60";
                        playerPosX = 30;
                        playerPosY = 9;
                        localPlayerStartPosX = 30;
                        localPlayerStartPosY = 9;
                    }
                    else if (levelName == "Levels/TheDeepCave_08")
                    {
                        levelName = "Levels/TheDeepCave_30";
                        playerPosX = 2;
                        playerPosY = 0;
                        localPlayerStartPosX = 2;
                        localPlayerStartPosY = 0;
                    }
                    else if (levelName == "Levels/TheDeepCave_31")
                    {
                        levelName = "Levels/TheDeepCave_38";
                        playerPosX = 3;
                        playerPosY = 0;
                        localPlayerStartPosX = 3;
                        localPlayerStartPosY = 0;
                    }
                    else if (levelName == "Levels/TheDeepCave_39")
                    {
                        levelName = "Levels/TheDeepCave_67";
                        playerPosX = 29;
                        playerPosY = 0;
                        localPlayerStartPosX = 29;
                        localPlayerStartPosY = 0;
                    }
                    else if (levelName == "Levels/TheDeepCave_68")
                    {
                        levelName = "Levels/TheDeepCave_72";
                        playerPosX = 2;
                        playerPosY = 0;
                        localPlayerStartPosX = 2;
                        localPlayerStartPosY = 0;
                    }
                    else if (levelName == "Levels/TheDeepCave_73")
                    {
                        levelName = "Levels/TheDeepCave_80";
                        playerPosX = 2;
                        playerPosY = 0;
                        localPlayerStartPosX = 2;
                        localPlayerStartPosY = 0;
                    }
                }

                levels = null;
                // ContentManager caches by asset name, so returning to a level loaded earlier
                // yields the same Level objects in whatever state they were left. For that reason
                // the loaders below reset positions, life, movement flags and door state on every
                // call.
                levels = content.Load<Level[]>(levelName);
                // Width and height in tiles come from the first tilemap, and every layer parsed in
                // LoadTiles is assumed to share this size.
                levelWidth = levels[0].Tilemap[0].Columns;
                levelHeight = levels[0].Tilemap[0].Rows;
                
                // Get reverser state first
                Global.reverse = levels[0].Reverse;

                // LoadTileTextures runs before LoadTiles so that the TileTexture objects
                // referenced by the tiles already carry textures. Enemies and items receive
                // levelTilesGround before LoadTiles refills it, which works because they hold the
                // same list object.
                LoadTileTextures();
                LoadEnemyValues();
                LoadParticles();
                LoadItemValues();
                LoadDoorValues();
                LoadWeatherValues();
                LoadTiles(levels[0]);
                LoadBackgroundTextures();
                LoadMusic();

                //----------------------------------------------------------
                // Reset player with correct reverser state

                if (player != null)
                {
                    // Only a level change reaches this; during the first load from LoadContent,
                    // player is still null. The new player is built with the new level's tile
                    // lists, doors and enemy lists.
                    player = null;
                    LoadPlayer(playerPosX, playerPosY);

                    // Start tile (3,5) gives a player-sized rectangle at (120,200). Its
                    // bottom-centre point is then moved 8 pixels to the left when the door faces
                    // Right and 8 pixels to the right otherwise, so the player does not land on
                    // the exit they came through.
                    Vector2 centerBottom = GetBoundsPlayer(playerPosX,playerPosY).GetBottomCenter();

                    // Position player right when entering doors
                        if (doorDirection == Global.DoorDirection.Right)
                            centerBottom.X -= 8;
                        else
                            centerBottom.X += 8;

                    player.Position = centerBottom;
                }
                                        
                //----------------------------------------------------------
            }
            else
            {
                // levels is not replaced on this path, so the previous level stays loaded and
                // keeps updating under the end screens. Only its music name is overwritten to
                // switch the song.
                levels[0].MusicString = "spectronosis";
                LoadMusic();

                if (Guide.IsTrialMode)
                {
                    ScreenManager.AddScreen(new BackgroundScreen("TitleScreen"), null);
                    ScreenManager.AddScreen(new EndScreen(Global.DeathCount.ToString(), "theend1", 150, 600), null);
                }
                else
                {
                    // In the full version, fewer than 500 deaths chooses the "tractorbeam" end
                    // screen; 500 or more shows "theend1", the same screen trial mode always
                    // shows.
                    if (Global.DeathCount < 500)
                    {
                        ScreenManager.AddScreen(new BackgroundScreen("TitleScreen"), null);
                        ScreenManager.AddScreen(new EndScreen(Global.DeathCount.ToString(), "tractorbeam", 150, 600), null);
                    }
                    else
                    {
                        ScreenManager.AddScreen(new BackgroundScreen("TitleScreen"), null);
                        ScreenManager.AddScreen(new EndScreen(Global.DeathCount.ToString(), "theend1", 150, 600), null);
                    }  
                }
                
            }
        }

        /// <summary>
        /// A new particle system with 300 particles is built for each level load, replacing the
        /// previous one. The falling spike explosions draw from it.
        /// </summary>
        private void LoadParticles()
        {
            particles = new Particles();
            particles.startValue = 0.9f;
            particles.CreateParticles(300, content, Global.ParticleChoice.Normal);
        }

        /// <summary>
        /// Loads each tile texture with a "Sprites/" prefix into the level's shared TileTexture
        /// objects. Static and animated tile drawing both read those objects.
        /// </summary>
        private void LoadTileTextures()
        {
            foreach (KeyValuePair<int, TileTexture> t in levels[0].TileTexture)
            {
                TileTexture tTexture = t.Value;
                tTexture.Texture = content.Load<Texture2D>("Sprites/" + tTexture.TextureString);
            }
        }

        /// <summary>
        /// Binds each item to the ground tile list and the level size, loads its animation texture,
        /// places it at the bottom centre of its grid cell and sets its local bounds to one
        /// animation frame. Reverser and beam stream texture names are used as full asset paths,
        /// while moving block names get a "Sprites/" prefix.
        /// </summary>
        private void LoadItemValues()
        {
            foreach (Item_Reverser item in levels[0].Item_Reverser)
            {
                item.levelTiles = levelTilesGround;
                item.levelWidth = levelWidth;
                item.levelHeight = levelHeight;
                item.IdleAnimation.Texture = content.Load<Texture2D>(item.IdleAnimation.TextureString);
                item.Position = GetBounds(item.PosX,item.PosY).GetBottomCenter();
                item.localBounds = new Rectangle(0, 0, item.IdleAnimation.FrameWidth, item.IdleAnimation.Height);
                item.sprite.tile = false;
            }

            
            foreach (Item_BeamStream item in levels[0].Item_BeamStream)
            {
                item.levelTiles = levelTilesGround;
                item.levelWidth = levelWidth;
                item.levelHeight = levelHeight;
                item.IdleAnimation.Texture = content.Load<Texture2D>(item.IdleAnimation.TextureString);
                item.Position = GetBounds(item.PosX, item.PosY).GetBottomCenter();
                item.localBounds = new Rectangle(0, 0, item.IdleAnimation.FrameWidth, item.IdleAnimation.Height);
                item.sprite.tile = false;
            }

            foreach (Item_MovingBlock item in levels[0].Item_MovingBlock)
            {
                item.levelTiles = levelTilesGround;
                item.levelWidth = levelWidth;
                item.levelHeight = levelHeight;
                item.RunAnimation.Texture = content.Load<Texture2D>("Sprites/" + item.RunAnimation.TextureString);
                item.Position = GetBounds(item.PosX, item.PosY).GetBottomCenter();
                item.localBounds = new Rectangle(0, 0, item.RunAnimation.FrameWidth, item.RunAnimation.Height);
            }
        }

        /// <summary>
        /// Called on every level load and again from HandleInput when a dead player respawns. Each
        /// enemy goes back to its placed tile, and most enemy types have IsAlive set to true and
        /// Life set to 100. Calling it twice therefore restores the level's enemies to their
        /// starting state.
        /// </summary>
        private void LoadEnemyValues()
        {
            foreach (Enemy_Crawler enemy in levels[0].Enemy_Crawler)
            {
                enemy.levelTiles = levelTilesGround;
                enemy.levelWidth = levelWidth;
                enemy.levelHeight = levelHeight;
                enemy.RunAnimation.Texture = content.Load<Texture2D>("Sprites/Enemies/" + enemy.RunAnimation.TextureString);
		
                
                enemy.Position = GetBounds(enemy.PosX, enemy.PosY).GetBottomCenter();
                enemy.localBounds = new Rectangle(0, 0, enemy.RunAnimation.FrameWidth, enemy.RunAnimation.Height);
                enemy.sprite.tile = false;
                enemy.IsAlive = true;
                enemy.Life = 100;
            }

            foreach (Enemy_Circle enemy in levels[0].Enemy_Circle)
            {
                enemy.levelTiles = levelTilesGround;
                enemy.levelWidth = levelWidth;
                enemy.levelHeight = levelHeight;
                enemy.RunAnimation.Texture = content.Load<Texture2D>("Sprites/Enemies/" + enemy.RunAnimation.TextureString);
                // Circle enemies are placed from StartPosX/StartPosY, while PosX, PosY and
                // rotation are reset to zero.
                enemy.Position = GetBounds(enemy.StartPosX, enemy.StartPosY).GetBottomCenter();
                enemy.PosX = 0;
                enemy.PosY = 0;
                enemy.rotation = 0.0f;
                enemy.localBounds = new Rectangle(0, 0, enemy.RunAnimation.FrameWidth, enemy.RunAnimation.Height);
                enemy.sprite.tile = false;
                enemy.IsAlive = true;
                enemy.Life = 100;
            }

            foreach (Enemy_Bouncer enemy in levels[0].Enemy_Bouncer)
            {
                enemy.levelTiles = levelTilesGround;
                enemy.levelWidth = levelWidth;
                enemy.levelHeight = levelHeight;
                enemy.RunAnimation.Texture = content.Load<Texture2D>("Sprites/Enemies/" + enemy.RunAnimation.TextureString);
                enemy.Position = GetBounds(enemy.PosX, enemy.PosY).GetBottomCenter();
                enemy.localBounds = new Rectangle(0, 0, enemy.RunAnimation.FrameWidth, enemy.RunAnimation.Height);
                enemy.sprite.tile = false;
                enemy.IsAlive = true;
                enemy.Life = 100;
            }

            foreach (Enemy_Jumper enemy in levels[0].Enemy_Jumper)
            {
                enemy.levelTiles = levelTilesGround;
                enemy.levelWidth = levelWidth;
                enemy.levelHeight = levelHeight;
                enemy.IdleAnimation.Texture = content.Load<Texture2D>("Sprites/Enemies/" + enemy.IdleAnimation.TextureString);
                enemy.JumpAnimation.Texture = content.Load<Texture2D>("Sprites/Enemies/" + enemy.JumpAnimation.TextureString);
                enemy.Position = GetBounds(enemy.PosX, enemy.PosY).GetBottomCenter();
                enemy.localBounds = new Rectangle(0, 0, enemy.IdleAnimation.FrameWidth, enemy.IdleAnimation.Height);
                enemy.sprite.tile = false;
                enemy.IsAlive = true;
                enemy.Life = 100;
            }

            foreach (Enemy_Maggot enemy in levels[0].Enemy_Maggot)
            {
                enemy.levelTiles = levelTilesGround;
                enemy.levelWidth = levelWidth;
                enemy.levelHeight = levelHeight;
                enemy.RunAnimation.Texture = content.Load<Texture2D>("Sprites/Enemies/" + enemy.RunAnimation.TextureString);
                enemy.Position = GetBounds(enemy.PosX, enemy.PosY).GetBottomCenter();
                enemy.localBounds = new Rectangle(0, 0, enemy.RunAnimation.FrameWidth, enemy.RunAnimation.Height);
                enemy.sprite.tile = false;

                // Get the Maggot it's startposition, so we can place it back at the same spot
                enemy.maxPosY = (int)enemy.Position.Y - enemy.RunAnimation.Height;
                enemy.minPosY = (int)enemy.Position.Y;
                enemy.move = false;
            }

            foreach (Enemy_Worm enemy in levels[0].Enemy_Worm)
            {
                enemy.levelTiles = levelTilesGround;
                enemy.levelWidth = levelWidth;
                enemy.levelHeight = levelHeight;
                enemy.Texture = content.Load<Texture2D>(enemy.TextureString);
                enemy.Position = GetBounds(enemy.PosX, enemy.PosY).GetBottomCenter();
                // Worm bounds are twice the texture size in both directions and start at the local
                // origin.
                enemy.localBounds = new Rectangle(0, 0, enemy.Texture.Width * 2, enemy.Texture.Height * 2);
                enemy.IsAlive = true;
                enemy.Life = 100;

                // The worm's exit is one tile wide and as tall as the 720-pixel back buffer. Both
                // branches below leave it open and not opening, so touching it leads straight to
                // the next level.
                enemy.DoorToNextLevel.doorWidth = 40;
                enemy.DoorToNextLevel.doorHeight = BackBufferHeight;

                if (enemy.DoorToNextLevel.NotVisible)
                {
                    enemy.DoorToNextLevel.NotVisibleTexture = content.Load<Texture2D>(enemy.DoorToNextLevel.NotVisibleTextureString);
                    enemy.DoorToNextLevel.Position = new Vector2(enemy.DoorToNextLevel.PosX * tileWidth, enemy.DoorToNextLevel.PosY * tileHeight);
                    enemy.DoorToNextLevel.localBounds = new Rectangle(0, 0, enemy.DoorToNextLevel.doorWidth, enemy.DoorToNextLevel.doorHeight);
                    enemy.DoorToNextLevel.sprite.tile = true;
                    enemy.DoorToNextLevel.Open = true;
                    enemy.DoorToNextLevel.IsOpening = false;
                }
                else
                {
                    enemy.DoorToNextLevel.OpenAnimation.Texture = content.Load<Texture2D>("Sprites/" + enemy.DoorToNextLevel.OpenAnimation.TextureString);
                    enemy.DoorToNextLevel.ClosedAnimation.Texture = content.Load<Texture2D>("Sprites/" + enemy.DoorToNextLevel.ClosedAnimation.TextureString);
                    enemy.DoorToNextLevel.Position = new Vector2(enemy.DoorToNextLevel.PosX * tileWidth, enemy.DoorToNextLevel.PosY * tileHeight);
                    enemy.DoorToNextLevel.localBounds = new Rectangle(0, 0, enemy.DoorToNextLevel.doorWidth, enemy.DoorToNextLevel.doorHeight);
                    enemy.DoorToNextLevel.sprite.tile = true;
                    enemy.DoorToNextLevel.Open = true;
                    enemy.DoorToNextLevel.IsOpening = false;
                }
                    
            }

            // Re-arms each spike: alive, not moving and with no explosion played. After a respawn,
            // spikes that broke can fall and explode again.
            foreach (Enemy_FallingSpikes enemy in levels[0].Enemy_FallingSpikes)
            {
                enemy.levelTiles = levelTilesGround;
                enemy.levelWidth = levelWidth;
                enemy.levelHeight = levelHeight;
                enemy.IdleAnimation.Texture = content.Load<Texture2D>("Sprites/Enemies/" + enemy.IdleAnimation.TextureString);
                enemy.Position = GetBounds(enemy.PosX, enemy.PosY).GetBottomCenter();
                enemy.localBounds = new Rectangle(0, 0, enemy.IdleAnimation.FrameWidth, enemy.IdleAnimation.Height);
                enemy.sprite.tile = false;
                enemy.IsAlive = true;
                enemy.move = false;
                enemy.particleStarted = false;
            }
        }

        /// <summary>
        /// A non-empty music name loads that song. If it differs from the active song, playback
        /// restarts with repeat on; if it is the same cached instance, playback resumes, so levels
        /// sharing a track keep it playing without a restart. An empty name just resumes whatever
        /// was playing. Every path applies the global music volume.
        /// </summary>
        private void LoadMusic()
        {
            if (levels[0].MusicString != "")
            {
                levels[0].Music = content.Load<Song>("Sound/Music/" + levels[0].MusicString);

                if (MediaPlayer.Queue.ActiveSong != levels[0].Music)
                {
                    // Global value
                    MediaPlayer.Volume = Global.volumeMusic;
                    // The song that is played in this area differs from what was playing before.
                    MediaPlayer.Play(levels[0].Music);
                    MediaPlayer.IsRepeating = true;
                }
                else
                {
                    // The song is the same and we don't need to restart the song!
                    // Global value
                    MediaPlayer.Volume = Global.volumeMusic;
                    MediaPlayer.Resume();
                    MediaPlayer.IsRepeating = true;
                }
            }
            else
            {
                // If the string is empty it means there is no song to begin with!!!
                // So just resume whatever is playing...
                // Global value
                MediaPlayer.Volume = Global.volumeMusic;
                MediaPlayer.Resume();
                MediaPlayer.IsRepeating = true;
            }
        }

        /// <summary>
        /// Door tiles are converted to pixels, so tile (5,3) sits at (200,120). Invisible doors
        /// start open, while visible doors start closed and UpdateDoors opens them when the player
        /// touches them.
        /// </summary>
        private void LoadDoorValues()
        {
            foreach (Door door in levels[0].Doors)
            {
                if (door.NotVisible)
                {
                    door.NotVisibleTexture = content.Load<Texture2D>(door.NotVisibleTextureString);
                    door.Position = new Vector2(door.PosX * tileWidth, door.PosY * tileHeight);
                    door.localBounds = new Rectangle(0, 0, door.doorWidth, door.doorHeight);
                    door.sprite.tile = true;
                    door.Open = true;
                    door.IsOpening = false;
                }
                else
                {
                    door.OpenAnimation.Texture = content.Load<Texture2D>("Sprites/Items/" + door.OpenAnimation.TextureString);
                    door.ClosedAnimation.Texture = content.Load<Texture2D>("Sprites/Items/" + door.ClosedAnimation.TextureString);
                    door.Position = new Vector2(door.PosX * tileWidth, door.PosY * tileHeight);
                    door.localBounds = new Rectangle(0, 0, door.doorWidth, door.doorHeight);
                    door.sprite.tile = true;
                    door.Open = false;
                    door.IsOpening = false;
                }
            }
        }

        /// <summary>
        /// Loads each weather animation from the "Weather/" folder and marks its animation player
        /// as a tile.
        /// </summary>
        private void LoadWeatherValues()
        {
            foreach (Weather weather in levels[0].Weather)
            {
                weather.WeatherAnimation.Texture = content.Load<Texture2D>("Weather/" + weather.WeatherAnimation.TextureString);
                weather.AniPlayer.tile = true;
            }
        }

        private void LoadBackgroundTextures()
        {
            foreach (Background bg in levels[0].Background)
            {
                // Loads the same background texture backgroundTextureCount (10) times into one
                // array. Repeat loads of one asset name return the same cached instance from the
                // ContentManager.
                Texture2D[] tex = new Texture2D[backgroundTextureCount];
                for (int i = 0; i < backgroundTextureCount; i++)
                {
                    tex[i] = content.Load<Texture2D>("Backgrounds/" + bg.TextureString);
                }

                bg.Textures = tex;
            }
        }

        /// <summary>
        /// Replaces the player with a new instance bound to the current level's ground and animated
        /// tiles, size, doors, crawler and circle enemies and beam streams. It must run after
        /// LoadLevel has filled levels. The position uses GetBoundsPlayer, which reads the size of
        /// the player just assigned.
        /// </summary>
        public void LoadPlayer(int startX, int startY)
        {
            player = new Player(content, levelTilesGround, levelTilesAnimated, levelHeight, levelWidth, levels[0].Doors, 99, levels[0].Enemy_Crawler,levels[0].Enemy_Circle,levels[0].Item_BeamStream, ControllingPlayer);

            player.Position = GetBoundsPlayer(startX,startY).GetBottomCenter();

            // Reverse gravity adds a vertical flip to the horizontal one, so the sprite is drawn
            // upside down.
            if (Global.reverse == Global.Reverse.True)
                player.flip = SpriteEffects.FlipVertically | SpriteEffects.FlipHorizontally;
            else
                player.flip = SpriteEffects.FlipHorizontally;
        }

        /// <summary>
        /// Parses four comma-separated tile layers, highest index first, into the four tile lists,
        /// in row-major order with positions in tile units. Each value becomes a Tile. Ids found in
        /// the level's TileTexture dictionary take its collision; other ids, such as an empty cell,
        /// are Passable. Every tile gets its own AnimationPlayer, so animated tiles keep separate
        /// frame timers.
        /// </summary>
        private void LoadTiles(Level level)
        {
            int y = 0;
            int x = 0;
            int tilePosX = 0;
            int tilePosY = 0;
            string data = string.Empty;
            int tilesRows = level.Tilemap[0].Rows;
            int tilesColumns = level.Tilemap[0].Columns;

            //NOTE - Creating tilemap stuff each load... BAD.
            levelTilesAnimated.Clear();
            levelTilesInfront.Clear();
            levelTilesGround.Clear();
            levelTilesBehind.Clear();

            //----- #3
            data = level.Tilemap[0].TilemapLayer[3].Data;
            // The trailing comma lets the last value be read with the same comma search as the
            // others.
            data += ",";

            while (y < tilesRows)
            {
                while (x < tilesColumns)
                {
                    AnimationPlayer p = new AnimationPlayer();
                    p.tile = true;
                    string tempTile;
                    // Takes the text up to the first comma as this cell's id and then drops that
                    // token and its comma. For example, "5,0,7," yields "5" and leaves "0,7,". If
                    // the layer holds fewer values than rows times columns, IndexOf returns -1 and
                    // Substring throws ArgumentOutOfRangeException. A non-numeric token makes
                    // Convert.ToInt32 throw FormatException, and extra values are ignored.
                    tempTile = data.Substring(0, data.IndexOf(','));
                    data = data.Substring(data.IndexOf(',') + 1, data.Length - (data.IndexOf(',') + 1));
                    Tile t = new Tile();

                    if (level.TileTexture.ContainsKey(Convert.ToInt32(tempTile)))
                    {
                        t.Id = Convert.ToInt32(tempTile);
                        t.Position = new Vector2(tilePosX, tilePosY);
                        t.Collision = level.TileTexture[Convert.ToInt32(tempTile)].Collision;
                        t.AniPlayer = p;
                        // Of the four layers, only this one stores the TileTexture on the tile's
                        // animation player.
                        t.AniPlayer.TileTexture = level.TileTexture[Convert.ToInt32(tempTile)];
                        levelTilesAnimated.Add(t);

                    }
                    else
                    {
                        t.Id = Convert.ToInt32(tempTile);
                        t.Position = new Vector2(tilePosX, tilePosY);
                        t.Collision = Global.TileCollision.Passable;
                        t.AniPlayer = p;
                        levelTilesAnimated.Add(t);
                    }

                    tilePosX++;
                    x++;

                }
                tilePosX = 0;
                tilePosY++;
                x = 0;
                y++;
            }

            //----- #2
            data = level.Tilemap[0].TilemapLayer[2].Data;
            data += ",";
            y = 0;
            x = 0;
            tilePosX = 0;
            tilePosY = 0;

            while (y < tilesRows)
            {
                while (x < tilesColumns)
                {
                    AnimationPlayer p = new AnimationPlayer();
                    p.tile = true;
                    string tempTile;
                    tempTile = data.Substring(0, data.IndexOf(','));
                    data = data.Substring(data.IndexOf(',') + 1, data.Length - (data.IndexOf(',') + 1));
                    Tile t = new Tile();

                    if (level.TileTexture.ContainsKey(Convert.ToInt32(tempTile)))
                    {
                        t.Id = Convert.ToInt32(tempTile);
                        t.Position = new Vector2(tilePosX, tilePosY);
                        t.Collision = level.TileTexture[Convert.ToInt32(tempTile)].Collision;
                        t.AniPlayer = p;
                        levelTilesInfront.Add(t);
                    }
                    else
                    {
                        t.Id = Convert.ToInt32(tempTile);
                        t.Position = new Vector2(tilePosX, tilePosY);
                        t.Collision = Global.TileCollision.Passable;
                        t.AniPlayer = p;
                        levelTilesInfront.Add(t);
                    }

                    tilePosX++;
                    x++;
                }


                tilePosX = 0;
                tilePosY++;
                x = 0;
                y++;
            }

            //----- #1
            data = level.Tilemap[0].TilemapLayer[1].Data;
            data += ",";
            y = 0;
            x = 0;
            tilePosX = 0;
            tilePosY = 0;

            while (y < tilesRows)
            {
                while (x < tilesColumns)
                {
                    AnimationPlayer p = new AnimationPlayer();
                    p.tile = true;
                    string tempTile;
                    tempTile = data.Substring(0, data.IndexOf(','));
                    data = data.Substring(data.IndexOf(',') + 1, data.Length - (data.IndexOf(',') + 1));
                    Tile t = new Tile();

                    if (level.TileTexture.ContainsKey(Convert.ToInt32(tempTile)))
                    {
                        t.Id = Convert.ToInt32(tempTile);
                        t.Position = new Vector2(tilePosX, tilePosY);
                        t.Collision = level.TileTexture[Convert.ToInt32(tempTile)].Collision;
                        t.AniPlayer = p;
                        levelTilesGround.Add(t);
                    }
                    else
                    {
                        t.Id = Convert.ToInt32(tempTile);
                        t.Position = new Vector2(tilePosX, tilePosY);
                        t.Collision = Global.TileCollision.Passable;
                        t.AniPlayer = p;
                        levelTilesGround.Add(t);
                    }

                    tilePosX++;
                    x++;

                }
                tilePosX = 0;
                tilePosY++;
                x = 0;
                y++;
            }

            //----- #0
            data = level.Tilemap[0].TilemapLayer[0].Data;
            data += ",";
            y = 0;
            x = 0;
            tilePosX = 0;
            tilePosY = 0;

            while (y < tilesRows)
            {
                while (x < tilesColumns)
                {
                    AnimationPlayer p = new AnimationPlayer();
                    p.tile = true;
                    string tempTile;
                    tempTile = data.Substring(0, data.IndexOf(','));
                    data = data.Substring(data.IndexOf(',') + 1, data.Length - (data.IndexOf(',') + 1));
                    Tile t = new Tile();

                    if (level.TileTexture.ContainsKey(Convert.ToInt32(tempTile)))
                    {
                        t.Id = Convert.ToInt32(tempTile);
                        t.Position = new Vector2(tilePosX, tilePosY);
                        t.Collision = level.TileTexture[Convert.ToInt32(tempTile)].Collision;
                        t.AniPlayer = p;
                        levelTilesBehind.Add(t);
                    }
                    else
                    {
                        t.Id = Convert.ToInt32(tempTile);
                        t.Position = new Vector2(tilePosX, tilePosY);
                        t.Collision = Global.TileCollision.Passable;
                        t.AniPlayer = p;
                        levelTilesBehind.Add(t);
                    }
                    tilePosX++;
                    x++;

                }
                tilePosX = 0;
                tilePosY++;
                x = 0;
                y++;
            }   
        }

        public override void UnloadContent()
        {
            // Releases every asset loaded through this screen's ContentManager, including cached
            // levels, textures and songs.
            content.Unload();
        }

        #endregion

        #region Update and Drawing

        /// <summary>
        /// Does nothing while another screen takes focus. A dead player only falls under physics,
        /// while enemies, items and the timer stand still. Particles, doors and the door fade
        /// update in both cases.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {

                // Don't any updating if player isn't alive, only apply physics to get the player to fall to the ground
                if (player.IsAlive == false)
                {
                    // Physics alone lets the body drop to the ground while the death HUD is shown,
                    // until X triggers a respawn.
                    player.ApplyPhysics(gameTime);
                }
                else
                {

                // Time it takes to complete level
                TimeRemaining -= gameTime.ElapsedGameTime;

                player.Update(gameTime);

                //Apply special gravity if player goes above
                    // This is for reverse gravity stuff
                if (player.BoundingRectangle.Top < -20)
                {
                    // A player whose top edge passes above -20 is pushed 20 pixels down and
                    // gravity returns to normal. For example, a top at -25 becomes -5, and the
                    // player then falls back into the level.
                    Vector2 temp = player.Position;
                    temp.Y += 20;
                    player.Position = temp;
                    Global.reverse = Global.Reverse.False;
                }

                // Enemies update before items. A worm door can switch levels inside UpdateEnemies,
                // in which case UpdateItems already works on the new level.
                UpdateEnemies(gameTime);
                UpdateItems(gameTime);
                }

                // The timer is clamped at zero so it never goes negative.
                if (TimeRemaining < TimeSpan.Zero)
                    TimeRemaining = TimeSpan.Zero;

                // Particle logic
                particles.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

                // Doors update even while the player is dead, but entering a door also requires a
                // living player.
                UpdateDoors(gameTime);

                if(!doorFade.Faded)
                    doorFade.Update(gameTime);  
            }
        }

        /// <summary>
        /// Reads the controlling player's pad and keyboard. It sets movement and jump only for a
        /// living player, opens the pause menu, sets the facing rotation and handles respawn on X.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;

            // ControllingPlayer.Value throws InvalidOperationException when the screen has no
            // controlling player.
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            
            if (player.IsAlive)
            {
                // A thumbstick value below 0.5 either way counts as no movement; for example, 0.4
                // becomes 0 while 0.7 stays 0.7. D-pad and arrow or A/D keys override this with a
                // full -1 or 1.
                player.movement = gamePadState.ThumbSticks.Left.X;
                if (Math.Abs(player.movement) < 0.5f)
                    player.movement = 0.0f;
                if (gamePadState.IsButtonDown(Buttons.DPadLeft) || keyboardState.IsKeyDown(Keys.Left)||
                      keyboardState.IsKeyDown(Keys.A))
                    player.movement = -1.0f;
                else if (gamePadState.IsButtonDown(Buttons.DPadRight) || keyboardState.IsKeyDown(Keys.Right) ||
                             keyboardState.IsKeyDown(Keys.D))
                    player.movement = 1.0f;

                // Jump is held state, not an edge: it stays true on every frame that A or Z is
                // down.
                player.isJumping = gamePadState.IsButtonDown(Buttons.A) || keyboardState.IsKeyDown(Keys.Z);
            }

            // Pauses only when a pad that was connected has dropped out; a pad that was never
            // connected does not trigger the pause.
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[playerIndex];

            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                // While the pause menu is added, no rotation or respawn input is handled this
                // frame.
                ScreenManager.AddScreen(new PauseMenuScreen(150,400), ControllingPlayer);
            }
            else
            {
                // Otherwise move the player position.
                if (gamePadState.IsButtonDown(Buttons.DPadUp) || keyboardState.IsKeyDown(Keys.Up))
                    player.Rotation = -1.57f;
                // Rotations are in radians, and later checks overwrite earlier ones: Up gives
                // about -π/2, Down about -3π/2, Right 0 and Left about -π. Holding Up and Right
                // therefore ends at 0.
                if (gamePadState.IsButtonDown(Buttons.DPadDown) || keyboardState.IsKeyDown(Keys.Down))
                    player.Rotation = -4.71f;
                if (gamePadState.IsButtonDown(Buttons.DPadRight) || keyboardState.IsKeyDown(Keys.Right))
                    player.Rotation = 0;
                if (gamePadState.IsButtonDown(Buttons.DPadLeft) || keyboardState.IsKeyDown(Keys.Left))
                    player.Rotation = -3.14f;

                // Respawn triggers on a new press of X on the keyboard, so X held while dying
                // does not respawn at once; the gamepad's X respawns while it is held.
                if ((keyboardState.IsKeyDown(Keys.X) && previousKeyboardState.IsKeyUp(Keys.X)) ||
                    gamePadState.IsButtonDown(Buttons.X))
                {
                    // A respawn restores gravity from the level, rebuilds the player at the
                    // respawn tile and resets enemies. Items, doors and tiles keep their current
                    // state.
                    if(!player.IsAlive)
                    {
                        // Reload player!
                        Global.reverse = levels[0].Reverse;
                        LoadPlayer(localPlayerStartPosX, localPlayerStartPosY);
                        // Koska jostain syystä collisio käänsi playerin ylösalaisin.
                        if (Global.reverse == Global.Reverse.True)
                            player.flip = SpriteEffects.FlipVertically | SpriteEffects.FlipHorizontally;
                        else
                            player.flip = SpriteEffects.FlipHorizontally;
                        // Respawn enemies
                        LoadEnemyValues();
                    } 
                }

            }

            // Stored after all checks so the next call can detect a new X press.
            previousKeyboardState = keyboardState;
        }

        /// <summary>
        /// Applies item effects to the player after the player and enemies have moved. Reversers
        /// set gravity on overlap, and moving blocks act as platforms. At the end, prevBottom is
        /// stored for the next frame.
        /// </summary>
        private void UpdateItems(GameTime gameTime)
        {
            Rectangle playerBounds = player.BoundingRectangle;

            foreach (Item_Reverser item in levels[0].Item_Reverser)
            {
                item.Update(gameTime);

                Rectangle itemPos = item.BoundingRectangle;

                // When several reversers overlap the player, the last one in the list decides
                // Global.reverse.
                if (itemPos.Intersects(player.BoundingRectangle))
                    Global.reverse = item.NormalPhysics;
            }

            foreach (Item_Reverser item in levels[0].Item_Reverser)
            {
                item.Update(gameTime);
            }

            // Moving blocks only resolve along the vertical axis. If the horizontal overlap is the
            // shallower one, the player is not pushed at all.
            foreach (Item_MovingBlock item in levels[0].Item_MovingBlock)
            {
                item.Update(gameTime);

                Rectangle itemPos = item.BoundingRectangle;

                if (itemPos.Intersects(player.BoundingRectangle))
                {
                    // Calculate the depth of intersection between the item and the player.
                    Vector2 depth = playerBounds.GetIntersectionDepth(item.BoundingRectangle);
                    // GetIntersectionDepth returning zero means no usable overlap, so the block is
                    // skipped.
                    if (depth != Vector2.Zero)
                    {
                        // Absolute depths decide the axis. For example, depth (-12, 3) gives 12
                        // against 3, so the vertical branch runs.
                        float absDepthX = Math.Abs(depth.X);
                        float absDepthY = Math.Abs(depth.Y);

                        // Resolve the collision along the shallow axis.
                        if (absDepthY < absDepthX)
                        {
                            // If we crossed the ground into air.
                            if (prevBottom <= item.BoundingRectangle.Bottom)
                                player.isOnGround = true;

                            // A player on the block is carried sideways by the block's X velocity
                            // for this frame and pushed out vertically by depth.Y, so they ride
                            // along with it.
                            if (player.isOnGround)
                            {
                                // Grab the Items velocity
                                // Enable the X
                                player.Position = new Vector2(player.Position.X + item.velocity.X, player.Position.Y + depth.Y);

                                if(!player.isHurt)
                                    player.sprite.PlayAnimation(player.idleAnimation);
         
                                // playerBounds is refreshed after each push so the depth against
                                // the next block uses the moved position.
                                playerBounds = player.BoundingRectangle;
                            }
                            else
                            {
                                // Off the ground, a positive vertical depth zeroes jumpTime before
                                // the player is pushed out of the block.
                                if (depth.Y > 0f)
                                    player.jumpTime = 0.0f;

                                player.Position = new Vector2(player.Position.X, player.Position.Y + depth.Y);

                                playerBounds = player.BoundingRectangle;
                            }
                        }
                    }
                }
            }

            // Stored after all pushes, so the next frame's landing test compares the player's
            // final bottom from this frame.
            prevBottom = player.BoundingRectangle.Bottom;
        }

        /// <summary>
        /// Updates each enemy type in turn and kills the player on any overlap. Maggots and falling
        /// spikes also start moving once the player is under or over them, and worm doors may load
        /// the next level.
        /// </summary>
        private void UpdateEnemies(GameTime gameTime)
        {
            foreach (Enemy_Crawler enemy in levels[0].Enemy_Crawler)
            {            
                enemy.Update(gameTime);

                Rectangle enemyPos = enemy.BoundingRectangle;

                if (enemyPos.Intersects(player.BoundingRectangle))
                {
                    // A crawler kills on rectangle overlap alone, with no per-pixel test.
                    OnPlayerKilled();
                }
                    
            }

            foreach (Enemy_Circle enemy in levels[0].Enemy_Circle)
            {
                enemy.Update(gameTime);

                Rectangle enemyPos = enemy.BoundingRectangle;

                if (enemyPos.Intersects(player.BoundingRectangle))
                {
                    OnPlayerKilled();
                }

            }

            foreach (Enemy_Bouncer enemy in levels[0].Enemy_Bouncer)
            {
                enemy.Update(gameTime);

                Rectangle enemyPos = enemy.BoundingRectangle;

                if (enemyPos.Intersects(player.BoundingRectangle))
                {
                    OnPlayerKilled();
                }

            }

            foreach (Enemy_Jumper enemy in levels[0].Enemy_Jumper)
            {
                enemy.Update(gameTime);

                Rectangle enemyPos = enemy.BoundingRectangle;

                if (enemyPos.Intersects(player.BoundingRectangle))
                {
                    OnPlayerKilled();
                }

            }

            foreach (Enemy_Maggot enemy in levels[0].Enemy_Maggot)
            {
                enemy.Update(gameTime);

                Rectangle enemyPos = enemy.BoundingRectangle;

                if (enemyPos.Intersects(player.BoundingRectangle))
                {
                    OnPlayerKilled();
                }

                // Weird calculation, helps calculating playersposition
                // enemy.direction is updated within enemyupdate, so it will update down here ;)
                Rectangle temp = enemy.BoundingRectangle;
                // Both rectangles sit at Y 0, so only their horizontal spans matter: the maggot's
                // span starts at its centre X and is one frame wide, and the player's starts at
                // the player's centre and is 20 pixels wide. An enemy centre at 300 with width 40
                // covers 300 to 340, so a player centre of 320 starts it moving and a player
                // centre of 345 does not.
                Rectangle tempEnemy = new Rectangle(temp.Center.X,0, enemy.RunAnimation.FrameWidth,enemy.RunAnimation.Height);
                Rectangle tempPlayer = new Rectangle(player.BoundingRectangle.Center.X, 0,20, 40);

                if (tempEnemy.Intersects(tempPlayer))
                {
                    enemy.move = true;
                }
            }

            foreach (Enemy_Worm enemy in levels[0].Enemy_Worm)
            {
                enemy.Update(gameTime);

                Rectangle enemyPos = enemy.BoundingRectangle;

                if (enemyPos.Intersects(player.BoundingRectangle))
                {
                    OnPlayerKilled();
                }

                // Check if we hit the door to next level or something interesting inside worm
                enemy.DoorToNextLevel.Update(gameTime);

                // The worm's door updates every frame, and the level changes when its enter
                // rectangle meets a living player.
                Rectangle doorEnter = enemy.DoorToNextLevel.EnterRectangle;
                
                if (doorEnter.Intersects(player.BoundingRectangle) && player.IsAlive)
                {
                    // Close doorFade
                    doorFade.Faded = false;
                    doorFade.ResetValues();
                    
                    // Recording the target level and tile first makes a later death respawn at the
                    // entry point of the new level.
                    localLevel = enemy.DoorToNextLevel.Level;    
                    localPlayerStartPosX = enemy.DoorToNextLevel.PlayerPosX;
                    localPlayerStartPosY = enemy.DoorToNextLevel.PlayerPosY;

                    // Four target levels open a dialogue screen on top of this one before the
                    // level loads.
                    if (enemy.DoorToNextLevel.Level == "Levels/TheDeepCave_41" || enemy.DoorToNextLevel.Level == "Levels/TheDeepCave_08" || enemy.DoorToNextLevel.Level == "Levels/TheDeepCave_21" || enemy.DoorToNextLevel.Level == "Levels/TheDeepCave_61")
                    {
                        string levelText = LoadTextScreen(enemy.DoorToNextLevel.Level);
                        ScreenManager.AddScreen(new TextScreen(levelText, 150, 600), ControllingPlayer);
                    }

                    // The foreach keeps walking the old level's worm list after this call, while
                    // the falling-spike loop below reads levels[0] again and so sees the new
                    // level.
                    LoadLevel(enemy.DoorToNextLevel.Level, enemy.DoorToNextLevel.PlayerPosX, enemy.DoorToNextLevel.PlayerPosY, enemy.DoorToNextLevel.Direction,false);
                }
            }

            foreach (Enemy_FallingSpikes enemy in levels[0].Enemy_FallingSpikes)
            {
                // Only live spikes move and collide; a spike that has struck once only triggers
                // its explosion.
                if (enemy.IsAlive)
                {
                    enemy.Update(gameTime);

                    Rectangle enemyPos = enemy.BoundingRectangle;

                    // The per-pixel test uses the player's idle texture and both positions, so a
                    // rectangle overlap alone does not kill.
                    if (enemyPos.Intersects(player.BoundingRectangle) && Global.CheckPerPixel(player.idleAnimation.Texture, enemy.IdleAnimation.Texture,player.Position,enemy.Position))
                    {
                        soundParticle.Play(Global.volumeEffects, 0.0f, 0.0f);
                        enemy.IsAlive = false;
                        particles.StartExplosion(enemy.Position);
                        OnPlayerKilled();
                    }

                    // Weird calculation, helps calculating playersposition
                    // enemy.direction is updated within enemyupdate, so it will update down here ;)
                    Rectangle tempEnemy = new Rectangle(enemy.BoundingRectangle.Center.X, 0, enemy.IdleAnimation.FrameWidth, enemy.IdleAnimation.Height);
                    // Uses the same column test as the maggots: a 20-pixel span from the player's
                    // centre against one frame width from the spike's centre.
                    Rectangle tempPlayer = new Rectangle(player.BoundingRectangle.Center.X, 0, 20, 40);

                    if (tempEnemy.Intersects(tempPlayer))
                    {
                        enemy.move = true;
                    }
                }
                else
                {
                    // Plays the sound and explosion at most once per spike, tracked by
                    // particleStarted until LoadEnemyValues resets it.
                    if (!enemy.particleStarted)
                    {
                        soundParticle.Play(Global.volumeEffects, 0.0f, 0.0f);
                        particles.StartExplosion(enemy.Position);
                        enemy.particleStarted = true;
                    }
                }
            }
        }

        /// <summary>
        /// Updates every door of the current level, opens closed doors on contact and loads the
        /// door's target level when a living player reaches its enter rectangle.
        /// </summary>
        private void UpdateDoors(GameTime gameTime)
        {
            foreach (Door door in levels[0].Doors)
            {
                door.Update(gameTime);

                // A closed door opens when the player walks into it.
                if (!door.Open && door.BoundingRectangle.Intersects(player.BoundingRectangle))
                    door.IsOpening = true;

                // The entry test is separate from the opening test, so whether a closed door can
                // be entered depends only on where its EnterRectangle lies.
                if (door.EnterRectangle.Intersects(player.BoundingRectangle) && player.IsAlive)
                {
                    // Close doorFade
                    doorFade.Faded = false;
                    // ResetValues restarts the fade, and it is drawn and updated until it reports
                    // Faded again.
                    doorFade.ResetValues();
                    
                    // Store values and pass them to LoadLevel
                    localLevel = door.Level;    
                    localPlayerStartPosX = door.PlayerPosX;
                    localPlayerStartPosY = door.PlayerPosY;

                    // This list includes TheDeepCave_04, which the worm door list does not, so
                    // that level's dialogue appears only when it is entered through an ordinary
                    // door.
                    if (door.Level == "Levels/TheDeepCave_41" || door.Level == "Levels/TheDeepCave_08" || door.Level == "Levels/TheDeepCave_21" || door.Level == "Levels/TheDeepCave_61" || door.Level == "Levels/TheDeepCave_04")
                    {
                        string levelText = LoadTextScreen(door.Level);
                        ScreenManager.AddScreen(new TextScreen(levelText, 150, 600), ControllingPlayer);
                    }

                    
                    // As with worms, the foreach keeps walking the old level's door list after the
                    // level is replaced.
                    LoadLevel(door.Level, door.PlayerPosX, door.PlayerPosY, door.Direction, false);
                }
            }
        }

        /// <summary>
        /// Returns the dialogue text for the five levels that have one, and an empty string for any
        /// other name. Lines are broken with "\n" for the TextScreen.
        /// </summary>
        private string LoadTextScreen(string level)
        {
            string text = string.Empty;

            if (level == "Levels/TheDeepCave_04")
            {
                text = "PI: Hi! My name is Pi and I jumped down into\n";
                text += "this cave. I saw a bright light and it\n";
                text += "literally dragged me down. Can YOU help me,\n";
                text += "and take me down to the light? I am feeling\n";
                text += "that there is some sort of power down\n";
                text += "there.\n\n";
                text += "YOU: So how do I help you?\n\n";
                text += "PI: Press A to make me jump. And by\n";
                text += "pressing the thumbstick you are moving\n";
                text += "me. Watch out for the bad guys.\n\n\n";
                text += "YOU: Ok!!!\n\n\n";
                text += "PI: Let us go!";
            }
            else if (level == "Levels/TheDeepCave_41")
            {
                text = "PI: What the heck was that? That thing was\n";
                text += "huge and it really stinks in here. Where\n";
                text += "am I?\n\n";
                text += "YOU: You are probably inside that nasty\n";
                text += "thing. Keep on going!!!\n\n";
                text += "PI: Hey, take it easy. I think I wounded\n";
                text += "my knee. It really hurts.\n\n";
                text += "YOU: You must ignore the pain. You can\n";
                text += "not stop now.\n\n";
                text += "PI: Ok, ok. Just let me take a rest for\n";
                text += "one second.\n\n";
                text += "I am ready. Let us go.";
            }
            else if (level == "Levels/TheDeepCave_08")
            {
                text = "PI: At last. I had to make a big barf splash\n";
                text += "in there.\n\n";
                text += "YOU: Get together Pi. You need all your\n";
                text += "energy to go deeper.\n\n";
                text += "PI: I know, I know. It is just that I was\n";
                text += "really afraid in there.\n\n";
                text += "YOU: It is nothing to be afraid of. I will\n";
                text += "guide you. Come on!\n\n";
                text += "PI: Ok, let us go.";
            }
            else if (level == "Levels/TheDeepCave_21")
            {
                text = "PI: It is darker now. And what is that green\n";
                text += "light over there?\n\n";
                text += "YOU: I do not know.\n\n";
                text += "PI: This is really scary stuff.\n\n";
                text += "YOU: Try to jump in that light Pi.\n\n";
                text += "PI: Ok, let us go.";
            }
            else if (level == "Levels/TheDeepCave_61")
            {
                text = "PI: We must be at the bottom of the cave\n";
                text += "soon.\n\n";
                text += "YOU: Why do you think so Pi?.\n\n";
                text += "PI: My pants are burning. It is really warm\n";
                text += "down here.\n\n";
                text += "YOU: Yeah. I can smell some sausages\n";
                text += "burning.\n\n";
                text += "PI: You are funny. You keep me in a good\n";
                text += "mood.\n\n";
                text += "YOU: You will need it.\n\n";
                text += "PI: It will be tough.\nLet us go!";
            }

            return text;
        }

        /// <summary>
        /// Stops every maggot and sets its direction to -1 before telling the player it was killed,
        /// so a respawn finds the maggots idle.
        /// </summary>
        private void OnPlayerKilled()
        {
         
            // Reset maggot too...
            foreach (Enemy_Maggot enemy in levels[0].Enemy_Maggot)
            {
                enemy.move = false;
                enemy.direction = -1;
            }

            player.OnKilled(string.Empty);
        }

        /// <summary>
        /// Draws in three sprite batches with point sampling. Backgrounds are drawn in screen
        /// space, then the world is drawn through the camera translation, then the HUD is drawn in
        /// screen space. Transition fading comes last.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0.0f, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            
            // Background
            // Point filtering keeps the pixel art sharp.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, null, null);

            // ScrollCamera runs after this pass, so backgrounds use the camera values from the
            // previous frame.
            for (int i = 0; i <= levels[0].Background.Count - 1; i++)
            {
                levels[0].Background[i].Draw(spriteBatch, cameraPositionXAxis, cameraPositionYAxis, levels[0].Background[i].DrawHorizontal);
            }

            spriteBatch.End();

            ScrollCamera(spriteBatch.GraphicsDevice.Viewport);
            // The negated camera position shifts world coordinates, so a world X equal to
            // cameraPositionXAxis lands at the left edge of the screen.
            Matrix transform = Matrix.CreateTranslation(-cameraPositionXAxis, -cameraPositionYAxis, 0.0f);

            // May nice pixel textures, slowing down lags because of antialise factor
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, null, null, null, transform);

            
            foreach (Item_Reverser item in levels[0].Item_Reverser)
            {
                item.Draw(gameTime, spriteBatch);
            }

            foreach (Item_BeamStream item in levels[0].Item_BeamStream)
            {
                item.Draw(gameTime, spriteBatch);
            }

            foreach (Weather weather in levels[0].Weather)
            {
                weather.Draw(gameTime, spriteBatch, cameraPositionXAxis, cameraPositionYAxis);
            }


            // In the world pass, later draws cover earlier ones: maggots, then behind tiles, the
            // player, ground tiles, most enemies, front tiles, layer-3 tiles, spikes, particles,
            // blocks, circles, worms and doors, with the fade on top.
            foreach (Enemy_Maggot enemy in levels[0].Enemy_Maggot)
            {
                enemy.Draw(gameTime, spriteBatch);
            }

            
            foreach (Tile tile in levelTilesBehind)
            {
                if (levels[0].TileTexture.ContainsKey(tile.Id))
                {

                    if (!levels[0].TileTexture[tile.Id].IsAnimated)
                    {
                        // A static tile is drawn at its tile coordinates multiplied by its
                        // texture's cell size, so tile (3,2) with 40 by 40 cells lands at
                        // (120,80). The source rectangle is read at PosX, PosY in the sheet.
                        spriteBatch.Draw(levels[0].TileTexture[tile.Id].Texture, new Vector2(tile.Position.X * levels[0].TileTexture[tile.Id].Width, tile.Position.Y * levels[0].TileTexture[tile.Id].Height), new Rectangle(levels[0].TileTexture[tile.Id].PosX, levels[0].TileTexture[tile.Id].PosY, levels[0].TileTexture[tile.Id].Width, levels[0].TileTexture[tile.Id].Height), Color.White, 0.0f, new Vector2(0, 0), Vector2.One, SpriteEffects.None, 0.0f);
                    }
                    else
                    {
                        // Animated tiles restart the same TileTexture each frame through
                        // PlayAnimation and are spaced by FrameWidth instead of Width.
                        tile.AniPlayer.PlayAnimation(levels[0].TileTexture[tile.Id]);
                        tile.AniPlayer.Draw(gameTime, spriteBatch, new Vector2(tile.Position.X * levels[0].TileTexture[tile.Id].FrameWidth, tile.Position.Y * levels[0].TileTexture[tile.Id].Height), SpriteEffects.None, 0.0f, Color.White, 1);
                    }
                }
            }

            // The player sits between the behind layer and the ground layer, so ground tiles can
            // cover parts of the player.
            player.Draw(gameTime, spriteBatch);

            foreach (Tile tile in levelTilesGround)
            {
                if (levels[0].TileTexture.ContainsKey(tile.Id))
                {

                    if (!levels[0].TileTexture[tile.Id].IsAnimated)
                    {
                        spriteBatch.Draw(levels[0].TileTexture[tile.Id].Texture, new Vector2(tile.Position.X * levels[0].TileTexture[tile.Id].Width, tile.Position.Y * levels[0].TileTexture[tile.Id].Height), new Rectangle(levels[0].TileTexture[tile.Id].PosX, levels[0].TileTexture[tile.Id].PosY, levels[0].TileTexture[tile.Id].Width, levels[0].TileTexture[tile.Id].Height), Color.White, 0.0f, new Vector2(0, 0), Vector2.One, SpriteEffects.None, 0.0f);
                    }
                    else
                    {
                        tile.AniPlayer.PlayAnimation(levels[0].TileTexture[tile.Id]);
                        tile.AniPlayer.Draw(gameTime, spriteBatch, new Vector2(tile.Position.X * levels[0].TileTexture[tile.Id].FrameWidth, tile.Position.Y * levels[0].TileTexture[tile.Id].Height), SpriteEffects.None, 0.0f, Color.White, 1);
                    }
                }
            }

            foreach (Enemy_Crawler enemy in levels[0].Enemy_Crawler)
            {
                enemy.Draw(gameTime, spriteBatch);
            }

            foreach (Enemy_Bouncer enemy in levels[0].Enemy_Bouncer)
            {
                enemy.Draw(gameTime, spriteBatch);
            }

            foreach (Enemy_Jumper enemy in levels[0].Enemy_Jumper)
            {
                enemy.Draw(gameTime, spriteBatch);
            }

            foreach (Tile tile in levelTilesInfront)
            {
                if (levels[0].TileTexture.ContainsKey(tile.Id))
                {

                    if (!levels[0].TileTexture[tile.Id].IsAnimated)
                    {
                        spriteBatch.Draw(levels[0].TileTexture[tile.Id].Texture, new Vector2(tile.Position.X * levels[0].TileTexture[tile.Id].Width, tile.Position.Y * levels[0].TileTexture[tile.Id].Height), new Rectangle(levels[0].TileTexture[tile.Id].PosX, levels[0].TileTexture[tile.Id].PosY, levels[0].TileTexture[tile.Id].Width, levels[0].TileTexture[tile.Id].Height), Color.White, 0.0f, new Vector2(0, 0), Vector2.One, SpriteEffects.None, 0.0f);
                    }
                    else
                    {
                        tile.AniPlayer.PlayAnimation(levels[0].TileTexture[tile.Id]);
                        tile.AniPlayer.Draw(gameTime, spriteBatch, new Vector2(tile.Position.X * levels[0].TileTexture[tile.Id].FrameWidth, tile.Position.Y * levels[0].TileTexture[tile.Id].Height), SpriteEffects.None, 0.0f, Color.White, 1);
                    }
                }
            }

            
            // The layer-3 tiles are drawn after the front layer, putting them above everything
            // drawn so far.
            foreach (Tile tile in levelTilesAnimated)
            {
                if (levels[0].TileTexture.ContainsKey(tile.Id))
                {

                    if (!levels[0].TileTexture[tile.Id].IsAnimated)
                    {
                        spriteBatch.Draw(levels[0].TileTexture[tile.Id].Texture, new Vector2(tile.Position.X * levels[0].TileTexture[tile.Id].Width, tile.Position.Y * levels[0].TileTexture[tile.Id].Height), new Rectangle(levels[0].TileTexture[tile.Id].PosX, levels[0].TileTexture[tile.Id].PosY, levels[0].TileTexture[tile.Id].Width, levels[0].TileTexture[tile.Id].Height), Color.White, 0.0f, new Vector2(0, 0), Vector2.One, SpriteEffects.None, 0.0f);
                    }
                    else
                    {
                        tile.AniPlayer.PlayAnimation(levels[0].TileTexture[tile.Id]);
                        tile.AniPlayer.Draw(gameTime, spriteBatch, new Vector2(tile.Position.X * levels[0].TileTexture[tile.Id].FrameWidth, tile.Position.Y * levels[0].TileTexture[tile.Id].Height), SpriteEffects.None, 0.0f, Color.White, 1);
                    }
                }
            }

            foreach (Enemy_FallingSpikes enemy in levels[0].Enemy_FallingSpikes)
            {
                enemy.Draw(gameTime, spriteBatch);
            }

            particles.Draw(spriteBatch, gameTime);

            foreach (Item_MovingBlock item in levels[0].Item_MovingBlock)
            {
                item.Draw(gameTime, spriteBatch);
            }

            foreach (Enemy_Circle enemy in levels[0].Enemy_Circle)
            {
                enemy.Draw(gameTime, spriteBatch);
            }

            foreach (Enemy_Worm enemy in levels[0].Enemy_Worm)
            {
                enemy.Draw(gameTime, spriteBatch);
                enemy.DoorToNextLevel.Draw(gameTime, spriteBatch);
            }

            foreach (Door door in levels[0].Doors)
            {
                door.Draw(gameTime, spriteBatch);
            }

            // The fade is drawn in world coordinates offset by the camera, so it covers the
            // visible 1280 by 720 area.
            if (!doorFade.Faded)
                doorFade.Draw(spriteBatch, (int)cameraPositionXAxis, (int)cameraPositionYAxis, BackBufferWidth, BackBufferHeight);
            
            spriteBatch.End();

            // Gameplay HUD
            // May nice pixel textures, slowing down lags because of antialise factor
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, null, null);

            // The HUD pass has no transform, so these positions are screen pixels.
            string levelName = "Level: " + levels[0].Name;
            string deathCount = "DeathCount";
            Color color = new Color(255, 255, 255, 200);

            spriteBatch.DrawString(fontHUD, levelName, new Vector2(100,82), color);


            if (!player.IsAlive)
            {
                // The 45 by 45 skull source is scaled by 10, giving a 450 by 450 image whose
                // top-left corner is at (400,150).
                spriteBatch.Draw(scull, new Vector2(400, 150), new Rectangle(0, 0, 45, 45), skullColor, 0, new Vector2(0, 0), 10.0f, SpriteEffects.None, 0);
                spriteBatch.DrawString(fontDeathCount, deathCount, new Vector2(230, 300), Color.Red);
                spriteBatch.DrawString(fontDeathCount, Global.DeathCount.ToString(),new Vector2(590, 500), Color.Red);
            }

            spriteBatch.End();
            // While the screen transitions on or off, the back buffer is darkened according to
            // TransitionAlpha.
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }

        /// <summary>
        /// Moves the camera by however far the player's position lies outside the window between
        /// leftSide/rightSide and upperSide/lowerSide, then clamps it to the level's pixel size.
        /// </summary>
        private void ScrollCamera(Viewport viewport)
        {
            float halfScreen = viewport.Width * 0.5f;

            float leftSide = cameraPositionXAxis + halfScreen;
            // Both horizontal bounds equal the camera position plus half the width, and the
            // vertical bounds likewise, so the camera follows the player's position exactly. With
            // a 1280-wide viewport, the camera at 0 and the player at X 900, the camera moves by
            // 260.
            float rightSide = cameraPositionXAxis + viewport.Width - halfScreen;
            float upperSide = cameraPositionYAxis + viewport.Height * 0.5f;
            float lowerSide = cameraPositionYAxis + viewport.Height - viewport.Height * 0.5f;

            float cameraMovementX = 0.0f;
            if (player.Position.X < leftSide)
            {
                cameraMovementX = player.Position.X - leftSide;
            }
            else if (player.Position.X > rightSide)
            {
                cameraMovementX = player.Position.X - rightSide;
            }

            float cameraMovementY = 0.0f;
            if (player.Position.Y < upperSide)
            {
                cameraMovementY = player.Position.Y - upperSide;
            }
            else if (player.Position.Y > lowerSide)
            {
                cameraMovementY = player.Position.Y - lowerSide;
            }

            // Calculate how much of the level is displayed
            float areaX = tileWidth * levelWidth - viewport.Width;
            // A level no larger than the screen gives a limit of 0 or less, and the camera stays
            // at 0.
            float areaY = tileHeight * levelHeight - viewport.Height;

            // The clamp keeps the view inside the level. A 64-tile-wide level is 2560 pixels wide,
            // so the camera X stays between 0 and 1280.
            cameraPositionXAxis = MathHelper.Clamp(cameraPositionXAxis + cameraMovementX, 0.0f, areaX);
            cameraPositionYAxis = MathHelper.Clamp(cameraPositionYAxis + cameraMovementY, 0.0f, areaY);
        }

        public Rectangle GetBounds(int x, int y)
        {
            // Returns one grid cell in world pixels; for example, cell (2,4) gives a 40 by 40
            // rectangle at (80,160).
            return new Rectangle(x * tileWidth, y * tileHeight, tileWidth, tileHeight);
        }

        public Rectangle GetBoundsPlayer(int x, int y)
        {
            // Uses the player's own size, so player must already be assigned. LoadPlayer assigns
            // it first, and LoadLevel calls this only after LoadPlayer.
            return new Rectangle(x * tileWidth, y * tileHeight, player.playerWidth, player.playerHeight);
        }

        /// <summary>
        /// Reports the collision of the ground-layer tile at grid (x,y). Columns outside the level
        /// count as Impassable, while rows above or below it count as Passable.
        /// </summary>
        public Global.TileCollision GetCollision(int x, int y)
        {
            // Gets the collision between player and the ground tiles.

            Global.TileCollision returnValue = Global.TileCollision.Passable;

            // Prevent escaping past the level ends.
            if (x < 0 || x >= levelWidth)
                return Global.TileCollision.Impassable;
            // Allow jumping past the level top and falling through the bottom.
            if (y < 0 || y >= levelHeight)
                return Global.TileCollision.Passable;

            // A linear search through every ground tile, comparing tile-unit positions. The first
            // match wins, and Passable is returned when no tile has that position.
            foreach (Tile tile in levelTilesGround)
            {
                if (tile.Position.X == x && tile.Position.Y == y)
                {
                    returnValue = tile.Collision;
                    break;
                }
            }

            return returnValue;
        }

        #endregion

    }
}
