/*
Setting global variables
*/
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic; //Lists

namespace CaveBottom
{
    /// <summary>
    /// Shared static state and helpers used by the enemy and item classes. The mutable fields are
    /// process-wide, so a value written by one caller is seen by all.
    /// </summary>
    public static class Global
    {
        public const int Scale = 1; //Scale of the textures

        public static SaveDevice sharedSaveDevice;

        public static int DeathCount = 0;
        public static float volumeEffects = 1f;
        public static float volumeMusic = 100f;

        public static Color normalColor = new Color(255, 255, 255, 255);
        /// <summary>
        /// Enemy_Crawler draws with this tint while its hurt timer is above zero, and with
        /// normalColor otherwise.
        /// </summary>
        public static Color hurtColor = new Color(255, 100, 100, 150);

        /// <summary>
        /// Each GetCollision call that reaches the tile scan resets and rewrites this. The early
        /// out-of-level returns leave the previous value in place.
        /// </summary>
        public static int lastCollisionTileIndex = 0; //Counts the tiles checked by the last collision search
        public static Reverse reverse = Reverse.False;

        //Global enums
        public enum BeamStreamDirection
        {
            Up = 0,
            Down = 1,
        }

        public enum DoorDirection
        {
            Left = 1,
            Right = 2,
        }

        public enum ParticleChoice
        {
            Blood = 0,
            Enemy_Crawler_Fragment = 1,
            Normal = 2,
        }

        public enum Reverse
        {
            True = -1,
            False = 1,
        }

        /// <summary>
        /// Enemy_Crawler turns around when the tile ahead at foot level is Passable, which is a
        /// ledge. Item_MovingBlock turns only on Impassable.
        /// </summary>
        public enum TileCollision
        {
            Passable = 0,
            Impassable = 1,
            Platform = 2,
        }

        public enum Weapon
        {
            Pistol = 1,
            Shotgun = 2,
            Ice = 3,
            Plasma = 4,
            Fire = 5,
        }

        /*
        Collision type of the tile at a tile position
        */
        public static TileCollision GetCollision(int x, int y, int levelWidth, int levelHeight, List<Tile> levelTiles)
        {
            //Left and right of the level are walls
            if (x < 0 || x >= levelWidth)
                return TileCollision.Impassable;

            //Above and below the level it's free
            if (y < 0 || y >= levelHeight)
                return TileCollision.Passable;

            lastCollisionTileIndex = 0;
            // This is a linear scan, so cost grows with the tile count. If several tiles share a
            // position, the first one stored wins. After a hit at the third list entry the counter
            // is 3; after a miss it equals the list length.
            foreach (Tile tile in levelTiles)
            {
                lastCollisionTileIndex++;
                if (tile.Position.X == x && tile.Position.Y == y)
                    return tile.Collision;
            }

            //No tile at this position
            return TileCollision.Passable;
        }

        /*
        Checks if two textures overlap in visible pixels
        */
        public static bool CheckPerPixel(Texture2D playerTexture, Texture2D lastCollisionAnimTile, Vector2 position1, Vector2 position2)
        {
            uint[] playerPixels = new uint[playerTexture.Width * playerTexture.Height];
            uint[] tilePixels = new uint[lastCollisionAnimTile.Width * lastCollisionAnimTile.Height];

            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even number,
            // so 2.5 becomes 2 and 3.5 becomes 4.
            Rectangle playerRectangle = new Rectangle(Convert.ToInt32(position1.X), Convert.ToInt32(position1.Y), playerTexture.Width, playerTexture.Height);
            Rectangle tileRectangle = new Rectangle(Convert.ToInt32(position2.X), Convert.ToInt32(position2.Y), lastCollisionAnimTile.Width, lastCollisionAnimTile.Height);

            playerTexture.GetData<uint>(playerPixels);
            lastCollisionAnimTile.GetData<uint>(tilePixels);

            //Overlapping area of both rectangles
            int left = Math.Max(playerRectangle.X, tileRectangle.X);
            // With no overlap, right is at most left or bottom is at most top, so the loops never
            // run and the result is false.
            int right = Math.Min(playerRectangle.X + playerRectangle.Width, tileRectangle.X + tileRectangle.Width);
            int top = Math.Max(playerRectangle.Y, tileRectangle.Y);
            int bottom = Math.Min(playerRectangle.Y + playerRectangle.Height, tileRectangle.Y + tileRectangle.Height);

            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    //Alpha value is in the highest byte
                    uint playerAlpha = (playerPixels[(x - playerRectangle.X) + (y - playerRectangle.Y) * playerRectangle.Width] & 0xFF000000) >> 24;
                    // Alpha of 20 or below counts as transparent, so faint edge pixels do not
                    // register a hit.
                    if (playerAlpha <= 20)
                        continue;

                    // Converts the screen pixel to an index in the row-major buffer. For example,
                    // a tile at (10, 10) with width 16 maps pixel (12, 11) to 2 + 1 * 16 = 18.
                    uint tileAlpha = (tilePixels[(x - tileRectangle.X) + (y - tileRectangle.Y) * tileRectangle.Width] & 0xFF000000) >> 24;
                    if (tileAlpha > 20)
                        return true;
                }
            }

            return false;
        }
    }
}
