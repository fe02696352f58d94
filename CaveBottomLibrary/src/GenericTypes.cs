using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace CaveBottom
{
    /// <summary>
    /// Delegate used by the FileAction method to read and write files from storage.
    /// </summary>
    /// <param name="stream">The stream to read/write to.</param>
    public delegate void FileAction(Stream stream);

    /// <summary>
    /// Enumerates responses the SaveDevice will give to requests.
    /// </summary>
    public enum SaveDeviceEventResponse
    {
        /// <summary>
        /// Makes a polite request.
        /// </summary>
        Nothing,

        /// <summary>
        /// Makes an explicit request and prompts the user.
        /// </summary>
        Prompt,

        /// <summary>
        /// Makes an explicit, unconditional request. Persistent.
        /// </summary>
        Force,
    }

    /// <summary>
    /// Enumerates prompt states.
    /// </summary>
    internal enum SaveDevicePromptState
    {
        /// <summary>
        /// No prompt is active.
        /// </summary>
        None,

        /// <summary>
        /// The device selection prompt is active.
        /// </summary>
        ShowSelector,

        /// <summary>
        /// The device selection cancellation prompt is active.
        /// </summary>
        PromptForCanceled,

        /// <summary>
        /// A forced reselection prompt is active in response to a user's refusal
        /// to reselect after being prompted for cancellation.
        /// </summary>
        ForceCanceledReselection,

        /// <summary>
        /// The storage device disconnection detection prompt is active.
        /// </summary>
        PromptForDisconnected,

        /// <summary>
        /// A forced reselection prompt is active in response to a user's refusal
        /// to reselect (continue) after being prompted for disconnection.
        /// </summary>
        ForceDisconnectedReselection,
    }
}
