// Stand-in for XNA's storage devices (the Xbox 360 hard drive or memory unit), which MonoGame
// does not have. The device is always the local disk: each container is a real folder under the
// user's data folder, created when it is opened.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string titleName)
        {
            Path = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                                          Environment.SpecialFolderOption.Create), "LGM", titleName);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
