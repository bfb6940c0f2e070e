/*
 * Names the instrument folders that IFileHandler.GetFolderPath turns into a path.
 */
namespace ZALNERO.Common.GeneralHardware.Auxiliary
{
    public enum DirectoryLocation
    {
        Resources,
        DOCUMENTS,
        CONFIG
    }
}
