/*
Saving the game

C# Library files containing 
- System;
- Microsoft.Xna.Framework;
*/
using System; //Using to add [Serializable]
using Microsoft.Xna.Framework;  // You must add reference to Microsoft.Xna.Framework

namespace CaveBottom
{
    /// <summary>
    /// Serializable lets a serializer write these plain public fields as one save record.
    /// </summary>
    [Serializable] //Optional in XBOX360
    public class GameSaveSimple
    {
        public string Name;
        public int Id;
        public int StartPosX;
        public int StartPosY;
        public string Level;
        public int DeathCount;
    }
}
