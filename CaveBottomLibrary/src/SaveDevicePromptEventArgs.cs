/*
 * Event data with one flag telling a handler whether the device selector should be shown. Only
 * code in this assembly can set the flag; handlers read it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace CaveBottom
{
    public sealed class SaveDevicePromptEventArgs : EventArgs
    {
        /// <summary>
        /// Whether to show the device selector.
        /// </summary>
        public bool ShowDeviceSelector { get; internal set; }
    }
}
