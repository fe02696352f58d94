using System;
using Microsoft.Xna.Framework;

namespace CaveBottom
{
        /// <summary>
        /// Custom event arguments for the device selector event
        /// </summary>
        public sealed class SaveDeviceEventArgs : EventArgs
        {
            /// <summary>
            /// Response that the device has completed
            /// </summary>
            public SaveDeviceEventResponse Response { get; set; }

            /// <summary>
            /// True if user must select a device after Cancelling.
            /// False/Null for other errors like no space available, etc.
            /// </summary>
            public PlayerIndex? PlayerToPrompt { get; set; }

        }
}
