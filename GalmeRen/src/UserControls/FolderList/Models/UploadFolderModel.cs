/*
 * Holds an upload target folder: its object type, storage type and path. Those values are fixed at
 * construction, while ObjectId can be reassigned afterwards.
 */
using GalmeRen.Core.Commanders;

namespace GalmeRen.UserControls.FolderList.Models
{
    public class UploadFolderModel
    {
        public readonly EnumObjectType ObjectType;
        public readonly StrageType StrageType;
        public readonly string Path;
        /// <summary>
        /// Not readonly, unlike the other three fields.
        /// </summary>
        public string ObjectId;

        public UploadFolderModel(EnumObjectType objectType, StrageType strageType, string path, string objectId)
        {
            ObjectType = objectType;
            StrageType = strageType;
            Path = path;
            ObjectId = objectId;
        }
    }
}
