using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CaveBottom
{
    /// <summary>
    /// This class contain informations about tile.
    /// </summary>
    public class Tile
    {
        /// <summary>
        /// Plain data; Player reads Id and AniPlayer to decide whether an animated tile kills.
        /// </summary>
        public Vector2 Position;
        public int Id;
        public Global.TileCollision Collision;
        public AnimationPlayer AniPlayer;
    }
}
