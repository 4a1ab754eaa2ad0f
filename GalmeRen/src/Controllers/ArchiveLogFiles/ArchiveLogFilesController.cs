/*
 * Exports logs and settings into one zip that is placed in a folder the user picks.
 * OutputLogAndSetteing wraps the inner method so that any failure is logged. The inner method
 * first makes sure the default connect-setting file loads, recreating it when it is missing or
 * unreadable. It then asks for a folder and, on a worker thread, fills a zip in the temp folder:
 * _ExecuteArchive walks the user, log and error folders, _ExecuteArchiveDirectoryMsgFiles adds
 * top-level .msg settings, and a generated system-information file goes in last. The zip is then
 * moved to the chosen folder. A static flag blocks a second export while one runs, and the outcome
 * is shown as a single message after the worker ends.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Const;
using GalmeRen.Core.Extensions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.MainMenu.ViewModels;
using Microsoft.WindowsAPICodePack.Dialogs;
using Prism.Services.Dialogs;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Security.Principal;
using System.Text;


using ConstFileExtensions = GalmeRen.Const.FileExtensions;
using ConstFileExtensionsExtension = GalmeRen.Const.FileExtensionsExtension;
using UiConstFactory = GalmeRen.Const.UiConstFactory;
using MessagePack;
using GalmeRen.Const;

namespace GalmeRen.Controllers.ArchiveLogFiles;
public class ArchiveLogFilesController
{
    /// <summary>
    /// Names both the file that the system-info step writes into the temp folder and its entry at
    /// the zip root.
    /// </summary>
    private const string SYSTEM_INFO_FILE_NAME = "systeminfo.txt";

    /// <summary>
    /// Static, so it is shared by every controller instance. It is set just before the worker
    /// starts and cleared in that worker's finally block.
    /// </summary>
    private static bool _isRunning = false;

    /// <summary>
    /// Files whose FileInfo.Extension exactly equals one of these SQLite shared-memory or
    /// write-ahead-log extensions are left out of the zip. _TargetFileCount still counts them, and
    /// the comparison is ordinal, so a differently cased extension is not skipped.
    /// </summary>
    private static readonly string[] _exclusionExtensions = new string[]
    {
        ConstFileExtensionsExtension.GetName(ConstFileExtensions.SQLITE_SHM),
        ConstFileExtensionsExtension.GetName(ConstFileExtensions.SQLITE_WAL),
    };
   
    /// <summary>
    /// async void, so the caller cannot await it. Any exception from the inner method is logged
    /// here and then rethrown.
    /// </summary>
    public async void OutputLogAndSetteing(MainMenuViewModel mainMenu, IDialogService dialogService, CommonInjectionModel injectionModel)
    {
        // 処理の途中で画面を開かないといけないため、MessageDialogControllerを作り直す
        MessageDialog.MessageDialogController controller = new MessageDialog.MessageDialogController(injectionModel);

        
        try
        {
            await _OutputLogAndSetteingInner(mainMenu, dialogService, injectionModel);
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }
    }

    private async Task _OutputLogAndSetteingInner(MainMenuViewModel mainMenu, IDialogService dialogService, CommonInjectionModel injectionModel)
    {
        CipheredConnectSettingModelRepository connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
        CipheredAccountConnectSettingModel accountConnectSettingModel = new CipheredAccountConnectSettingModel();
        CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();

        bool isAbort = false;
        
        try
        {
            // When LoadDefault fails because the file is missing or MessagePack cannot decode it,
            // a fresh setting is built and saved in its place, holding only the logged-in account
            // id in ciphered form. Any other exception is logged and rethrown before the folder
            // dialog appears.
            try
            {
                connectSetting.Copy(connectSettingRepository.LoadDefault());
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                // なかったら作る
                accountConnectSettingModel.SetLoggedInAccountIdWithCipher(injectionModel.AccountId);
                connectSetting.Models.Add(accountConnectSettingModel);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (MessagePackSerializationException ex)
            {
                // たまに、バイナリファイルが壊れてしまうから それに対応
                LogSingleton.Instance.Error(ex);
                // なかったら作る
                accountConnectSettingModel.SetLoggedInAccountIdWithCipher(injectionModel.AccountId);
                connectSetting.Models.Add(accountConnectSettingModel);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }
        
        if (isAbort)
        {
            return;
        }

        // IsFolderPicker makes the dialog return a folder, which is read later as dialog.FileName.
        // Cancelling skips the whole export without touching _isRunning.
        CommonOpenFileDialog dialog = new CommonOpenFileDialog("出力先フォルダ選択")
        {
            IsFolderPicker = true,
            RestoreDirectory = true,
        };

        if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
        {
            MessageDialog.MessageDialogController controller = new MessageDialog.MessageDialogController(injectionModel);

            // The busy check runs only after a folder has been chosen. A request made while
            // another export runs just shows the in-progress message.
            if (_isRunning)
            {
                controller.ShowDialogAndWriteLog(dialogService, MessagesForUsers.E_COMMON_090026__ログおよび設定ファイル出力__ログおよび設定ファイルの出力中);
                return;
            }

            _isRunning = true;
            // The progress indicator stays up until the await below returns. The worker reports
            // back only through message and isShowLogFolder, which are read after it finishes.
            mainMenu.ShowProgress();
            MessagesForUsers? message = null;
            bool isShowLogFolder = false;
            await Task.Run(() =>
            {
                try
                {
                    // The name is the archive prefix, a 14-digit local timestamp down to the
                    // second, and .zip. The same name is used for the temp file and the final
                    // file.
                    string targetFileName = $"{UiConstFactory.Const.LOG_ARCHIVE_FILE_NAME}{DateTime.Now.ToString("yyyyMMddHHmmss")}.zip";
                    string destFilePath = Path.Combine(dialog.FileName, targetFileName);
                    string parentDirectory = CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH;
                    DirectoryInfo parentDirectoryInfo = new DirectoryInfo(parentDirectory);
                    // With an empty company code, Path.Combine returns the base folder itself, so
                    // the company folder and the base folder are then the same directory.
                    DirectoryInfo companyCodeDirectoryInfo = new DirectoryInfo(Path.Combine(parentDirectory, OEMCompanySingleton.Instance.LoadCompanyCode()));
                    // The zip is built in the system temp folder and moved to the chosen folder
                    // only after it has been completed and closed.
                    string tempZipFilePath = Path.Combine(Path.GetTempPath(), targetFileName);

                    try
                    {
                        using (var archive = ZipFile.Open(tempZipFilePath, ZipArchiveMode.Create))
                        {
                            List<DirectoryInfo> userList = new List<DirectoryInfo>();
                            // An admin takes every subfolder of the company folder, including Logs
                            // and the Backup_/Restore_ folders when they exist. Anyone else takes
                            // only the subfolders matched by their account id used as the search
                            // pattern.
                            if (injectionModel.IsAdmin)
                            {
                                userList.AddRange(companyCodeDirectoryInfo.GetDirectories());
                            }
                            else
                            {
                                userList.AddRange(companyCodeDirectoryInfo.GetDirectories(injectionModel.AccountId));
                            }
                            
                            // フォルダ内のファイル数をカウント
                            int fileCount = 0;
                            // Counting walks each folder fully. A total of zero stops here with
                            // the no-files message, and the return leaves the lambda, so the move
                            // below never runs.
                            foreach(var x in userList)
                            {
                                fileCount += _TargetFileCount(x);
                            }
                            if(fileCount == 0)
                            {
                                // ユーザ毎のフォルダ内にファイルがひとつもなければ処理中断
                                message = MessagesForUsers.E_COMMON_090029__ログおよび設定ファイル出力__出力対象のファイルが存在しない;
                                return;
                            }

                            // Each user folder is written under the company code as its prefix, so
                            // all of its entries land in the zip below that code.
                            foreach (var x in userList)
                            {
                                _ExecuteArchive(injectionModel.AccountId, x, archive, OEMCompanySingleton.Instance.LoadCompanyCode());
                            }

                            if (!injectionModel.IsAdmin)
                            {
                                // 自分のログフォルダを圧縮
                                DirectoryInfo? logParentDirectoryInfo = parentDirectoryInfo.GetDirectories("Logs").FirstOrDefault();
                                if (logParentDirectoryInfo != null)
                                {
                                    _ExecuteArchive(injectionModel.AccountId, logParentDirectoryInfo, archive, string.Empty);
                                }
                                // 自分のバックアップファイル処理エラーフォルダ
                                DirectoryInfo? backupFileErrorParentDirectoryInfo = companyCodeDirectoryInfo.GetDirectories("Backup_File_Error").FirstOrDefault();
                                if (backupFileErrorParentDirectoryInfo != null)
                                {
                                    DirectoryInfo? backupFileErrorDirectoryInfo = backupFileErrorParentDirectoryInfo.GetDirectories(injectionModel.AccountId).FirstOrDefault();
                                    if (backupFileErrorDirectoryInfo != null)
                                    {
                                        _ExecuteArchive(injectionModel.AccountId, backupFileErrorDirectoryInfo, archive, Path.Combine(OEMCompanySingleton.Instance.LoadCompanyCode(), backupFileErrorParentDirectoryInfo.Name));
                                    }
                                }
                                // 自分のバックアップファイル削除フォルダ
                                DirectoryInfo? backupFileDeleteParentDirectoryInfo = companyCodeDirectoryInfo.GetDirectories("Backup_File_Delete").FirstOrDefault();
                                if (backupFileDeleteParentDirectoryInfo != null)
                                {
                                    DirectoryInfo? backupFileDeleteDirectoryInfo = backupFileDeleteParentDirectoryInfo.GetDirectories(injectionModel.AccountId).FirstOrDefault();
                                    if (backupFileDeleteDirectoryInfo != null)
                                    {
                                        _ExecuteArchive(injectionModel.AccountId, backupFileDeleteDirectoryInfo, archive, Path.Combine(OEMCompanySingleton.Instance.LoadCompanyCode(), backupFileDeleteParentDirectoryInfo.Name));
                                    }
                                }
                                // 自分の復元ファイル処理エラーフォルダ
                                DirectoryInfo? restoreFileErrorParentDirectoryInfo = companyCodeDirectoryInfo.GetDirectories("Restore_File_Error").FirstOrDefault();
                                if (restoreFileErrorParentDirectoryInfo != null)
                                {
                                    DirectoryInfo? restoreFileErrorDirectoryInfo = restoreFileErrorParentDirectoryInfo.GetDirectories(injectionModel.AccountId).FirstOrDefault();
                                    if (restoreFileErrorDirectoryInfo != null)
                                    {
                                        _ExecuteArchive(injectionModel.AccountId, restoreFileErrorDirectoryInfo, archive, Path.Combine(OEMCompanySingleton.Instance.LoadCompanyCode(), restoreFileErrorParentDirectoryInfo.Name));
                                    }
                                }
                            }

                            // OEM_COMPANY_CODEがセットされているかどうか
                            if (!string.IsNullOrEmpty(OEMCompanySingleton.Instance.LoadCompanyCode()))
                            {
                                // 企業フォルダ直下のmsgファイルを圧縮
                                _ExecuteArchiveDirectoryMsgFiles(companyCodeDirectoryInfo, archive, companyCodeDirectoryInfo.Name);

                                // A non-admin gets the company's Logs folder under the company
                                // name, e.g. C001\Logs\..., on top of the base Logs folder added
                                // above. An admin gets the base Logs folder at the zip root.
                                if (!injectionModel.IsAdmin)
                                {
                                    // 上位フォルダのログフォルダを圧縮（管理者アカウントじゃないとき）
                                    DirectoryInfo? logDirectoryInfo = companyCodeDirectoryInfo.GetDirectories("Logs").FirstOrDefault();
                                    if (logDirectoryInfo != null)
                                    {
                                        _ExecuteArchive(injectionModel.AccountId, logDirectoryInfo, archive, companyCodeDirectoryInfo.Name);
                                    }
                                }
                                else
                                {
                                    DirectoryInfo? logDirectoryInfo = parentDirectoryInfo.GetDirectories("Logs").FirstOrDefault();
                                    if (logDirectoryInfo != null)
                                    {
                                        // 管理アカウントのときは、フォルダをつくらない
                                        _ExecuteArchive(injectionModel.AccountId, logDirectoryInfo, archive, string.Empty);
                                    }
                                }

                                // usersフォルダがあれば圧縮
                                DirectoryInfo? userDirectoryInfo = parentDirectoryInfo.GetDirectories("Users").FirstOrDefault();
                                if (userDirectoryInfo != null)
                                {
                                    _ExecuteArchive(injectionModel.AccountId, userDirectoryInfo, archive, string.Empty);
                                }
                            }

                            // 親フォルダ直下のmsgファイルを圧縮
                            _ExecuteArchiveDirectoryMsgFiles(parentDirectoryInfo, archive, string.Empty);

                            // 一時フォルダにシステム情報ファイルを作って圧縮する
                            _ExecuteArchiveSystemInfoFile(Path.GetTempPath(), archive);
                        }
                    }
                    catch (DirectoryNotFoundException ex)
                    {
                        LogSingleton.Instance.Debug(ex);
                        message = MessagesForUsers.E_COMMON_090029__ログおよび設定ファイル出力__出力対象のファイルが存在しない;
                        return;
                    }
                    catch (IOException ex)
                    {
                        LogSingleton.Instance.Debug(ex);
                        message = MessagesForUsers.E_COMMON_090030__ログおよび設定ファイル出力__出力対象ファイルをtemp領域にコピーが失敗;
                        isShowLogFolder = true;
                        return;
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Debug(ex);
                        message = MessagesForUsers.E_COMMON_090032__ログおよび設定ファイル出力__出力対象ファイルのZIP圧縮に失敗;
                        isShowLogFolder = true;
                        return;
                    }

                    try
                    {
                        // File.Move does not overwrite, so an existing file of the same name in
                        // the chosen folder ends up in this catch, and the temp zip stays where it
                        // is.
                        File.Move(tempZipFilePath, destFilePath);
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Debug(ex);
                        message = MessagesForUsers.E_COMMON_090031__ログおよび設定ファイル出力__ZIP圧縮後のファイルの移動に失敗;
                        return;
                    }

                    // This message is reached only when the zip has been built and moved.
                    message = MessagesForUsers.I_COMMON_090002__ログおよび設定ファイル出力__ログおよび設定ファイルの出力完了;
                }
                finally
                {
                    // Cleared in finally so that an exception escaping the worker still frees the
                    // flag for the next export.
                    _isRunning = false;
                }
            });
            // Runs once the worker has finished. The dialog appears only when the worker set a
            // message, and Explorer opens only after the I/O or zip failures above.
            mainMenu.HideProgress();
            if (message != null)
            {
                controller.ShowDialogAndWriteLog(dialogService, message.Value);
            }
            if (isShowLogFolder)
            {
                Process.Start(new ProcessStartInfo("explorer", CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH));
            }
        }
    }

    /// <summary>
    /// 対象フォルダ内のファイル数をカウント
    /// </summary>
    /// <param name="targetDirectory"></param>
    /// <returns></returns>
    private int _TargetFileCount(DirectoryInfo targetDirectory)
    {
        // Walks every subfolder depth first and then adds the folder's own files. Excluded
        // extensions are counted too, so a folder that holds only SQLite sidecar files still
        // counts as non-empty.
        int count = 0;
        foreach (var dir in targetDirectory.GetDirectories())
        {
            count += _TargetFileCount(dir);
        }
        count += targetDirectory.GetFiles().Count();
        return count;

    }  
    /// <summary>
    /// Writes one folder and all its subfolders into the zip, naming each entry
    /// currentDirectoryPath, then the folder name, then the file name. A null folder returns at
    /// once.
    /// </summary>
    internal void _ExecuteArchive(string accountId, DirectoryInfo directoryInfo, ZipArchive zipArchive, string currentDirectoryPath)
    {
        if (directoryInfo == null)
        {
            return;
        }

        // ファイルにアクセスできる権限を追加
        try
        {
            // Before reading, a Read allow rule for the current Windows user is set on the folder.
            // Any failure here is only logged at debug level, and the walk goes on.
            var directorySecurity = directoryInfo.GetAccessControl();
            using var currentIdentity = WindowsIdentity.GetCurrent();
            var rule = new System.Security.AccessControl.FileSystemAccessRule(currentIdentity.User!,
                System.Security.AccessControl.FileSystemRights.Read,
                System.Security.AccessControl.AccessControlType.Allow);
            directorySecurity.SetAccessRule(rule);
            directoryInfo.SetAccessControl(directorySecurity);
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Debug(ex);
        }
        
        FileInfo[] fileInfos = directoryInfo.GetFiles();
        foreach (var archiveTarget in fileInfos)
        {
            if (_exclusionExtensions.Any(x => x == archiveTarget.Extension))
            {
                continue;
            }

            // 親ディレクトリとアーカイブ対象ファイルのパスを結合
            string joinPath = Path.Combine(currentDirectoryPath, directoryInfo.Name, archiveTarget.Name);
            
            // A .msg file gets a JSON copy with the MSG extension text replaced by the JSON one.
            // Replace works on the whole path string, not only its end. The if chain below is
            // separate, so the file also falls into the final else and is stored unchanged as
            // well.
            if (archiveTarget.Extension.Equals(ConstFileExtensionsExtension.GetName(ConstFileExtensions.MSG)))
            {
                // MessagePackだとテキストファイルで中身が分からず開けないので、Json形式にして設定をエクスポートできるように
                string json = _GetJsonStringFromMessagePack(archiveTarget.FullName);
                using MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(json));
                _Archive(memoryStream, zipArchive, joinPath.Replace(ConstFileExtensionsExtension.GetName(ConstFileExtensions.MSG), ConstFileExtensionsExtension.GetName(ConstFileExtensions.JSON)));
            }

            // The restore-history database is matched by exact name, ignoring case. It is stored
            // only as a CSV export from a repository keyed by the folder name, and the .sqlite
            // file itself is not added.
            if (archiveTarget.Name.Equals("RestoreHistories.sqlite", StringComparison.OrdinalIgnoreCase))
            {
                RestoreHistoryModelRepository repo = SettingFileRepositoryFactory.CreateRestoreHistoryListModelRepository(directoryInfo.Name);
                using var memoryStream = repo.CreateCsvForArchive();
                _Archive(memoryStream, zipArchive, joinPath.Replace(ConstFileExtensionsExtension.GetName(ConstFileExtensions.SQLITE), ConstFileExtensionsExtension.GetName(ConstFileExtensions.CSV)));
            }
            else if (archiveTarget.Extension.Equals(ConstFileExtensionsExtension.GetName(ConstFileExtensions.SQLITE)))
            {
                string targetExtension = ConstFileExtensionsExtension.GetName(ConstFileExtensions.SQLITE);
                string targetDestExtension = ConstFileExtensionsExtension.GetName(ConstFileExtensions.CSV);
                AutoBackupStatusListModelRepository repo = SettingFileRepositoryFactory.CreateAutoBackupStatusListModelRepository(accountId, directoryInfo.Name, OEMCompanySingleton.Instance.LoadCompanyCode());

                // db
                using (var memoryStream = repo.CreateCsvForArchive())
                {
                    _Archive(memoryStream, zipArchive, joinPath.Replace(targetExtension, targetDestExtension));
                }
                // db自動バックアップブジェクトセット
                using (var memoryStream = repo.CreateBackupFileSystemObjectsCsvForArchive())
                {
                    _Archive(memoryStream, zipArchive, joinPath.Replace(targetExtension, "_BackupSources" + targetDestExtension));
                }
                // あずけーる用の更新オブジェクト
                using (var memoryStream2 = repo.CreateServerUploadedObjectModelCsvForArchiv2())
                {
                    _Archive(memoryStream2, zipArchive, joinPath.Replace(targetExtension, "_ServerUpdateObjects" + targetDestExtension));
                }
            }
            else
            {
                // テキストファイルを圧縮
                using var textStream = new FileStream(
                    archiveTarget.FullName,
                    System.IO.FileMode.Open,
                    System.IO.FileAccess.Read,
                    System.IO.FileShare.ReadWrite);
                _Archive(textStream, zipArchive, joinPath);
            }
        }

        // Recursion adds this folder's name to the prefix, so nesting in the zip mirrors the
        // folder tree below the starting folder.
        DirectoryInfo[]? subDirectoryInfos = directoryInfo.GetDirectories();
        foreach (var subDirectoryInfo in subDirectoryInfos)
        {
            _ExecuteArchive(accountId, subDirectoryInfo, zipArchive, Path.Combine(currentDirectoryPath, directoryInfo.Name));
        }
    }

    /// <summary>
    /// フォルダ直下の拡張子.msgのファイルを、jsonに変換したものと元のファイルの両方で圧縮する
    /// </summary>
    /// <param name="directoryInfo"></param>
    /// <param name="zipArchive"></param>
    internal void _ExecuteArchiveDirectoryMsgFiles(DirectoryInfo directoryInfo, ZipArchive zipArchive, string currentDirectoryPath)
    {
        if (directoryInfo == null)
        {
            return;
        }

        // ファイルにアクセスできる権限を追加
        try
        {
            // Sets the same Read permission as _ExecuteArchive does, and a failure is likewise
            // only logged.
            var directorySecurity = directoryInfo.GetAccessControl();
            using var currentIdentity = WindowsIdentity.GetCurrent();
            var rule = new System.Security.AccessControl.FileSystemAccessRule(currentIdentity.User!,
                System.Security.AccessControl.FileSystemRights.Read,
                System.Security.AccessControl.AccessControlType.Allow);
            directorySecurity.SetAccessRule(rule);
            directoryInfo.SetAccessControl(directorySecurity);
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Debug(ex);
        }

        // Looks only at this folder's own files, not its subfolders, and ignores every file that
        // is not .msg. Each match is stored twice under currentDirectoryPath: once as JSON, with
        // the extension text replaced, and once unchanged.
        foreach (var file in directoryInfo.GetFiles())
        {
            if (file.Extension.Equals(ConstFileExtensionsExtension.GetName(ConstFileExtensions.MSG)))
            {
                string joinPath = Path.Combine(currentDirectoryPath, file.Name);
                // MessagePackだとテキストファイルで中身が分からず開けないので、Json形式にして設定をエクスポートできるように
                string json = _GetJsonStringFromMessagePack(file.FullName);
                using MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(json));
                _Archive(memoryStream, zipArchive, joinPath.Replace(ConstFileExtensionsExtension.GetName(ConstFileExtensions.MSG), ConstFileExtensionsExtension.GetName(ConstFileExtensions.JSON)));

                // 元のmsgファイルもそのままアーカイブ
                using var textStream = new FileStream(
                    file.FullName,
                    System.IO.FileMode.Open,
                    System.IO.FileAccess.Read,
                    System.IO.FileShare.ReadWrite);
                _Archive(textStream, zipArchive, joinPath);

            }
        }
    }
    
    /// <summary>
    /// ストリームの内容を指定したパスで圧縮する
    /// </summary>
    /// <param name="targetStream">圧縮する内容のストリーム</param>
    /// <param name="zipArchive">圧縮先のアーカイブ</param>
    /// <param name="archivePath">アーカイブ内のパス</param>
    private void _Archive(Stream targetStream, ZipArchive zipArchive, string archivePath)
    {
        // The entry stream is disposed before returning. In Create mode only one entry may be open
        // at a time, so the next CreateEntry depends on this. Copying starts at the source
        // stream's current position.
        ZipArchiveEntry archiveEntry = zipArchive.CreateEntry(archivePath);
        using Stream fileStreamInZip = archiveEntry.Open();
        targetStream.CopyTo(fileStreamInZip);
    }

    internal string _GetJsonStringFromMessagePack(string targetFilePath)
    {
        using FileStream stream = new FileStream(
           targetFilePath,
           System.IO.FileMode.Open,
           System.IO.FileAccess.Read,
           System.IO.FileShare.ReadWrite);
        // Reads the whole file into one buffer sized by its length and converts it with
        // MessagePackSerializer.ConvertToJson. A file that is not valid MessagePack makes that
        // call throw, which ends the export through the caller's general catch.
        byte[] buffer = new byte[stream.Length];
        stream.Read(buffer, 0, buffer.Length);
        return MessagePackSerializer.ConvertToJson(buffer);
    }
    
    private void _ExecuteArchiveSystemInfoFile(string tempPath, ZipArchive zipArchive)
    {
        // ComSpec names the command interpreter. When it is unset, the file name is empty and
        // Process.Start throws, which the caller reports as a zip failure.
        string pathToCommandPrompt = Environment.GetEnvironmentVariable("ComSpec") ?? "";
        ProcessStartInfo processInfo;
        Process process;

        processInfo = new ProcessStartInfo();
        processInfo.FileName = pathToCommandPrompt;
        processInfo.WorkingDirectory = tempPath;
        // Builds one PowerShell filter per label, e.g. "| where {$_ -notlike 'ホスト名:*'}". Lines
        // starting with the host name, registered owner, registered organisation or product ID
        // labels are therefore dropped.
        string removeWhereToShow = string.Concat(new string[]{
                "ホスト名:", 
                "登録されている所有者:", 
                "登録されている組織:", 
                "プロダクト ID:",
                }.Select((x)=>"| where {$_ -notlike '" + x + "*'}"));
        // cmd starts PowerShell, and its > redirect writes systeminfo.txt into the working
        // directory, which is the temp folder, replacing any earlier copy.
        processInfo.Arguments = @"/c powershell -Command ""systeminfo " + removeWhereToShow + @""" > " + SYSTEM_INFO_FILE_NAME;
        processInfo.CreateNoWindow = true;
        processInfo.UseShellExecute = false;
        processInfo.RedirectStandardOutput = true;

        // 標準入力は使用しない
        processInfo.RedirectStandardInput = false;

        // プロセスの開始
        using (process = Process.Start(processInfo))
        {
            // プロセスの終了を待機
            process.WaitForExit();
            process.Close();
        }

        // The second run appends powercfg /a output to the same file with >>, passed through the
        // same filter. Both runs happen one after the other because each one is waited on with
        // WaitForExit.
        processInfo.Arguments = @"/c powershell -Command ""powercfg /a " + removeWhereToShow + @""" >> systeminfo.txt";
        // プロセスの開始
        using (process = Process.Start(processInfo))
        {
            // プロセスの終了を待機
            process.WaitForExit();
            process.Close();
        }

        // The finished file is added at the zip root under its plain name, and it stays in the
        // temp folder afterwards.
        var fileInfo = new FileInfo(Path.Combine(tempPath, SYSTEM_INFO_FILE_NAME));
        using var textStream = new FileStream(
            fileInfo.FullName,
            System.IO.FileMode.Open,
            System.IO.FileAccess.Read,
            System.IO.FileShare.ReadWrite);
        _Archive(textStream, zipArchive, SYSTEM_INFO_FILE_NAME);
    }
}
