/*
 * Picks storage through the platform Guide's device selector, passing the caller's callback on
 * with no extra state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CaveBottom
{
    public sealed class SharedSaveDevice : SaveDevice
    {
        protected override void GetStorageDevice(AsyncCallback callback)
        {
            Guide.BeginShowStorageDeviceSelector(callback, null);
        }
    }
}
