/*
Inheritance for the initial tile textures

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
    /// A horizontal strip of equal-width frames, with its place in the map and its collision type.
    /// </summary>
    public class TileTexture
    {
        public int Id;
        public int FrameWidth; //Width of one frame
        public int Width; //Width of the entire texture
        public int Height; //Height of the texture
        public string TextureString; //Path to texture in the Content

        [ContentSerializerIgnore]
        public Texture2D Texture; //Texture

        public int PosX; //Position X in the Map File (In Pixels)
        public int PosY; //Position Y in the Map File (In Pixels)
        public Global.TileCollision Collision;

        //TileTexture isAnimated
        public bool IsAnimated;
        public float FrameTime;
        public bool IsLooping;
        [ContentSerializerIgnore]
        public int FrameCount { get { return Width / FrameWidth; } }
    }
}
