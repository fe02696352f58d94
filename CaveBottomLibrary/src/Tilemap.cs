/*
Tile map of a level

C# Library files containing 
- Microsoft.Xna.Framework;
- Microsoft.Xna.Framework.Graphics;
- Microsoft.Xna.Framework.Content; //ContentSerializer
*/
using System.Collections.Generic;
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
    //Assets of Tiles
    public class Tilemap
    {
        /// <summary>
        /// A level map made of layers, each with its own Id and data string. The plain public
        /// fields let the content serializer fill them.
        /// </summary>
        public int Rows;
        public int Columns;
        public List<TilemapLayer> TilemapLayer;
    }
}
