/*
 * Drives the file detail window for one selected object. When the view raises its Loaded command,
 * it takes the main window's view model and injection settings, loads the default connection
 * settings, and requests the object's details from a client chosen by protocol and by whether the
 * object path lies outside the security folder. The response fills the bindable properties: a
 * preview bitmap from inline base64 or a URL download, file name, type, trimmed save time, size, a
 * display path rewritten for security-folder and backup locations, flags, auto-delete state and
 * comma-joined tags. One CancellationTokenSource, created on load and cancelled and disposed by
 * the close command, is shared by the fetch and the preview download. Caught failures are logged,
 * mapped to a user message and end by closing the window, and a cancellation closes it without a
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using MessagePack;
using Prism.Mvvm;
using Reactive.Bindings;

namespace GalmeRen.ViewModels
{
    using GalmeRen.API.Models;
    using GalmeRen.API.Models.FileSystemObject;
    using GalmeRen.API.Repositories.UnApi;
    using GalmeRen.API.Utils;
    using GalmeRen.Controllers.MessageDialog;
    using GalmeRen.Core.Const;
    using GalmeRen.Core.Models;
    using GalmeRen.Core.Repositories;
    using GalmeRen.Core.Utils;
    using GalmeRen.Exceptions;
    using GalmeRen.UserControls.FolderList.InterFace;
    using GalmeRen.UserControls.FolderList.Models;
    using FolderModel = GalmeRen.UserControls.FolderList.Models.FolderModel;
    using GalmeRen.UserControls.FolderList.ViewModels;

    /// <summary>
    /// ファイル詳細情報ウィンドウVM
    /// </summary>
    public class FileDetailWindowViewModel : BindableBase
    {
        #region メンバ変数

        /// <summary>
        /// 接続設定モデル
        /// </summary>
        private CipheredConnectSettingModel connectSetting;

        /// <summary>
        /// 選択ファイルモデル
        /// </summary>
        private readonly ObjectItemModel selectedFile;

        /// <summary>
        /// ダイアログコントローラー
        /// </summary>
        private MessageDialogController dialogController;

        /// <summary>メインウィンドウのデータコンテキスト</summary>
        private MainWindowViewModel dataContext;

        #endregion メンバ変数

        #region プロパティ

        /// <summary>共通注入モデル</summary>
        [Unity.Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        private string fileName = "";

        /// <summary>ファイル名</summary>
        public string FileName
        {
            get { return this.fileName; }
            set
            {
                _ = SetProperty(ref this.fileName, value);
            }
        }

        private string type;

        /// <summary>種別</summary>
        public string Type
        {
            get { return this.type; }
            set
            {
                _ = SetProperty(ref this.type, value);
            }
        }

        private string saveTime = "";

        /// <summary>保存日時</summary>
        public string SaveTime
        {
            get { return this.saveTime; }
            set
            {
                _ = SetProperty(ref this.saveTime, value);
            }
        }

        private string fileSize;

        /// <summary>ファイルサイズ</summary>
        public string FileSize
        {
            get { return this.fileSize; }
            set
            {
                _ = SetProperty(ref this.fileSize, value);
            }
        }

        private string filePath;

        /// <summary>ファイルパス</summary>
        public string FilePath
        {
            get { return this.filePath; }
            set
            {
                _ = SetProperty(ref this.filePath, value);
            }
        }

        private string autoDeleteDate;

        /// <summary>自動削除</summary>
        public string AutoDeleteDate
        {
            get { return this.autoDeleteDate; }
            set
            {
                _ = SetProperty(ref this.autoDeleteDate, value);
            }
        }

        private bool dispAutoDelete = false;

        /// <summary>自動削除ラベル表示</summary>
        public bool DispAutoDelete
        {
            get { return dispAutoDelete; }
            set
            {
                _ = SetProperty(ref this.dispAutoDelete, value);
            }
        }

        private bool isDeleting = false;

        /// <summary>自動削除中</summary>
        public bool IsDeleting
        {
            get { return this.isDeleting; }
            set
            {
                _ = SetProperty(ref this.isDeleting, value);
            }
        }

        private bool isShare = false;

        /// <summary>共有</summary>
        public bool IsShare
        {
            get { return this.isShare; }
            set
            {
                _ = SetProperty(ref this.isShare, value);
            }
        }

        private bool isAttached = false;

        /// <summary>添付</summary>
        public bool IsAttached
        {
            get { return this.isAttached; }
            set
            {
                _ = SetProperty(ref this.isAttached, value);
            }
        }

        private bool isAutoDelete = false;

        /// <summary>自動削除</summary>
        public bool IsAutoDelete
        {
            get { return this.isAutoDelete; }
            set
            {
                _ = SetProperty(ref this.isAutoDelete, value);
            }
        }

        private bool isViewOnly = false;

        /// <summary>閲覧専用</summary>
        public bool IsViewOnly
        {
            get { return this.isViewOnly; }
            set
            {
                _ = SetProperty(ref this.isViewOnly, value);
            }
        }

        private string tags = "";

        /// <summary>タグ</summary>
        public string Tags
        {
            get { return tags; }
            set
            {
                _ = SetProperty(ref this.tags, value);
            }
        }

        private bool dispTag = false;

        /// <summary>タグ表示</summary>
        public bool DispTag
        {
            get { return dispTag; }
            set
            {
                _ = SetProperty(ref this.dispTag, value);
            }
        }

        /// <summary>プレビュー画像</summary>
        public ReactivePropertySlim<BitmapImage> PreviewImage { get; set; } = new();

        /// <summary>Loadedイベントコマンド</summary>
        public ReactiveCommand OnLoadedCommand { get; } = new();

        private string title = string.Empty;

        /// <summary>タイトル</summary>
        public string Title
        {
            get { return title; }
            set
            {
                _ = SetProperty(ref this.title, value);
            }
        }

        /// <summary>ファイル詳細画面で「閉じる」ボタン押下イベント</summary>
        public ReactiveCommand CloseWindowCommand { get; } = new();

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// ファイル詳細情報ウィンドウ VM コンストラクタ
        /// </summary>
        /// <param name="itemData">選択したアイテム情報</param>
        /// <param name="previewWindowList">プレビューウィンドウリスト</param>
        public FileDetailWindowViewModel(IObjectItemModel itemData, Dictionary<string, Window> previewWindowList)
        {
            // Direct cast, so an IObjectItemModel that is not an ObjectItemModel throws
            // InvalidCastException here, before any command is wired.
            this.selectedFile = (ObjectItemModel)itemData;
            // Nothing is fetched in the constructor because the main window view model and
            // InjectionModel are only read when the view reports Loaded.
            this.OnLoadedCommand.Subscribe(_ => this.OnLoadedAction());
            // The dictionary passed to the constructor is captured here, so closing removes the
            // entry from that same collection.
            this.CloseWindowCommand.Subscribe(_ => this.OnClosedAction(previewWindowList));
        }

        #endregion コンストラクタ

        #region メソッド

        /// <summary>
        /// ファイル詳細情報ウィンドウ Loadedイベントハンドラ
        /// </summary>
        private void OnLoadedAction()
        {
            // メインウインドウVM取得
            this.dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;

            // 共通注入設定の取得
            InjectionModel = this.dataContext.InjectionModel;

            // A fresh source per load, read by GetFileDetailInfoAsync and PreviewImageDownload and
            // cancelled and disposed by OnClosedAction, so Loaded must run before the close
            // command.
            Cts = new System.Threading.CancellationTokenSource();

            // Fire-and-forget async void call: it is not awaited, and its exceptions are handled
            // by its own catch block, which may close the window.
            GetFileDetailInfoAsync();
        }

        /// <summary>
        /// プレビューウィンドウ 起動/閉じる
        /// </summary>
        /// <param name="previewWindowList">プレビューウィンドウリスト</param>
        private void OnClosedAction(Dictionary<string, Window> previewWindowList)
        {
            // ObjectIdをKeyとしてプレビューウィンドウオブジェクトを削除
            _ = previewWindowList.Remove(this.selectedFile.ObjectId);

            // Cancelling before disposing lets a fetch or download still waiting on the token
            // stop, which routes it to the OperationCanceledException path that closes the window
            // without a dialog.
            this.Cts.Cancel();
            this.Cts.Dispose();
        }

        /// <summary>
        /// ファイル詳細情報を取得する
        /// </summary>
        private async void GetFileDetailInfoAsync()
        {
            // 親ウィンドウの参照を取得し設定
            var parentWindow = Application.Current.Windows.OfType<Window>()
                               .LastOrDefault(w => w is Views.FileDetailWindow);
            // Created before the try block so the catch block can show a dialog with it, and the
            // catch also closes parentWindow, the last FileDetailWindow found in
            // Application.Current.Windows.
            this.dialogController = new MessageDialogController(InjectionModel);

            // 接続設定情報読み込み
            CipheredConnectSettingModelRepository connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            // A new instance exists before LoadDefault runs, so the catch block still has an
            // object to save if loading the settings file throws.
            this.connectSetting = new CipheredConnectSettingModel();

            try
            {
                // Copies the loaded defaults into the instance; if LoadDefault throws,
                // connectSetting stays as constructed.
                connectSetting.Copy(connectSettingRepository.LoadDefault());

                bool isOnline = false;

                // セキュリティフォルダ配下以外の場合はオンラインとして扱う
                if (!string.IsNullOrEmpty(this.selectedFile.ObjectPath))
                {
                    // An empty path or one containing the security-folder marker stays offline;
                    // for example "//share/a.txt" is online, while "//セキュリティフォルダ/a.txt" is not.
                    if (!this.selectedFile.ObjectPath.Contains("//セキュリティフォルダ"))
                    {
                        isOnline = true;
                    }
                }

                // Stops before any request if the window was already closed.
                Cts.Token.ThrowIfCancellationRequested();
                // Both the transport (InternetProtocol) and the online/offline flavour of the
                // details API are chosen here; the client is then reused by every attempt of the
                // retry helper below.
                GetObjectDetailWrapperClient? client = SecurityOnlineFactory.GetObjectDetailInfoClient(connectSetting.InternetProtocol, isOnline);
                // Everything from the request to filling the properties runs inside the retry
                // delegate, so a `return` in it leaves only the delegate, not the method, and no
                // exception reaches the catch below.
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                   FileDetailInfoResponseBaseModel? response = await client.GetObjectDetailInfo(InjectionModel, selectedFile.ObjectId);

                   // （RESTAPI)プレビュー画像を取得する
                   BitmapImage bmpImg;
                   // An inline base64 preview takes precedence over a preview URL; if both are
                   // empty, no preview is shown but the remaining fields are still filled.
                   if (!string.IsNullOrEmpty(response.Preview_base64))
                   {
                       // レスポンスのbase64文字列を、byte[]に変換し、BitmapImageに設定
                       byte[] bytes = Convert.FromBase64String(response.Preview_base64);

                       // CreateBitmapメソッド呼び出し
                       bmpImg = FolderModel.CreateBitmap(bytes, true);

                       // bmpImgがnullの場合は、エラーメッセージ表示。
                       if (bmpImg == null)
                       {
                           this.dialogController = new MessageDialogController(InjectionModel);
                           this.dialogController.ShowDialogAndWriteLog(dataContext.DialogService, MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗);
                           // Leaves the delegate before any detail property is set, so the window
                           // stays open with only its initial values after the dialog.
                           return;
                       }

                       // Setting Value on the ReactivePropertySlim is what pushes the bitmap to
                       // the view binding.
                       PreviewImage.Value = bmpImg;
                   }
                   else
                   {
                       // プレビューURLから取得する場合の処理
                       var previewUrl = response.PreviewUrl;
                       if (!string.IsNullOrEmpty(previewUrl))
                       {
                           // プレビュー画像をダウンロードし、PreviewImageに設定
                           bool IsPreviewImageGenerated = await PreviewImageDownload(previewUrl, Cts.Token);
                           // False covers both a download with no stream and a stream that
                           // CreateBitmap could not turn into an image.
                           if (!IsPreviewImageGenerated)
                           {
                               this.dialogController = new MessageDialogController(InjectionModel);
                               this.dialogController.ShowDialogAndWriteLog(dataContext.DialogService, MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定);
                               // As above, a failed download leaves the window open with empty
                               // fields. The message is E_COMMON_090007, not
                               // E_PROJ0000_100001.
                               return;
                           }
                       }
                   }

                   // The window title is the main window title, a full-width space, then the file
                   // name from the response.
                   Title = Application.Current.MainWindow.Title + "　" + response.FileName;
                   FileName = response.FileName;
                   // Only the extension decides the type text; "report.pdf" passes ".pdf", and a
                   // name without an extension passes an empty string.
                   Type = FileType.GetFileTypeStringValue(System.IO.Path.GetExtension(response.FileName));
                   // Keeps the first 16 characters of the server timestamp; a shorter string makes
                   // this range throw ArgumentOutOfRangeException.
                   SaveTime = response.SaveTime[..16];
                   // SizeUnitUtil turns the raw size into text with a unit.
                   FileSize = SizeUnitUtil.GetSizeTextWithUnit(response.FileSize);
                   if (isOnline)
                   {
                       // Drops the file name to show only the containing folder, e.g.
                       // "//share/docs/a.txt" becomes "//share/docs"; a path with no '/' makes
                       // LastIndexOf return -1 and the range throw.
                       FilePath = response.FilePath[..response.FilePath.LastIndexOf('/')];
                   }
                   else
                   {
                       string loginId = "";
                       // Offline paths are first rewritten from the server layout to the folder
                       // names the user sees in the GUI.
                       string userFilePath = ComposeClientFilePath(response.FilePath, response.AccountId, loginId);
                       // As in the online case, the last segment (the file name) is cut off,
                       // leaving the folder path.
                       FilePath = userFilePath[..userFilePath.LastIndexOf('/')];
                   }
                   // Sets DispAutoDelete, IsDeleting and AutoDeleteDate together from the three
                   // auto-delete fields.
                   SetAutoDeleteDate(response.IsEnableAutoDelete, response.IsAutoDeleting, response.AutoDeleteDate);
                   IsShare = response.IsShared;
                   IsAttached = response.IsAttached;
                   IsAutoDelete = response.IsEnableAutoDelete;
                   IsViewOnly = response.IsViewOnly;
                   // With no tags, DispTag and Tags keep their initial false and empty values, so
                   // the tag row stays hidden.
                   if (response.Tags.Count > 0)
                   {
                       DispTag = true;
                       List<string> tagsList = [];
                       foreach (SecurityTagModel tag in response.Tags)
                       {
                           tagsList.Add(tag.TagName);
                       }
                       // Tag names keep the response order and are joined with a comma and space,
                       // e.g. tags A and B give "A, B".
                       Tags = string.Join(", ", tagsList);
                   }
                }, token: Cts.Token);
            }
            catch (Exception ex)
            {
                // 例外内容をログ出力する
                LogSingleton.Instance.Error(ex);
                // The default message, replaced only for ApiErrorException; every other
                // non-cancellation exception shows it.
                MessagesForUsers message = MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗;
                if (ex is OperationCanceledException)
                {
                    // Cancellation comes from the close command, so the window is closed without
                    // showing any dialog.
                    parentWindow.Close();
                    return;
                }
                else if (ex is FileNotExistException || ex is MessagePackSerializationException)
                {
                    // Missing or unreadable settings are repaired by writing the in-memory
                    // connectSetting, a freshly constructed instance unless Copy completed, back
                    // as the default; the dialog and close below still run.
                    connectSettingRepository.SaveDefault(this.connectSetting);
                }
                else if (ex is ApiErrorException apiErr)
                {
                    // Maps HTTP status and XFBS error code to the message; see
                    // GenerateErrorMessage.
                    message = GenerateErrorMessage(apiErr);
                }

                // 上記以外の場合はエラーメッセージ表示して、ファイル詳細画面を終了する。
                this.dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message);
                // Every caught exception other than cancellation ends with the dialog and then
                // closes the detail window.
                parentWindow.Close();
            }
        }

        /// <summary>
        /// プレビュー画像を、imgUrlからダウンロードし、PreviewImageにセットする
        /// </summary>
        /// <param name="imgUrl">プレビュー画像のURL</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>プレビュー画像を設定できた場合true</returns>
        private async Task<bool> PreviewImageDownload(string imgUrl, System.Threading.CancellationToken? token = null)
        {
            try
            {
                // Cancellation is checked on the instance's Cts before the client is built, while
                // the token parameter is what the retry helper receives.
                Cts.Token.ThrowIfCancellationRequested();
                // Depends on connectSetting already being loaded by GetFileDetailInfoAsync, since
                // its protocol selects the client.
                DownloadlImageFileClient client = new DownloadImageFileRepository().GetClient(this.connectSetting.InternetProtocol);
                client.UrlPath = imgUrl;
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    // The return value is discarded; the downloaded data is read afterwards from
                    // the client's MemoryStream and ByteImage properties.
                    _ = await client.GetAsync(InjectionModel);
                }, token: token);

                // A null MemoryStream is treated as "no image", and the caller shows
                // E_COMMON_090007. The bitmap itself is built from ByteImage.
                if (client.MemoryStream == null)
                {
                    return false;
                }

                // CreateBitmapメソッド呼び出し
                BitmapImage bmpImg = FolderModel.CreateBitmap(client.ByteImage, true);
                // A bitmap that cannot be built is reported to the caller the same way as a
                // missing stream.
                if (bmpImg == null)
                {
                    return false;
                }

                // The preview is set here rather than by the caller, so a true result means the
                // view already shows the image.
                PreviewImage.Value = bmpImg;
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// ユーザーが実際にGUI上で目にする「セキュリティフォルダ」or「手動バックアップ」or「自動バックアップ」配下のパスを作成する
        /// </summary>
        /// <param name="filePath">元のファイルのパス</param>
        /// <param name="fileDataAccountId">ファイルの所有者(アカウントID)</param>
        /// <param name="fileDataLoginId">ファイルの所有者(ログインID)</param>
        /// <returns>作成したファイルのパス</returns>
        private string ComposeClientFilePath(string filePath, string fileDataAccountId, string fileDataLoginId)
        {
            // 初期化
            string userPath = filePath;

            // セキュリティフォルダ配下のファイルではない場合
            if (!filePath.Contains("//セキュリティフォルダ"))
            {
                userPath = filePath;
            }
            // 手動バックアップ/【手動バックアップ】から始まるファイルの場合
            else if (filePath.Contains("//セキュリティフォルダ/【手動バックアップ】"))
            {
                // Manual-backup paths also contain the security-folder marker, so this branch must
                // be tested before the generic one below, which would otherwise rewrite them to
                // the automatic-backup layout.
                if (InjectionModel.IsAdmin)
                {
                    // 管理者アカウントがログインしている場合
                    if (InjectionModel.AccountId == fileDataAccountId)
                    {
                        // For an admin viewing their own file,
                        // "//セキュリティフォルダ/【手動バックアップ】/管理者フォルダ/x.txt" becomes
                        // "//手動バックアップ/管理者フォルダ(login)/x.txt" using the signed-in login ID.
                        userPath = filePath.Replace("//セキュリティフォルダ/【手動バックアップ】/管理者フォルダ",
                                                    $"//手動バックアップ/管理者フォルダ({InjectionModel.LoginId})");

                    }
                    // 利用者アカウントがログインしている場合
                    else
                    {
                        // For an admin viewing another account's file, the owner's login ID comes
                        // from the folder tree; if none is found, GetLoginId returns "" and the
                        // folder reads "利用者フォルダ()".
                        userPath = filePath.Replace("//セキュリティフォルダ/【手動バックアップ】/利用者フォルダ",
                                                    $"//手動バックアップ/利用者フォルダ({GetLoginId(fileDataAccountId)})");
                    }
                }
                else
                {
                    // A non-admin user only sees their own user folder, so the signed-in login ID
                    // is used regardless of the file's account.
                    userPath = filePath.Replace("//セキュリティフォルダ/【手動バックアップ】/利用者フォルダ",
                                                $"//手動バックアップ/利用者フォルダ({InjectionModel.LoginId})");
                }
            }
            // 自動バックアップ/配下の場合
            else if (!filePath.Contains("//自動バックアップ"))
            {
                // Reached for paths that contain the security-folder marker, no manual-backup
                // marker and no "//自動バックアップ"; only the leading marker text is replaced, the rest
                // of the path is kept.
                if (InjectionModel.IsAdmin)
                {
                    // 管理者アカウントがログインしている場合
                    if (InjectionModel.AccountId == fileDataAccountId)
                    {
                        // For example, an admin's own "//セキュリティフォルダ/a/b.txt" becomes
                        // "//自動バックアップ/管理者フォルダ(login)/a/b.txt".
                        userPath = filePath.Replace("//セキュリティフォルダ",
                                                    $"//自動バックアップ/管理者フォルダ({InjectionModel.LoginId})");
                    }
                    // 利用者アカウントがログインしている場合
                    else
                    {
                        userPath = filePath.Replace("//セキュリティフォルダ",
                                                    $"//自動バックアップ/利用者フォルダ({GetLoginId(fileDataAccountId)})");
                    }
                }
                else
                {
                    // 自動バックアップフォルダ以下は利用者毎にまとめるので、パスを絞る
                    userPath = filePath.Replace("//セキュリティフォルダ",
                                                "//自動バックアップ");
                }
            }

            // A path containing the security-folder marker and "//自動バックアップ" but no manual-backup
            // marker matches no rewrite branch and is returned unchanged.
            return userPath;
        }

        /// <summary>
        /// ファイルのアカウントIDから、ログインIDを取得する処理
        /// もしログインIDが取得できない場合は、空文字を返します
        /// </summary>
        /// <param name="accountId">アカウントID</param>
        /// <returns>ファイルのアカウントIDから取得したログインID</returns>
        private string GetLoginId(string accountId)
        {
            string loginId = "";

            // フォルダツリーの中から、アカウントIDが一致するログインIDを探す
            Dictionary<string, FolderTreeItemViewModel> objIdList = FolderModel.ObjectIdTreeItems;
            // The tree is read from FolderModel's static ObjectIdTreeItems; when it is null, the
            // empty string is returned.
            if (objIdList != null)
            {
                // The loop never breaks, so if several tree items carry the same account ID, the
                // login ID of the last match in enumeration order wins.
                foreach (KeyValuePair<string, FolderTreeItemViewModel> item in objIdList)
                {
                    if (string.IsNullOrEmpty(item.Value.AccountId))
                    {
                        continue;
                    }
                    else if (string.IsNullOrEmpty(item.Value.LoginId))
                    {
                        continue;
                    }
                    else if (item.Value.AccountId != accountId)
                    {
                        continue;
                    }

                    // Only items with both IDs set and a matching account ID reach this line.
                    loginId = item.Value.LoginId;
                }
            }

            return loginId;
        }

        /// <summary>
        /// 自動削除の有効化された日付を設定 <br />
        /// </summary>
        /// <param name="isEnableAutoDelete">isEnableAutoDelete</param>
        /// <param name="isAutoDeleting">isAutoDeleting</param>
        /// <param name="autoDeleteDate">autoDeleteDate</param>
        private void SetAutoDeleteDate(bool isEnableAutoDelete, bool isAutoDeleting, string autoDeleteDate)
        {
            // 自動削除されるかどうかの判定
            if (isEnableAutoDelete)
            {
                // The label is shown for any enabled auto-delete, whether deletion is in progress
                // or only scheduled.
                DispAutoDelete = true;

                // 自動削除のスケジューリング表示
                if (isAutoDeleting)
                {
                    IsDeleting = true;
                    // An in-progress deletion shows a fixed status text instead of a date.
                    AutoDeleteDate = "削除処理中";
                }
                else
                {
                    IsDeleting = false;

                    // 自動削除予定日を表示
                    if (!string.IsNullOrEmpty(autoDeleteDate))
                    {
                        // Keeps the first ten characters of the date string, the calendar-date
                        // part; a non-empty string shorter than ten throws
                        // ArgumentOutOfRangeException.
                        AutoDeleteDate = autoDeleteDate[..10];
                    }
                    else
                    {
                        // A scheduled deletion without a date shows a dash placeholder.
                        AutoDeleteDate = "－";
                    }
                }
            }
            else
            {
                // When disabled, only the label flag changes; IsDeleting and AutoDeleteDate keep
                // their earlier values.
                DispAutoDelete = false;
            }
        }

        /// <summary>
        /// API例外発生時に、エラーメッセージを生成
        /// </summary>
        /// <param name="ex">API例外</param>
        /// <returns>表示するエラーメッセージ</returns>
        private static MessagesForUsers GenerateErrorMessage(ApiErrorException ex)
        {
            // Only 404 and 409 are mapped. Every other status falls through to E_PROJ0000_100001.
            switch (ex.StatusCode)
            {
                // A missing object gives the same message that GetFileDetailInfoAsync shows when a
                // preview URL download yields no image.
                case System.Net.HttpStatusCode.NotFound:
                    return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;

                case System.Net.HttpStatusCode.Conflict:
                    // For 409, the XFBS error code picks the message. Several codes share a
                    // message, and unknown codes fall back to E_PROJ0000_100001.
                    return ex.XFBSErrorCode switch
                    {
                        XFBSErrorCode.ErrNoConnection => MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗,
                        XFBSErrorCode.ErrConnectionLost => MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生,
                        XFBSErrorCode.ErrBattery => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode.ErrDeleteLater => MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗,
                        XFBSErrorCode.ErrAuthentication => MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない,
                        XFBSErrorCode.ErrDiskFull => MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない,
                        XFBSErrorCode.ErrPathLengthLimmitation => MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定,
                        XFBSErrorCode.ErrDuplicate => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode.ErrPathInvalid => MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない,
                        _ => MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗,
                    };
            }
            return MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗;
        }

        /// <summary>
        /// Shared cancellation source; it is null until OnLoadedAction runs and is disposed by
        /// OnClosedAction, so it is only valid between those two calls.
        /// </summary>
        private System.Threading.CancellationTokenSource Cts;
        #endregion メソッド
    }
}
