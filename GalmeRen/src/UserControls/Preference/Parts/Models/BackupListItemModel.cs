/*
 * Holds the display state of one backup folder row. The Update extension asks the service over
 * gRPC for that row's auto-backup status. It then maps the returned status onto visibility flags
 * for the resume button, pause button and progress bar, and fills the progress counts. Between
 * calls, the properties keep whatever the last successful Update wrote.
 */
using GalmeRen.Controllers.Grpc;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Utils;
using Reactive.Bindings;

namespace GalmeRen.UserControls.Preference.Parts.Models;

public class BackupListItemModel
{
    /// <summary>
    /// Set once from the constructor's path; BackupFolderName is derived from the same path through
    /// FileNameUtil.
    /// </summary>
    public ReactivePropertySlim<string> BackupFolderPath { get; } = new ReactivePropertySlim<string>()
    {
        Value = String.Empty
    };

    public ReactivePropertySlim<string> BackupFolderName { get; } = new ReactivePropertySlim<string>()
    {
        Value = String.Empty
    };

    public ReactivePropertySlim<bool> IsEnableDirectlyUnderTheFolder { get; } = new ReactivePropertySlim<bool>(false);

    /// <summary>
    /// Before the first Update, progress reads 0 out of 100; both values are then replaced from the
    /// status reply.
    /// </summary>
    public  ReactivePropertySlim<long> MaxBackupSourceCount { get; } = new ReactivePropertySlim<long>()
    {
        Value = 100
    };

    public ReactivePropertySlim<long> CurrentBackupedCount { get; } = new ReactivePropertySlim<long>()
    {
        Value = 0
    };

    public ReactivePropertySlim<bool> IsRunningAutoBackup { get; set; } = new ReactivePropertySlim<bool>(false);

    public ReactivePropertySlim<bool> IsShowResumeAutoBackupBtn { get; set; } = new ReactivePropertySlim<bool>(false);

    public ReactivePropertySlim<bool> IsShowPauseAutoBackupBtn { get; set; } = new ReactivePropertySlim<bool>(false);

    public ReactivePropertySlim<bool> IsShowProgressBar { get; set; } = new ReactivePropertySlim<bool>(false);

    public ReactivePropertySlim<EachAutoBackupStatusCode> StatusCode { get; } =
        new ReactivePropertySlim<EachAutoBackupStatusCode>(EachAutoBackupStatusCode.None)
        {
            Value = EachAutoBackupStatusCode.None
        };
    
    /// <summary>
    /// Sent as the only field of the status request, so it identifies this row to the service.
    /// </summary>
    public string ClientAutoBackupId = "";
    
    /// <summary>
    /// The status argument is never read, so StatusCode starts at None until Update runs.
    /// </summary>
    public BackupListItemModel(string path, bool isEnableDirectlyUnderTheFolder, string clientAutoBackupId, string status)
    {
        BackupFolderPath.Value = path;
        BackupFolderName.Value = FileNameUtil.GetFolderNameOrDriveName(path);
        IsEnableDirectlyUnderTheFolder.Value = isEnableDirectlyUnderTheFolder;
        ClientAutoBackupId = clientAutoBackupId;
    }
}

public static class BackupListItemModelExtension
{
    /// <summary>
    /// Each call makes one status request and overwrites StatusCode, the flags and the counts from
    /// the reply.
    /// </summary>
    public static async Task Update(this BackupListItemModel model)
    {
        try
        {
            var client = GrpcClientSingleton.Instance.Client;
            var result = await client.FetchAutoBackupStatusAsync(new ManualRequest()
            {
                ClientAutoBackupId = model.ClientAutoBackupId,
            });

            // StatusCode is stored before the switch, so it is updated even when the status
            // matches no case below.
            model.StatusCode.Value = result.Status;
            
            // A status with no case leaves all four flags at their previous values.
            switch (result.Status)
            {
                case EachAutoBackupStatusCode.None:
                    model.IsRunningAutoBackup.Value = false;
                    model.IsShowResumeAutoBackupBtn.Value = false;
                    model.IsShowPauseAutoBackupBtn.Value = false;
                    model.IsShowProgressBar.Value = false;
                    break;
                // Preparing and Running set the same flags: the pause button and the progress bar
                // are shown.
                case EachAutoBackupStatusCode.Preparing:
                    model.IsRunningAutoBackup.Value = true;
                    model.IsShowResumeAutoBackupBtn.Value = false;
                    model.IsShowPauseAutoBackupBtn.Value = true;
                    model.IsShowProgressBar.Value = true;
                    break;
                case EachAutoBackupStatusCode.Running:
                    model.IsRunningAutoBackup.Value = true;
                    model.IsShowResumeAutoBackupBtn.Value = false;
                    model.IsShowPauseAutoBackupBtn.Value = true;
                    model.IsShowProgressBar.Value = true;
                    break;
                // Waiting and Pausing hide both buttons but keep the progress bar visible.
                case EachAutoBackupStatusCode.Waiting:
                    model.IsRunningAutoBackup.Value = true;
                    model.IsShowResumeAutoBackupBtn.Value = false;
                    model.IsShowPauseAutoBackupBtn.Value = false;
                    model.IsShowProgressBar.Value = true;
                    break;
                case EachAutoBackupStatusCode.Pausing:
                    model.IsRunningAutoBackup.Value = true;
                    model.IsShowResumeAutoBackupBtn.Value = false;
                    model.IsShowPauseAutoBackupBtn.Value = false;
                    model.IsShowProgressBar.Value = true;
                    break;
                // Paused is the only state that shows both the resume and pause buttons.
                case EachAutoBackupStatusCode.Paused:
                    model.IsRunningAutoBackup.Value = true;
                    model.IsShowResumeAutoBackupBtn.Value = true;
                    model.IsShowPauseAutoBackupBtn.Value = true;
                    model.IsShowProgressBar.Value = true;
                    break;
            }

            model.MaxBackupSourceCount.Value = result.MaxFileCount;
            // Each retried file counts as half done. For example, with CurrentFileCount 50 and
            // RetryFileCount 10, the bar shows 50 - 10 + 5 = 45.
            model.CurrentBackupedCount.Value = result.CurrentFileCount - result.RetryFileCount + (result.RetryFileCount / 2);
        }
        catch (Exception e)
        {
            // Any failure, including the gRPC call, is only logged at debug level, and the model
            // keeps its previous values.
            LogSingleton.Instance.Debug(e);
        }
    }
}
