// Stand-in for Microsoft.Xna.Framework.GamerServices.Guide, the Xbox Guide that MonoGame does not
// have. It holds only the members the game calls: the trial (purchase) check and the storage
// device selector, which picks the one storage device there is.
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// The game is not bought here, so this answers trial; only a test's own call sets it
        /// otherwise.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        /// <summary>
        /// Selects the one storage device and completes at once, calling back before it returns.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            TaskCompletionSource<StorageDevice> selection = new TaskCompletionSource<StorageDevice>(state);
            selection.SetResult(new StorageDevice());
            if (callback != null)
                callback(selection.Task);
            return selection.Task;
        }

        /// <summary>
        /// The device that the selector picked, or null where the result is not one of the
        /// selector's (a cancelled selection).
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            Task<StorageDevice> selection = result as Task<StorageDevice>;
            return selection == null ? null : selection.Result;
        }
    }
}
