/*
 * Application mode that inherits all FolderModelPRO behavior without overriding any member.
 */
using GalmeRen.UserControls.FolderList.InterFace;

namespace GalmeRen.UserControls.FolderList.Models
{
    internal class FolderModelVPN : FolderModelPRO , IFolderModelAppMode
    {
        public FolderModelVPN(FolderModel pfolderModel):base(pfolderModel)
        {
        }
    }
}
