/*
 * Backs the detail modal for one backup history entry. OnNavigatedTo takes a DataGridHistoryModel
 * from the navigation parameter "HistoryDetail", copies its fields into reactive properties for
 * binding, and derives the visibility and status flags from its error status, counts and paths.
 * Several string properties write their changes back into that held model through subscriptions
 * set up in the constructor. The two output commands copy the deletion or error CSV named by the
 * held model into a folder the user picks, but refuse for runs that ended more than 90 days ago.
 * The back command hands false to the injected modal delegate, and Dispose releases the properties
 * and commands.
 */
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.Models;
using GalmeRen.UserControls.History.Models;
using Microsoft.WindowsAPICodePack.Dialogs;
using Prism.Common;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Unity;

namespace GalmeRen.UserControls.History.Modal.ViewModels;

public class BackupHistoryDetailViewModel : BindableBase, IDisposable, INavigationAware
{
    /// <summary>
    /// Unity fills these [Dependency] properties after construction, so the constructor only wires
    /// lambdas that read them later and never calls them itself.
    /// </summary>
    [Dependency]
    public ModalDelegateModel ModalDelegateModel { get; set; } = null!;
    [Dependency]
    public API.Models.CommonInjectionModel InjectionModel { get; set; } = null!;
    public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();
    public ReactiveCommand OnClickOutputDeleteCsvButtonCommand { get; } = new ReactiveCommand();
    public ReactiveCommand OnClickOutputErrorCsvButtonCommand { get; } = new ReactiveCommand();

    public ReactiveProperty<string> Id { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> Status { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> ErrorStatus { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<bool> IsHasErrorStatus { get; set; } = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> IsStatusTextColorChange { get; set; } = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> HasDeleteFiles { get; set; } = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> IsIncompletedStatus { get; set; } = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> IsVisibleOutputErrorCsv { get; set; } = new ReactiveProperty<bool>();

    public ReactiveProperty<string> BeginTime { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> EndTime { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> FullPath { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> TotalObjectCount { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> TotalObjectAndDeleteObjectCount { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> TotalFileSize { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> DeletedFileSize { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> BackupDestObjectPath { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> BackupFileCount { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> CompletedCount { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> NoDifferencesCount { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> DeletedFileCount { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> IncompletedCount { get; set; } = new ReactiveProperty<string>();
    public ReactiveProperty<bool> IsVisibleDeletedFileInfo { get; set; } = new ReactiveProperty<bool>();

    /// <summary>
    /// Starts as an empty instance so the write-back subscriptions have a target before the first
    /// navigation, and OnNavigatedTo replaces it as a whole.
    /// </summary>
    private DataGridHistoryModel _historyModel = new DataGridHistoryModel();
    /// <summary>
    /// Set again on each navigation from EndTime; when true, both output commands show a message
    /// and skip the folder dialog.
    /// </summary>
    private bool _isMoreThan90DaysAgo = false;

    [Dependency]
    public IDialogService DialogService { get; set; } = null!;

    public BackupHistoryDetailViewModel()
    {
        // These subscriptions take no handler, so values pass through with no action here.
        Id.Subscribe();
        Status.Subscribe();
        ErrorStatus.Subscribe();
        IsHasErrorStatus.Subscribe();
        IsStatusTextColorChange.Subscribe();
        HasDeleteFiles.Subscribe();
        BackupFileCount.Subscribe();
        CompletedCount.Subscribe();
        NoDifferencesCount.Subscribe();
        DeletedFileCount.Subscribe();
        IncompletedCount.Subscribe();
        IsIncompletedStatus.Subscribe();
        IsVisibleOutputErrorCsv.Subscribe();
        IsVisibleDeletedFileInfo.Subscribe();

        // Each lambda reads the _historyModel field at call time, so after OnNavigatedTo swaps the
        // model, later edits land in the new instance rather than the one held at construction.
        BeginTime.Subscribe(x => _historyModel.BeginTime = x);
        EndTime.Subscribe(x => _historyModel.EndTime = x);
        FullPath.Subscribe(x => _historyModel.FullPath = x);
        TotalObjectCount.Subscribe(x => _historyModel.TotalObjectCount = x);
        TotalObjectAndDeleteObjectCount.Subscribe(x => _historyModel.TotalObjectAndDeleteObjectCount = x);
        TotalFileSize.Subscribe(x => _historyModel.TotalFileSize = x);
        DeletedFileSize.Subscribe(x => _historyModel.DeletedFileSize = x);
        BackupDestObjectPath.Subscribe(x => _historyModel.BackupDestObjectPath = x);

        OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
        OnClickOutputDeleteCsvButtonCommand.Subscribe(_ => _OnClickOutputDeleteCsvButtonAction());
        OnClickOutputErrorCsvButtonCommand.Subscribe(_ => _OnClickOutputErrorCsvButtonAction());
    }

    private void _OnClickBackButtonAction()
    {
        // Hands false to the injected modal delegate; what the delegate does with it is outside
        // this class.
        ModalDelegateModel.ModalDelegate(false);
    }

    private void _OnClickOutputDeleteCsvButtonAction()
    {
        var messaDialog = new MessageDialogController(InjectionModel);
        // The 90-day flag is checked before any dialog opens, so old runs never reach the file
        // copy.
        if (_isMoreThan90DaysAgo)
        {
            // 90日を超えて実行さているので、ファイルは存在しない。
            messaDialog.ShowDialogAndWriteLog
                (DialogService, MessagesForUsers.I_LVPROE0110_090002__バックアップ状況一覧_90日以上に実施したバックアップ詳細画面で削除ファイル一覧を出力を押下した場合);
            return;
        }
        var dialog = new CommonOpenFileDialog("出力先フォルダ選択");
        dialog.IsFolderPicker = true;
        dialog.RestoreDirectory = true;
        // Cancelling the picker ends the method with no message and no copy.
        if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
        {
            try
            {
                // The copy keeps the source file name. An existing file of that name, other than the
                // source itself, is deleted first because CopyTo without overwrite throws when the target exists.
                var fileInfo = new FileInfo(_historyModel.DeleteCSVPath);
                string path = Path.Combine(dialog.FileName, fileInfo.Name);
                // Full paths are compared case-insensitively, so picking the folder that already
                // holds the CSV counts as the same file: nothing is deleted or copied, and the
                // completion message still shows.
                bool isSameFile = string.Equals(Path.GetFullPath(path), fileInfo.FullName, StringComparison.OrdinalIgnoreCase);
                if (File.Exists(path) && !isSameFile)
                {
                    File.Delete(path);
                }
                if (!isSameFile) fileInfo.CopyTo(path);
                messaDialog.ShowDialogAndWriteLog
                    (DialogService, MessagesForUsers.I_PROE0110_000002__バックアップ状況詳細__削除ファイル一覧の出力完了);
            }
            catch(Exception ex)
            {
                // Any exception in the copy steps, such as an unreadable source path or a locked
                // target, is logged and reported as a write error, and then Explorer opens on the
                // folder holding the source CSV.
                LogSingleton.Instance.Error(ex);

                messaDialog.ShowDialogAndWriteLog
                    (DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
                var path = Path.GetDirectoryName(_historyModel.DeleteCSVPath);
                Process.Start(new ProcessStartInfo("explorer", path));
            }
        }
    }

    private void _OnClickOutputErrorCsvButtonAction()
    {
        var messaDialog = new MessageDialogController(InjectionModel);
        // Same flow as the deletion list output, but it works on ErrorCSVPath and shows its own
        // messages.
        if (_isMoreThan90DaysAgo)
        {
            // 90日を超えて実行さているので、ファイルは存在しない。
            messaDialog.ShowDialogAndWriteLog
                (DialogService, MessagesForUsers.I_LVPROE0110_090001__バックアップ状況一覧_90日以上に実施したバックアップ詳細画面でエラー情報を出力するを押下した場合);
            return;
        }
        var dialog = new CommonOpenFileDialog("出力先フォルダ選択");
        dialog.IsFolderPicker = true;
        dialog.RestoreDirectory = true;
        if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
        {
            try
            {
                var fileInfo = new FileInfo(_historyModel.ErrorCSVPath);
                string path = Path.Combine(dialog.FileName, fileInfo.Name);
                bool isSameFile = string.Equals(Path.GetFullPath(path), fileInfo.FullName, StringComparison.OrdinalIgnoreCase);
                if (File.Exists(path) && !isSameFile)
                {
                    File.Delete(path);
                }
                if (!isSameFile) fileInfo.CopyTo(path);
                messaDialog.ShowDialogAndWriteLog
                    (DialogService, MessagesForUsers.I_PROE0110_000001__バックアップ状況詳細__エラー情報の出力完了);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);

                messaDialog.ShowDialogAndWriteLog
                    (DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
                var path = Path.GetDirectoryName(_historyModel.ErrorCSVPath);
                Process.Start(new ProcessStartInfo("explorer", path));
            }
        }
    }

    /// <summary>
    /// Disposes the 22 reactive properties and three commands declared above, which also ends the
    /// subscriptions wired in the constructor.
    /// </summary>
    public void Dispose()
    {
        Id.Dispose();
        Status.Dispose();
        ErrorStatus.Dispose();
        IsHasErrorStatus.Dispose();
        IsStatusTextColorChange.Dispose();
        HasDeleteFiles.Dispose();
        BeginTime.Dispose();
        EndTime.Dispose();
        FullPath.Dispose();
        TotalObjectCount.Dispose();
        TotalFileSize.Dispose();
        DeletedFileSize.Dispose();
        BackupDestObjectPath.Dispose();
        BackupFileCount.Dispose();
        CompletedCount.Dispose();
        NoDifferencesCount.Dispose();
        DeletedFileCount.Dispose();
        IncompletedCount.Dispose();
        IsVisibleDeletedFileInfo.Dispose();
        IsIncompletedStatus.Dispose();
        IsVisibleOutputErrorCsv.Dispose();
        TotalObjectAndDeleteObjectCount.Dispose();
        OnClickBackButtonCommand.Dispose();
        OnClickOutputDeleteCsvButtonCommand.Dispose();
        OnClickOutputErrorCsvButtonCommand.Dispose();
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        // The parameter must carry a DataGridHistoryModel under "HistoryDetail"; otherwise the
        // cast yields null and the next line throws. Because IsNavigationTarget returns true,
        // Prism can reuse this instance, so flags from an earlier entry must be overwritten here.
        _historyModel = (navigationContext.Parameters["HistoryDetail"] as DataGridHistoryModel)!;
        // Line breaks inside the Id are dropped: an Id of "12\n" shows as "No. 12".
        Id.Value = "No. " + _historyModel.Id.Replace("\n", "");
        Status.Value = _historyModel.StatusForView;
        // Cleared first so a value from an earlier entry does not linger; the error branch and the
        // Incompleted check below may set it again.
        IsStatusTextColorChange.Value = false;
        if (!String.IsNullOrWhiteSpace(_historyModel.ErrorStatusForView))
        {
            IsHasErrorStatus.Value = true;
            IsStatusTextColorChange.Value = true;
            ErrorStatus.Value = _historyModel.ErrorStatusForView;
            // Only a Completed run with an error status is examined further; for other statuses in
            // this branch, IsIncompletedStatus and IsVisibleOutputErrorCsv keep whatever value
            // they already had.
            if(_historyModel.Status == BackupHistoryStatus.Completed)
            {
                int incompleteFileCount = 0;
                // An IncompletedCount that is not an integer is treated the same as zero.
                if (!int.TryParse(_historyModel.IncompletedCount, out incompleteFileCount) ||
                    incompleteFileCount == 0)
                {
                    // 取得した数が0の場合はエラーのあるファイルが無いためボタン非表示かつ、ステータスは完了
                    IsIncompletedStatus.Value = false;
                    IsVisibleOutputErrorCsv.Value = false;
                }
                else if ((String.IsNullOrEmpty(_historyModel.ErrorCSVPath) &&
                    !_historyModel.DeletedFileCount.Equals("-1")))
                {
                    // A missing error CSV path while DeletedFileCount is not "-1" also hides the
                    // button and keeps the status complete; with "-1", the case falls through to
                    // the else branch.
                    IsIncompletedStatus.Value = false;
                    IsVisibleOutputErrorCsv.Value = false;
                }
                else
                {
                    // 取得した数が0より大きい場合はエラーのあるファイルが有るためボタン表示かつ、ステータスは未完了
                    IsIncompletedStatus.Value = true;
                    // Example: IncompletedCount "3" with DeletedFileCount "-1" marks the run
                    // incomplete but keeps the error CSV button hidden; with DeletedFileCount "5",
                    // the button shows.
                    if (!_historyModel.DeletedFileCount.Equals("-1"))
                    {
                        IsVisibleOutputErrorCsv.Value = true;
                    }
                    else
                    {
                        IsVisibleOutputErrorCsv.Value = false;
                    }
                }
            }
        }
        else
        {
            IsHasErrorStatus.Value = false;
            IsIncompletedStatus.Value = false;
            IsVisibleOutputErrorCsv.Value = false;
        }

        // Incompleted runs always get the changed status colour, whatever their error status.
        if(_historyModel.Status == BackupHistoryStatus.Incompleted)
        {
            IsStatusTextColorChange.Value = true;
        }

        // These assignments also flow back into _historyModel through the constructor
        // subscriptions, carrying the same values the model already holds.
        BeginTime.Value = _historyModel.BeginTime;
        EndTime.Value = _historyModel.EndTime;
        FullPath.Value = _historyModel.FullPath;
        TotalObjectCount.Value = _historyModel.TotalObjectCount;
        TotalObjectAndDeleteObjectCount.Value = _historyModel.TotalObjectAndDeleteObjectCount;
        TotalFileSize.Value = _historyModel.TotalFileSize;
        DeletedFileSize.Value = _historyModel.DeletedFileSize;
        BackupDestObjectPath.Value = _historyModel.BackupDestObjectPath;
        // BackupFileCount and CompletedCount both show the model's CompletedCount.
        BackupFileCount.Value = _historyModel.CompletedCount;
        CompletedCount.Value = _historyModel.CompletedCount;
        NoDifferencesCount.Value = _historyModel.NoDifferencesCount;
        DeletedFileCount.Value = _historyModel.DeletedFileCount;
        IncompletedCount.Value = _historyModel.IncompletedCount;
        // 中間データ除去モードでない場合はゼロ件であっても表示する
        IsVisibleDeletedFileInfo.Value = !_historyModel.DeletedFileCount.Equals("-1");

        // 削除対象ファイルリストのパスが入っていない場合は取得対象ファイルが0件
        HasDeleteFiles.Value = !String.IsNullOrWhiteSpace(_historyModel.DeleteCSVPath);

        // 90日を超えているかを確認
        _isMoreThan90DaysAgo = false;
        // EndTime is read by DateTime.Parse under the current culture, and only the date parts are
        // compared: a run that ended 91 days before today is blocked, while one that ended exactly
        // 90 days ago is not. Text that DateTime.Parse cannot read throws out of this method.
        if (!String.IsNullOrEmpty(_historyModel.EndTime))
        {
            _isMoreThan90DaysAgo = 
                DateTime.Parse(_historyModel.EndTime).Date < DateTime.Now.Date.AddDays(-90);
        }
    }

    /// <summary>
    /// Returning true lets Prism reuse this view model for each navigation to the view instead of
    /// creating a new one.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        // 遷移先
        return true;
    }

    /// <summary>
    /// Nothing is reset on leaving; the next OnNavigatedTo overwrites the state.
    /// </summary>
    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        
    }
}
