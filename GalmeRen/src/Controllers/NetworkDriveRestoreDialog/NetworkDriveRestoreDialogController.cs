/*
 * Opens the "NetworkDriveRestoreDialogView" dialog for a restore from a network drive, passing the
 * restore source folder, the drive's physical path and its drive letter. It returns the chosen
 * button with the ID and password the dialog handed back when it closed.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using Prism.Services.Dialogs;

namespace GalmeRen.Controllers.NetworkDriveRestoreDialog
{
    public class NetworkDriveRestoreDialogController
    {
        private CommonInjectionModel _injectionModel = null;
        public NetworkDriveRestoreDialogController(CommonInjectionModel injectionModel)
        {
            _injectionModel = injectionModel;
        }

        public (ButtonResult result, string networkDriveId, string networkDrivePassword) ShowDialog(IDialogService dialog, string RestoreSourceFolderFullPath, string NetworkDrivePhysicalPath, string NetworkDriveDriveLetter)
        {
            var parameters = new DialogParameters()
            {
                { "DialogService",dialog},
                { "InjectionModel",_injectionModel},
                { "RestoreSourceFolderFullPath",RestoreSourceFolderFullPath},
                { "NetworkDrivePhysicalPath",NetworkDrivePhysicalPath},
                { "NetworkDriveDriveLetter",NetworkDriveDriveLetter},
            };
            var result = ButtonResult.None;
            var networkDriveId = string.Empty;
            var networkDrivePassword = string.Empty;
            // The callback runs when the modal dialog closes. A key the dialog did not set may
            // come back from GetValue as null rather than as the empty-string default given above.
            dialog.ShowDialog("NetworkDriveRestoreDialogView", parameters, x =>
            {
                networkDriveId = x.Parameters.GetValue<string>("NetworkDriveId");
                networkDrivePassword = x.Parameters.GetValue<string>("NetworkDrivePassword");
                result = x.Result;
            });
            return (result, networkDriveId, networkDrivePassword);
        }
    }
}
