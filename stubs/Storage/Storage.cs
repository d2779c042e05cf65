// Stand-in for XNA 3.1 storage (StorageDevice, StorageContainer): one always-connected device whose root is a
// real folder (env XNA_STORAGE, default $HOME/.xna-storage); a container is the folder <root>/<name>.
// Leaves out device selection rules, title storage, quotas and the 4.0 asynchronous container API.
using System;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>The storage device: a folder on the local disk.</summary>
    public sealed class StorageDevice
    {
        internal StorageDevice()
        {
        }

        private static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("XNA_STORAGE");
                if (string.IsNullOrEmpty(root))
                {
                    string home = Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    root = Path.Combine(home, ".xna-storage");
                }
                return Path.GetFullPath(root);
            }
        }

        public bool IsConnected { get { return true; } }

        /// <summary>Free bytes on the disk that holds the root folder.</summary>
        public long FreeSpace
        {
            get
            {
                string root = Directory.CreateDirectory(Root).FullName;
                DriveInfo drive = DriveInfo.GetDrives()
                    .Where(d => root.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal))
                    .OrderByDescending(d => d.RootDirectory.FullName.Length)
                    .First();
                return drive.AvailableFreeSpace;
            }
        }

        /// <summary>Opens (creating it if needed) the folder &lt;root&gt;/&lt;titleName&gt;.</summary>
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(Path.Combine(Root, titleName)).FullName);
        }
    }

    /// <summary>An open container: a real, writable folder.</summary>
    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        /// <summary>Nothing to close: the folder stays as it is.</summary>
        public void Dispose()
        {
        }
    }
}
