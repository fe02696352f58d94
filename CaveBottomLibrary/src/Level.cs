using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using CaveBottom;
using Microsoft.Xna.Framework.Media;

namespace CaveBottom
{
    public class Level
    {
        // each level has a name and id for animations and loading/saving
        public String Name;
        /// <summary>
        /// Animations and loading and saving use the Id alongside Name.
        /// </summary>
        public String Id;

        // each tile in a tilemap must have an id which corresponds to a tile texture
        public Dictionary<Int32, TileTexture> TileTexture;

        // this represents the tile map, there should only be one tile map per layer
        public List<Tilemap> Tilemap;
        /// <summary>
        /// Each enemy type has its own list, so content data lists enemies per type.
        /// </summary>
        public List<Enemy_Crawler> Enemy_Crawler;
        public List<Enemy_Circle> Enemy_Circle;
        public List<Enemy_Bouncer> Enemy_Bouncer;
        public List<Enemy_Jumper> Enemy_Jumper;
        public List<Enemy_Maggot> Enemy_Maggot;
        public List<Enemy_Worm> Enemy_Worm;
        public List<Enemy_FallingSpikes> Enemy_FallingSpikes;
        public List<Background> Background;
        public List<Door> Doors;
        public List<Weather> Weather;
        // the asset name of the song played in this level
        public String MusicString;
        /// <summary>
        /// This is the Global.Reverse value read with the rest of the level content.
        /// </summary>
        public Global.Reverse Reverse;

        /// <summary>
        /// Items are grouped per type, like the enemies.
        /// </summary>
        public List<Item_Reverser> Item_Reverser;
        public List<Item_BeamStream> Item_BeamStream;

        public List<Item_MovingBlock> Item_MovingBlock;
        // this object holds the playable sound, load it in separately
        [ContentSerializerIgnore]
        public Song Music = null;
    }
}
