/*
 * Serializable record of one save slot: a name and id, the level and starting coordinates, and the
 * player's life, missiles, weapon and death count. It holds data only.
 */
using System;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Microsoft.Xna.Framework.Storage;

namespace CaveBottom
{
    [Serializable] public class GameSave
    {
        /// <summary>
        /// Game save name.
        /// </summary>
        public string Name;

        public int Id;
        public int StartPosX;
        public int StartPosY;
        public string Level;
        
        /// <summary>
        /// Player life
        /// </summary>
        public int Life;
        public int Missiles;
        public Global.Weapon Weapon;
        public int DeathCount;
    }
}
