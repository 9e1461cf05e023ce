// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Storage): the one storage device, a folder on this machine (XNA_STORAGE_ROOT).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal StorageDevice()
        {
        }

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "myChristmas");
                return Path.GetFullPath(root);
            }
        }

        /// <summary>
        /// Always true in this stub. XNA reports false once the device is removed.
        /// </summary>
        public bool IsConnected { get { return true; } }

        public long FreeSpace
        {
            get
            {
                Directory.CreateDirectory(Root);
                return new DriveInfo(Root).AvailableFreeSpace;
            }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Path.Combine(Root, titleName));
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public string Path { get; private set; }
        /// <summary>
        /// Does nothing here, because files go straight to the folder. In XNA, disposing the
        /// container is what commits the changes.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
