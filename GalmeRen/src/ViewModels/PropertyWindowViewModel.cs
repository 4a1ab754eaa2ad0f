/*
 * Fills the property window for the items selected in the main window. A single item shows its
 * name, type, save time, size and auto-delete state, while several items show a count. On load,
 * DispScreen sets these fields synchronously. Then, when more than one item or any folder is
 * selected, GetTotalFileSizeAsync adds up the sizes: it takes file sizes from the list and asks
 * the folder-info API for each folder's total. The running sum is kept in the FileListModel's
 * TotalObjectSize, the loading indicator stays on until the total is shown, and closing the window
 * removes its entry from the open-window dictionary and cancels pending size requests.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.Models;
using Prism.Mvvm;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using Unity;

namespace GalmeRen.ViewModels
{
    internal class PropertyWindowViewModel : BindableBase
    {
        /// <summary>
        /// titleの見出し
        /// </summary>
        private string fileTitle = "";
        /// <summary>
        /// nameの見出し
        /// </summary>
        private string fileName = "";
        /// <summary>
        /// 保存日時
        /// </summary>
        private string saveTime = "";
        /// <summary>
        /// 自動削除予定日時
        /// </summary>
        private string autoDeleteDate;
        /// <summary>
        /// 対象ファイル/フォルダ
        /// </summary>
        private readonly FileListModel selectedFiles;
        /// <summary>
        /// 選択オブジェクト数
        /// </summary>
        private string objectCount;

        /// <summary>
        /// 選択ファイル容量合計
        /// </summary>
        private string totalFileSize;

        /// <summary>
        /// Title
        /// </summary>
        public string FileTitle
        {
            get { return fileTitle; }
            // DispScreen sets this label to the file-name or folder-name heading, depending on the
            // type of the single selected item.
            set { SetProperty(ref fileTitle, value); }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { SetProperty(ref fileName, value); }
        }

        /// <summary>
        /// Type
        /// </summary>
        public string Type
        {
            get { return type; }
            set { SetProperty(ref type, value); }
        }
        private string type;

        /// <summary>
        /// 保存日時
        /// </summary>
        public string SaveTime
        {
            get { return saveTime; }
            set { SetProperty(ref saveTime, value); }
        }

        /// <summary>
        /// 自動削除予定日
        /// </summary>
        public string AutoDeleteDate
        {
            get { return autoDeleteDate; }
            set { SetProperty(ref autoDeleteDate, value); }
        }

        /// <summary>
        /// 選択オブジェクト数
        /// </summary>
        public string ObjectCount
        {
            get { return objectCount; }
            set { SetProperty(ref objectCount, value); }
        }

        /// <summary>
        /// 選択ファイル容量（合計）
        /// </summary>
        public string TotalFileSize
        {
            get { return totalFileSize; }
            set { SetProperty(ref totalFileSize, value); }
        }

        /// <summary>
        /// 複数選択判定
        /// </summary>
        public bool IsSingle
        {
            // DispScreen always sets IsSingle and IsMultiple together as opposites, so the view
            // can bind each layout to its own flag.
            get { return isSingle; }
            set { SetProperty(ref isSingle, value); }
        }

        /// <summary>
        /// 元素= IsSingle値から反転した値を登録
        /// </summary>
        public bool IsMultiple
        {
            get { return isMultiple; }
            set { SetProperty(ref isMultiple, value); }
        }

        /// <summary>
        /// 自動削除表示/非表示コード
        /// </summary>
        public bool DispAutoDelete
        {
            // Stays false for multiple selections and for items with auto-delete disabled.
            get { return dispAutoDelete; }
            set { SetProperty(ref dispAutoDelete, value); }
        }

        /// <summary>
        /// 画面読込中
        /// </summary>
        public bool DispLoading
        {
            // dispLoading starts false. DispScreen turns it on for a folder or a multiple
            // selection, and GetTotalFileSizeAsync turns it off once the total is shown; a single
            // file turns it off at once.
            get { return dispLoading; }
            set { SetProperty(ref dispLoading, value); }
        }

        /// <summary>
        /// 容量表示/非表示
        /// </summary>
        public bool DispTotalFileSize
        {
            // Hidden while a folder's or a selection's total is still being computed.
            get { return dispTotalFileSize; }
            set { SetProperty(ref dispTotalFileSize, value); }
        }
        public bool IsDeleting
        {
            // True only while the single item's AutoDeleteState is "1".
            get { return isDeleting; }
            set { SetProperty(ref isDeleting, value); }
        }
        /// <summary>
        /// 複数選択判定
        /// </summary>
        private bool isSingle;

        /// <summary>
        /// 元素 = IsSingle値から反転した値
        /// </summary>
        private bool isMultiple;

        /// <summary>
        /// 自動削除表示/非表示
        /// </summary>
        private bool dispAutoDelete;

        /// <summary>
        /// 画面読込中
        /// </summary>
        private bool dispLoading;

        /// <summary>
        /// 容量表示/非表示コード
        /// </summary>
        private bool dispTotalFileSize;

        /// <summary>
        /// 自動削除中
        /// </summary>
        private bool isDeleting;

        /// <summary>
        /// Window
        /// </summary>
        public string Title
        {
            get { return title; }
            // Set from the main window's title when the screen is filled.
            set { SetProperty(ref title, value); }
        }
        private string title = string.Empty;

        /// <summary>
        /// Parent画面DataContext
        /// </summary>
        private MainWindowViewModel dataContext;

        /// <summary>
        /// websocket通信用インジェクション.
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// OnLoadedイベントに対応するReactiveCommand
        /// </summary>
        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// OKButtonClickイベントに対応するReactiveCommand
        /// </summary>
        public ReactiveCommand OnClickOKCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Closedイベントに対応するReactiveCommand
        /// </summary>
        public ReactiveCommand CloseWindowCommand { get; } = new ReactiveCommand();

        private CancellationToken CancelToken;
        /// <summary>
        /// Cts is created in OnLoadedAction as a source linked to CancelToken. Its token is checked
        /// and passed to every size request, and closing the window cancels it.
        /// </summary>
        private CancellationTokenSource Cts;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileList">文件列表</param>
        /// <param name="propertyWindowList">Property窗口</param>
        public PropertyWindowViewModel(FileListModel fileList, Dictionary<String, Window> propertyWindowList)
        {
            // The close handler later uses selectedFiles.ScreenKey to remove this window from the
            // dictionary.
            selectedFiles = fileList;
            OnLoadedCommand.Subscribe(_ => OnLoadedAction());
            // The command parameter must be the window itself; any other parameter makes the cast
            // throw.
            OnClickOKCommand.Subscribe(x => ((Window)x).Close());
            CloseWindowCommand.Subscribe(_ => OnClosedAction(propertyWindowList));
        }

        /// <summary>
        /// Loadedイベント時処理
        /// </summary>
        private void OnLoadedAction()
        {
            // This assumes the main window's DataContext is a MainWindowViewModel; otherwise the
            // next line throws on null. The injected InjectionModel is replaced by the main view
            // model's instance.
            dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            InjectionModel = dataContext.InjectionModel;
            Cts = CancellationTokenSource.CreateLinkedTokenSource(CancelToken);
            // DispScreen runs first, so labels and the loading flag are set before the size
            // calculation starts.
            DispScreen();
            // Example: one file needs no fetch because its size is already known; one folder
            // triggers a fetch; three files also trigger it, but that pass only adds their listed
            // sizes without any API call.
            if (selectedFiles.ResultAllCount > 1 || selectedFiles.FolderCount >= 1)
            {
                // This is async void and is not awaited; it catches its own exceptions and closes
                // the window on failure.
                GetTotalFileSizeAsync();
            }
        }

        /// <summary>
        /// Closedイベント
        /// </summary>
        /// <param name="propertyWindowList">Property窗口</param>
        private void OnClosedAction(Dictionary<String, Window> propertyWindowList)
        {
            propertyWindowList.Remove(selectedFiles.ScreenKey);
            // Cancellation is seen by ThrowIfCancellationRequested or by the running request, and
            // GetTotalFileSizeAsync then closes the window without a dialog.
            Cts.Cancel();
        }

        /// <summary>
        /// 画面表示処理
        /// </summary>
        private void DispScreen()
        {
            Title = Application.Current.MainWindow.Title;
            // With exactly one item, every detail comes from FileDataList[0]; with zero items,
            // none of the display fields are set.
            if (selectedFiles.ResultAllCount == 1)
            {
                // 単体
                var isFile = selectedFiles.FileDataList[0].ObjectType == EnumObjectType.File ? true : false;
                FileName = selectedFiles.FileDataList[0].Text.Value;
                // Keeps the first 16 characters of SaveTime; a shorter string makes the range
                // throw ArgumentOutOfRangeException.
                SaveTime = selectedFiles.FileDataList[0].SaveTime[..16];
                if (isFile)
                {
                    //ファイルの場合
                    FileTitle = "ファイル名";

                    // The type text comes from the extension; a name without an extension passes
                    // an empty string.
                    Type = FileType.GetFileTypeStringValue(System.IO.Path.GetExtension(selectedFiles.FileDataList[0].Text.Value));
                    TotalFileSize = SizeUnitUtil.GetSizeTextWithUnit(selectedFiles.FileDataList[0].Size);
                    DispTotalFileSize = true;
                    // The size is already known for a single file, so loading ends here and no
                    // fetch follows.
                    DispLoading = false;
                }
                else
                {
                    //フォルダの場合
                    FileTitle = "フォルダ名";

                    Type = "フォルダ";
                    DispTotalFileSize = false;
                    // The size stays hidden and loading stays on until GetTotalFileSizeAsync,
                    // triggered by FolderCount, finishes.
                    DispLoading = true;
                }
                var isEnableAutoDelete = selectedFiles.FileDataList[0].IsAutoDelete;
                // Only the state "1" counts as deletion in progress.
                var isAutoDeleting = selectedFiles.FileDataList[0].AutoDeleteState == "1";
                var autoDeleteDate = selectedFiles.FileDataList[0].AutoDeleteDate;

                SetAutoDeleteDate(isEnableAutoDelete, isAutoDeleting, autoDeleteDate);
                IsSingle = true;
                IsMultiple = false;
            }
            else if (selectedFiles.ResultAllCount > 1)
            {
                IsSingle = false;
                IsMultiple = true;

                DispAutoDelete = false;
                // Example: three selected items give "3ファイル選択中"; folders are included in the
                // count.
                ObjectCount = selectedFiles.ResultAllCount + "ファイル選択中";
                DispLoading = true;
            }
        }

        /// <summary>
        /// 選択ファイル容量取得処理
        /// </summary>
        private async void GetTotalFileSizeAsync()
        {
            // The window is looked up before the try block so the catch block can close it; the
            // last open PropertyWindow is taken.
            var window = Application.Current.Windows.OfType<Window>().LastOrDefault(w => w is Views.PropertyWindow);
            // Reset so that a new load does not add onto an earlier total.
            selectedFiles.TotalObjectSize = 0;
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            var connectSetting = new Core.Models.CipheredConnectSettingModel();
            try
            {
                connectSetting.Copy(connectSettingRepository.LoadDefault(""));
                // Items are handled one after another, and each folder's request is awaited before
                // the next item.
                for (var i = 0; i < selectedFiles.ResultAllCount; i++)
                {
                    // Cancellation is checked before each item, so closing the window stops the
                    // loop between requests.
                    Cts.Token.ThrowIfCancellationRequested();
                    if (selectedFiles.FileDataList[i].ObjectType == EnumObjectType.Folder)
                    {
                        // The security-folder check only picks the repository; both branches send
                        // the same request and add the same TotalFileSize field.
                        if (!IsSecuritySpaceObject(selectedFiles.FileDataList[i]))
                        {
                            var apiRepository = new FetchAllObjectInfoRepository();
                            var client = apiRepository.GetClient(connectSetting.InternetProtocol);
                            /* フォルダの場合はAPI呼び出しして、Totalfilesizeから値を取る。 */
                            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                            {
                                var metadata = await client.GetAsync(InjectionModel, selectedFiles.FileDataList[i].ObjectId,
                                    new FetchAllObjectInfoRequestModel
                                    {
                                        Limit = 0,
                                        Offset = 0,
                                        Kind = 0
                                    }, Cts.Token, 3600);
                                // The sum is added only after the awaited call returns, so an
                                // attempt that throws adds nothing.
                                selectedFiles.TotalObjectSize += metadata.TotalFileSize;
                            }, 3, 5, Cts.Token);
                        }
                        else
                        {
                            var apiRepository = new FetchSecurityFolderAllObjectInfoRepository();
                            var client = apiRepository.GetClient(connectSetting.InternetProtocol);
                            /* フォルダの場合はAPI呼び出しして、Totalfilesizeから値を取る。 */
                            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                            {
                                var metadata = await client.GetAsync(InjectionModel, selectedFiles.FileDataList[i].ObjectId,
                                    new FetchAllObjectInfoRequestModel
                                    {
                                        Limit = 0,
                                        Offset = 0,
                                        Kind = 0
                                    }, Cts.Token, 3600);
                                selectedFiles.TotalObjectSize += metadata.TotalFileSize;
                            }, 3, 5, Cts.Token);
                        }
                    }
                    else
                    {
                        // Files add their listed Size without a request.
                        selectedFiles.TotalObjectSize += selectedFiles.FileDataList[i].Size;
                    }
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                var message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                var dialogController = new MessageDialogController(InjectionModel);
                // Cancellation comes from closing the window, so no dialog is shown.
                if (e is OperationCanceledException)
                {
                    window.Close();
                    return;
                }
                else if (e is FileNotExistException || e is MessagePack.MessagePackSerializationException)
                {
                    // Failures while loading the settings file cause connectSetting to be saved as
                    // the default, and then the generic message is shown.
                    connectSettingRepository.SaveDefault(connectSetting, "");
                }
                else
                {
                    ApiErrorException apiErr = e as ApiErrorException;
                    if (apiErr != null)
                    {
                        // Unlike the preview window, the mapped message is shown as it is,
                        // including the generic one.
                        message = GenerateErrorMessage(apiErr);
                    }
                }
                // The dialog task is not awaited; the window closes and no total is shown.
                dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message);
                window.Close();
                return;
            }

            // Reached only when every selected item has been added to the total.
            TotalFileSize = SizeUnitUtil.GetSizeTextWithUnit(selectedFiles.TotalObjectSize);
            DispTotalFileSize = true;
            DispLoading = false;
        }

        /// <summary>
        /// セキュリティフォルダ判定処理
        /// </summary>
        /// <param name="fileData">FileData対象フォルダ</param>
        /// <returns>value1:セキュリティフォルダ value2:セキュリティフォルダ配下</returns>
        public static bool IsSecuritySpaceObject(IObjectItemModel fileData)
        {
            // In PC mode no item counts as a security-space object, so the regular folder-info
            // repository is used.
            if (CoreConstFactory.Const.APP_MODE == AppMode.PC)
            {
                return false;
            }
            else
            {
                // セキュリティフォルダ判定
                // セキュリティフォルダ判定①　
                //フォルダタイプがセキュリティフォルダ指定
                if (fileData.Type == FolderType.AutoBackUpFolder || fileData.Type == FolderType.Unknown)
                {
                    return true;
                }

                // セキュリティフォルダ判定②　
                //ストレージサブフォルダがセキュリティフォルダ指定
                if (fileData.StorageSubFolder == StorageSubFolderType.SecretFolder)
                {
                    return true;
                }

                // セキュリティフォルダ判定③
                // ObjectPathがnull or Empty
                if (string.IsNullOrWhiteSpace(fileData.ObjectPath))
                {
                    return false;
                }

                // セキュリティフォルダ判定④
                // ObjectPathにセキュリティフォルダが含まれる
                if (fileData.ObjectPath.Contains("//セキュリティフォルダ"))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 自動削除関係情報設定処理
        /// </summary>
        /// <param name="isEnableAutoDelete">自動削除対象フォルダ</param>
        /// <param name="isAutoDeleting">自動削除対象ファイル/フォルダ</param>
        /// <param name="autoDeleteDate">自動削除予測日</param>
        private void SetAutoDeleteDate(bool isEnableAutoDelete, bool isAutoDeleting, string autoDeleteDate)
        {
            // There are three outcomes: auto-delete disabled hides the row; deletion in progress
            // shows "削除処理中" with IsDeleting on; otherwise the date is shown, or "－" when it is
            // empty.
            if (isEnableAutoDelete)
            {
                DispAutoDelete = true;
                if (isAutoDeleting)
                {
                    IsDeleting = true;
                    AutoDeleteDate = "削除処理中";
                }
                else
                {
                    IsDeleting = false;
                    if (!string.IsNullOrEmpty(autoDeleteDate))
                    {
                        // Keeps the first 10 characters of the date; a shorter string makes the
                        // range throw ArgumentOutOfRangeException.
                        AutoDeleteDate = autoDeleteDate[..10];
                    }
                    else
                    {
                        AutoDeleteDate = "－";
                    }
                }
            }
            else
            {
                DispAutoDelete = false;
            }
        }
        /// <summary>
        /// エラーメッセージ作成
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <returns></returns>
        private static MessagesForUsers GenerateErrorMessage(ApiErrorException ex)
        {
            // Every status code and XFBS error code except NotFound and the listed conflicts falls
            // back to the generic message E_COMMON_090012.
            switch (ex.StatusCode)
            {
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.Unauthorized:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                case HttpStatusCode.NotFound:
                    // A missing item gets the specific not-found message, which
                    // GetTotalFileSizeAsync shows directly.
                    return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                case HttpStatusCode.MethodNotAllowed:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                case HttpStatusCode.Forbidden:
                case HttpStatusCode.PaymentRequired:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                case HttpStatusCode.Conflict:
                    // For Conflict, the message depends on the server's XFBS error code.
                    switch (ex.XFBSErrorCode)
                    {
                        case Exceptions.XFBSErrorCode.Code06h: /* 外部控制により、処理を中断 */
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case Exceptions.XFBSErrorCode.Code07h: /* 制限エラー */
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case Exceptions.XFBSErrorCode.Code09h: /* スーパーユーザ認証済みではないのでログイン失敗している。 */
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case Exceptions.XFBSErrorCode.Code1Fh: /* ファイルロックされている */
                            // A locked file maps to the preview-failure message in this window as
                            // well.
                            return MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗;
                        case Exceptions.XFBSErrorCode.Code41h: /* 異常な場所 (オブジェクトがあるべき場所ではない。
                                                                * もしくは、対処の方法上あるべき場所にないが、
                                                                * 特別な対処が必要な場所
                                                                * (例えば、アクションの途中で短時間だけ置かれる場所など)。 */
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case Exceptions.XFBSErrorCode.Code72h: /* 状態不正（プレビュー作成中） */
                            // The preview-in-progress state gets its own message here, the same as
                            // in the preview window.
                            return MessagesForUsers.MESSAGE_CODE_404_05;
                        case Exceptions.XFBSErrorCode.Code73h: /* 状態不正（プレビュー作成エラー） */
                            return MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗;
                        default:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    };
                // A 503 Service Unavailable response gets the same generic message as any unlisted
                // status.
                case HttpStatusCode.ServiceUnavailable:/* ライセンスエラーは 503を返す。 */
                default:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            }
        }
    }
}
