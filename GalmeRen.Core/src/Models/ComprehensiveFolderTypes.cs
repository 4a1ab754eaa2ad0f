/*
 * Holds an optional folder type and virtual folder type, both initially null.
 */
using GalmeRen.Core.Const;

namespace GalmeRen.Core.Models
{
    public class ComprehensiveFolderTypes
    {
        public FolderType? FolderType = null;
        public VirtualFolderType? VirtualFolderType = null;
    }
}
