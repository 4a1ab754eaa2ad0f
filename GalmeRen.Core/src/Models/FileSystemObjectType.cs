/*
 * Tells whether an entry is a file or a folder.
 */
namespace GalmeRen.Core.Models;

public enum FileSystemObjectType
{
    File,
    Folder,
}
