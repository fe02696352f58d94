/*
Layer of the tile map

C# Library files containing 
- Microsoft.Xna.Framework;
- Microsoft.Xna.Framework.Graphics;
- Microsoft.Xna.Framework.Content; //ContentSerializer
*/
using System.Linq; // Linq is for the "from" and "select" keyword
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage; //saving

namespace CaveBottom
{
    /// <summary>
    /// One layer of a tile map. Data holds the whole layer as a single string, identified by Id.
    /// </summary>
    public class TilemapLayer
    {
        public int Id;
        public string Data;
    }
}
