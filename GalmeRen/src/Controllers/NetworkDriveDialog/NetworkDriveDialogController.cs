/*
 * Opens the Prism dialog registered as "NetworkDriveDialogView" for one backup source. It returns
 * the button the user chose, together with the network drive ID and password that the dialog put
 * in its close parameters.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using Prism.Services.Dialogs;

namespace GalmeRen.Controllers.NetworkDriveDialog
{
    public class NetworkDriveDialogController
    {
        private CommonInjectionModel _injectionModel = null;
        public NetworkDriveDialogController(CommonInjectionModel injectionModel)
        {
            _injectionModel = injectionModel;
        }

        public (ButtonResult result, string networkDriveId, string networkDrivePassword) ShowDialog(IDialogService dialog,BackupSourceModel backupSourceModel)
        {
            var parameters = new DialogParameters()
            {
                { "DialogService",dialog},
                { "BackupSourceModel",backupSourceModel},
                { "InjectionModel",_injectionModel},
            };
            var result = ButtonResult.None;
            var networkDriveId = string.Empty;
            var networkDrivePassword = string.Empty;
            // Prism's ShowDialog is modal, so this callback has already filled the three locals
            // when the tuple is built. If the callback never runs, the caller gets
            // ButtonResult.None and empty strings.
            dialog.ShowDialog("NetworkDriveDialogView", parameters, x =>
            {
                networkDriveId = x.Parameters.GetValue<string>("NetworkDriveId");
                networkDrivePassword = x.Parameters.GetValue<string>("NetworkDrivePassword");
                result = x.Result;
            });
            return (result,networkDriveId,networkDrivePassword);
        }
    }
}
