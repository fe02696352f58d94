/*
 * Lets the game choose a storage device and work with files in its containers, as a game component
 * that is updated each frame. PromptForDevice only sets a state. The next Update starts the
 * asynchronous selection through the subclass's GetStorageDevice, and StorageDeviceSelected stores
 * the result and raises DeviceSelected or DeviceSelectorCanceled. Update also notices when a
 * device that was ready has gone and raises DeviceDisconnected. For the cancel and disconnect
 * events, the Response that handlers leave in the args decides whether the selector is shown
 * again. The file methods open the named container on each call.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace CaveBottom
{
    /// <summary>
    /// A game component that asks the player for a storage device, watches that it stays
    /// connected, and reads and writes files in its containers. Subclasses say how the device is
    /// asked for.
    /// </summary>
    public abstract class SaveDevice : IGameComponent, IUpdateable, ISaveDevice
    {
        private StorageDevice storageDevice;
        /// <summary>
        /// Update only compares this with None, so every other value makes the next Update show the
        /// selector in the same way.
        /// </summary>
        private SaveDevicePromptState state = SaveDevicePromptState.None;
        /// <summary>
        /// This is set only after a successful selection, so a device that was never ready raises
        /// no disconnect event.
        /// </summary>
        private bool deviceWasConnected;
        private bool enabled = true;
        private int updateOrder;

        public event EventHandler<SaveDeviceEventArgs> DeviceSelected;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        public event EventHandler<EventArgs> EnabledChanged;
        public event EventHandler<EventArgs> UpdateOrderChanged;

        /// <summary>
        /// True once a device is selected and still connected.
        /// </summary>
        public bool IsReady
        {
            get { return storageDevice != null && storageDevice.IsConnected; }
        }

        public bool Enabled
        {
            get { return enabled; }
            // EnabledChanged is raised on every set, even when the value does not change.
            set { enabled = value; if (EnabledChanged != null) EnabledChanged(this, EventArgs.Empty); }
        }

        public int UpdateOrder
        {
            get { return updateOrder; }
            set { updateOrder = value; if (UpdateOrderChanged != null) UpdateOrderChanged(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Shows the device selector on the next update, unless a device is ready or a prompt is
        /// already waiting.
        /// </summary>
        public void PromptForDevice()
        {
            // The call is ignored while a device is ready or a prompt is pending, so repeated
            // calls before the next Update show the selector once.
            if (!IsReady && state == SaveDevicePromptState.None)
                state = SaveDevicePromptState.ShowSelector;
        }

        /// <summary>
        /// Starts the selection of a storage device; callback receives the selector's result.
        /// </summary>
        protected abstract void GetStorageDevice(AsyncCallback callback);

        public void Initialize()
        {
        }

        public void Update(GameTime gameTime)
        {
            // This fires once, on the first Update after the ready device stops being connected,
            // and then clears the flag.
            if (deviceWasConnected && !IsReady)
            {
                deviceWasConnected = false;
                SaveDeviceEventArgs args = new SaveDeviceEventArgs();
                if (DeviceDisconnected != null)
                    DeviceDisconnected(this, args);
                // The Response left by the handlers picks the next state: Prompt and Force set a
                // reselection state, and any other value stops prompting.
                state = NextState(args.Response, SaveDevicePromptState.PromptForDisconnected, SaveDevicePromptState.ForceDisconnectedReselection);
            }

            if (state != SaveDevicePromptState.None)
            {
                // The state is cleared before the selection starts, so the next Update does not
                // start the same request again while the selector is open.
                state = SaveDevicePromptState.None;
                GetStorageDevice(StorageDeviceSelected);
            }
        }

        private void StorageDeviceSelected(IAsyncResult result)
        {
            storageDevice = Guide.EndShowStorageDeviceSelector(result);
            SaveDeviceEventArgs args = new SaveDeviceEventArgs();

            // A cancelled selector leaves no ready device, and so does a device that disconnected
            // before this check; both take the else branch.
            if (IsReady)
            {
                deviceWasConnected = true;
                if (DeviceSelected != null)
                    DeviceSelected(this, args);
            }
            else
            {
                if (DeviceSelectorCanceled != null)
                    DeviceSelectorCanceled(this, args);
                state = NextState(args.Response, SaveDevicePromptState.PromptForCanceled, SaveDevicePromptState.ForceCanceledReselection);
            }
        }

        /// <summary>
        /// Nothing ends the prompting; Prompt and Force show the selector again.
        /// </summary>
        private static SaveDevicePromptState NextState(SaveDeviceEventResponse response, SaveDevicePromptState prompt, SaveDevicePromptState force)
        {
            if (response == SaveDeviceEventResponse.Prompt)
                return prompt;
            if (response == SaveDeviceEventResponse.Force)
                return force;
            return SaveDevicePromptState.None;
        }

        public bool Save(string containerName, string fileName, FileAction saveAction)
        {
            if (!IsReady)
                return false;
            try
            {
                // The container and stream are disposed even when saveAction throws. File.Create
                // replaces any existing file of that name. Only IOException becomes false; other
                // exceptions pass to the caller.
                using (StorageContainer container = storageDevice.OpenContainer(containerName))
                using (FileStream stream = File.Create(Path.Combine(container.Path, fileName)))
                    saveAction(stream);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// False when there is no such file.
        /// </summary>
        public bool Load(string containerName, string fileName, FileAction loadAction)
        {
            // FileExists also checks IsReady, so a missing device gives false here as well.
            if (!FileExists(containerName, fileName))
                return false;
            // Unlike Save, this method catches no exceptions, so an IOException from opening the
            // file or from loadAction reaches the caller.
            using (StorageContainer container = storageDevice.OpenContainer(containerName))
            using (FileStream stream = File.OpenRead(Path.Combine(container.Path, fileName)))
                loadAction(stream);
            return true;
        }

        public bool Delete(string containerName, string fileName)
        {
            if (!FileExists(containerName, fileName))
                return false;
            // The container is opened a second time after the check in FileExists, and the delete
            // runs inside it.
            using (StorageContainer container = storageDevice.OpenContainer(containerName))
                File.Delete(Path.Combine(container.Path, fileName));
            return true;
        }

        public bool FileExists(string containerName, string fileName)
        {
            if (!IsReady)
                return false;
            // The container is opened and disposed just for this check.
            using (StorageContainer container = storageDevice.OpenContainer(containerName))
                return File.Exists(Path.Combine(container.Path, fileName));
        }

        public string[] GetFiles(string containerName)
        {
            // An empty directory makes Path.Combine return the container path itself, and "*"
            // matches every file.
            return GetFiles(containerName, string.Empty, "*");
        }

        public string[] GetFiles(string containerName, string directory)
        {
            return GetFiles(containerName, directory, "*");
        }

        /// <summary>
        /// File names relative to the container, none where the directory does not exist.
        /// </summary>
        public string[] GetFiles(string containerName, string directory, string pattern)
        {
            // Returning an empty array rather than null lets callers iterate without a check.
            if (!IsReady)
                return new string[0];
            using (StorageContainer container = storageDevice.OpenContainer(containerName))
            {
                string folder = Path.Combine(container.Path, directory);
                if (!Directory.Exists(folder))
                    return new string[0];
                // Directory.GetFiles returns full paths from the top directory only, and
                // GetRelativePath strips the container path, e.g. a file in a Saves subdirectory
                // comes back as Saves plus the separator and the file name.
                return Directory.GetFiles(folder, pattern).Select(f => Path.GetRelativePath(container.Path, f)).ToArray();
            }
        }
    }
}
