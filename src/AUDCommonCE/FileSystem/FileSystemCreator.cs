using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace AUDCommonCE.FileSystem
{
    /// <summary>
    /// Static class to create correct filesystem for running environment
    /// </summary>
    public static class FileSystemCreator
    {
        /// <summary>
        /// Creates the filesystem for the hardware given
        /// </summary>
        public static IFileSystem CreateFileSystem(IGeneralHardware hardware)
        {
            // A device that exposes IFileHandler gets a RemoteFileSystem; any other device uses
            // local storage.
            var fileHandler = hardware.GetInterface<IFileHandler>();
            if (fileHandler == null)
            {
                return new LocalFileSystem();
            }

            return new RemoteFileSystem(hardware);
        }
    }
}
