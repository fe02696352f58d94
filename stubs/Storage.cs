// Stand-in for Microsoft.Xna.Framework.Storage, the Xbox storage devices that MonoGame does not
// have. The one device is the user's local application data folder (XDG_DATA_HOME on Linux); each
// container is a folder in it under SavedGames.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>
        /// A folder on this machine does not come unplugged.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Opens (and creates where needed) the container folder of that name.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                                                    Environment.SpecialFolderOption.Create);
            string path = System.IO.Path.Combine(root, "SavedGames", titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The container's folder.
        /// </summary>
        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
