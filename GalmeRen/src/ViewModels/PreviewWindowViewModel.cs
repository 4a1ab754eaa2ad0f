/*
 * Shows a paged image preview of one selected item in its own window, fetching page images from
 * the preview API in batches of LIMIT pages. Loading the window resolves the main window's view
 * model and connection settings, fetches the first batch and shows page 1. It then keeps fetching
 * later batches in the background while the user pages with Back and Next. Fetched pages collect
 * in pageList, indexed by page number behind a placeholder at index 0, and currentPage selects the
 * page that ShowPreview renders. One CancellationTokenSource ties the background fetching to the
 * window: closing cancels it, and any failure shows a dialog and closes the window.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.SubWindows.Models;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.Models;
using Prism.Mvvm;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Unity;

namespace GalmeRen.ViewModels
{
    public class PreviewWindowViewModel : BindableBase
    {
        /// <summary>
        /// プレビュー画面表示件数
        /// </summary>
        private const int LIMIT = 10;

        /// <summary>
        /// プレビューデータ提供API検索オフセット数
        /// </summary>
        private int offSet = 0;

        /// <summary>
        /// 表示対象プレビューページ
        /// </summary>
        private readonly PageList pageList = new();

        /// <summary>
        /// 現在表示中プレビューページ
        /// </summary>
        private int currentPage;

        /// <summary>
        /// プレビュー画像のBitmap
        /// </summary>
        public ReactivePropertySlim<BitmapImage> PreviewImage { get; set; } = new ReactivePropertySlim<BitmapImage>(null);

        /// <summary>
        /// 対象ファイル/フォルダ
        /// </summary>
        private readonly ObjectItemModel selectedFile;

        /// <summary>
        /// 「戻る」button表示/非表示
        /// </summary>
        public bool DispBackButton
        {
            get
            {
                return dispBackButton;
            }

            set
            {
                // SetProperty from Prism's BindableBase raises PropertyChanged only when the value
                // actually changes, so the paging handlers can write the same visibility again
                // without side effects.
                SetProperty(ref dispBackButton, value);
            }
        }

        /// <summary>
        /// 「次へ」button表示/非表示
        /// </summary>
        public bool DispNextButton
        {
            get
            {
                return dispNextButton;
            }

            set
            {
                SetProperty(ref dispNextButton, value);
            }
        }

        /// <summary>
        /// 画面読込中
        /// </summary>
        public bool DispLoading
        {
            get
            {
                // dispLoading starts as true, so the loading indicator shows from construction
                // until DispScreenAsync has rendered the first page.
                return dispLoading;
            }

            set
            {
                SetProperty(ref dispLoading, value);
            }
        }

        /// <summary>
        /// 「戻る」button表示/非表示(private)
        /// </summary>
        private bool dispBackButton = false;
        /// <summary>
        /// 「次へ」button表示/非表示(private)
        /// </summary>
        private bool dispNextButton = false;
        /// <summary>
        /// 画面読込中(private)
        /// </summary>
        private bool dispLoading = true;


        public string Title
        {
            get { return title; }
            // Stays empty until the first page is shown; DispScreenAsync then joins the main
            // window title and the item name.
            set { SetProperty(ref title, value); }
        }
        private string title = string.Empty;

        /// <summary>
        /// プレビュー取得時通信処理クライアント
        /// </summary>
        private FetchPreviewImageClient client;

        /// <summary>
        /// Parent画面DataContext
        /// </summary>
        private MainWindowViewModel dataContext;


        /// <summary>
        /// window
        /// </summary>
        private Window window;


        /// <summary>
        /// websocket通信用インジェクション.
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// 画面表示コントローラー
        /// </summary>
        private MessageDialogController dialogController;

        /// <summary>
        ///  OnLoadedイベントに対応するReactiveCommand
        /// </summary>
        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// ButtonClick（前へ）イベントに対応するReactiveCommand
        /// </summary>
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// ButtonClick（次へ）イベントに対応するReactiveCommand
        /// </summary>
        public ReactiveCommand OnClickNextButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Closedイベントに対応するReactiveCommand
        /// </summary>
        public ReactiveCommand CloseWindowCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Cancel
        /// </summary>
        private CancellationTokenSource Cts;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileData">选择文件</param>
        /// <param name="previewWindowList">Preview窗口</param>
        public PreviewWindowViewModel(IObjectItemModel fileData, Dictionary<String, Window> previewWindowList)
        {
            // The cast throws InvalidCastException for any IObjectItemModel implementation that is
            // not an ObjectItemModel.
            selectedFile = (ObjectItemModel)fileData;
            OnLoadedCommand.Subscribe(_ => OnLoadedAction());
            OnClickBackButtonCommand.Subscribe(_ => ShowPrevPageAction());
            OnClickNextButtonCommand.Subscribe(_ => ShowNextPageAction());
            // The dictionary is captured here so that the close handler can remove this window's
            // entry, which is keyed by the selected item's ObjectId.
            CloseWindowCommand.Subscribe(_ => OnClosedAction(previewWindowList));
        }

        /// <summary>
        /// Loadedイベント時処理
        /// </summary>
        private void OnLoadedAction()
        {
            // This assumes the main window's DataContext is a MainWindowViewModel; otherwise
            // dataContext is null and the next line throws. The injected InjectionModel is
            // replaced by the main view model's instance.
            dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            InjectionModel = dataContext.InjectionModel;
            // The last open PreviewWindow is taken as this view model's window; ShowPreview and
            // every error path close it.
            window = Application.Current.Windows.OfType<Window>().LastOrDefault(w => w is Views.PreviewWindow);
            // A new source is made for each load, and the finally block of DispScreenAsync
            // disposes it.
            Cts = new CancellationTokenSource();
            // This is async void and is not awaited, so the Loaded handler returns at once;
            // DispScreenAsync catches its own exceptions.
            DispScreenAsync();
        }

        /// <summary>
        /// Closedイベント
        /// </summary>
        /// <param name="previewWindowList">Preview窗口</param>
        private void OnClosedAction(Dictionary<String, Window> previewWindowList)
        {
            // The entry is removed before cancelling, so the item can open a new preview even if
            // Cancel throws.
            previewWindowList.Remove(selectedFile.ObjectId);
            // Once DispScreenAsync has finished, its finally block has disposed Cts and Cancel
            // throws ObjectDisposedException; that case is ignored because nothing is left to
            // cancel.
            try
            {
                Cts.Cancel();
            }
            catch (ObjectDisposedException)
            {
                // NOP
            }
        }

        /// <summary>
        /// ボタンクリック（前へ）時処理
        /// </summary>
        private void ShowPrevPageAction()
        {
            // The guard keeps currentPage at 1 or above. Example: from page 2, currentPage becomes
            // 1 and Next is shown, then the second check hides Back. On page 1 the page only
            // re-renders.
            if (currentPage > 1)
            {
                currentPage--;
                DispNextButton = true;
            }
            if (currentPage == 1)
            {
                DispBackButton = false;
            }
            ShowPreview();
        }

        /// <summary>
        /// ボタンクリック（次へ）時処理
        /// </summary>
        private void ShowNextPageAction()
        {
            // The bound is PageDataCount, which keeps growing while batches arrive. Example: with
            // 10 pages loaded, page 9 becomes 10, Back is shown and Next is hidden; the
            // DispScreenAsync loop can show Next again once more pages arrive.
            if (currentPage < pageList.PageDataCount)
            {
                currentPage++;
                DispBackButton = true;
            }
            if (currentPage == pageList.PageDataCount)
            {
                DispNextButton = false;
            }
            // This runs even when the page did not change, so the image is simply rendered again.
            ShowPreview();
        }

        /// <summary>
        /// プレビュー表示
        /// <returns>
        /// true:表示成功
        /// false:表示失敗
        /// </returns>
        /// </summary>
        private bool ShowPreview()
        {
            // The index equals the page number because slot 0 holds the placeholder added in
            // DispScreenAsync.
            byte[] prev = pageList.PageData[currentPage].Preview;
            // Missing or empty image data counts as a display failure. The dialog task is not
            // awaited and the window closes. Returning false keeps DispScreenAsync from showing
            // the content or fetching more pages.
            if (prev == null || prev.Length == 0)
            {
                dialogController = new MessageDialogController(InjectionModel);
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗);
                window.Close();
                return false;
            }
            BitmapImage bitmap = CreateBitmap(prev);
            // A null bitmap is handled the same way as empty data.
            if (bitmap == null)
            {
                dialogController = new MessageDialogController(InjectionModel);
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗);
                window.Close();
                return false;
            }
            // Assigning Value pushes the new bitmap to the bound image in the view.
            PreviewImage.Value = bitmap;

            return true;
        }

        /// <summary>
        /// BitmapImageの作成
        /// <param name="bytes">byteデータ取得</param>
        /// <param name="freezing">再利用するか否か</param>
        /// </summary>
        private static BitmapImage CreateBitmap(byte[] bytes, bool freezing = true)
        {
            using (var stream = new WrapperStream(new MemoryStream(bytes)))
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = stream;
                // OnLoad decodes the whole image during EndInit, so the bitmap stays usable after
                // the using block disposes the stream.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.EndInit();

                // Freezing makes the bitmap immutable, so WPF can use it from other threads;
                // freezing defaults to true.
                if (freezing && bitmap.CanFreeze)
                {
                    bitmap.Freeze();
                }
                return bitmap;
            }
        }

        /// <summary>
        /// 画面表示処理
        /// </summary>
        private async void DispScreenAsync()
        {
            // The repository and model are created outside the try block so the catch block can
            // write the settings back.
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            var connectSetting = new Core.Models.CipheredConnectSettingModel();
            try
            {
                connectSetting.Copy(connectSettingRepository.LoadDefault(""));
                var apiRepository = new FetchPreviewImageRepository();
                // The client is picked by the protocol in the connection settings, and every
                // GetPreviewDataAsync call uses it.
                client = apiRepository.GetClient(connectSetting.InternetProtocol);

                offSet = 0;

                // The placeholder lets page numbers index the list directly. After a first batch
                // of pages 1 to 10, the list holds 11 entries and PageDataCount is 10.
                pageList.PageData.Add(null);

                var nextPage = await GetPreviewDataAsync(Cts.Token);

                currentPage = 1;
                // If showing fails, the window is already closing, and the loop below is skipped.
                bool showSuccess = ShowPreview();
                if (showSuccess)
                {
                    DispLoading = false;
                    // A full-width space separates the main window title from the item name.
                    Title = Application.Current.MainWindow.Title + "　" + selectedFile.Text.Value;
                    DispBackButton = false;
                    /* 「次へ」表示/非表示 */
                    DispNextButton = pageList.PageDataCount > 1;

                    // Each pass moves the offset by LIMIT, so requests use offsets 0, 10, 20 and
                    // so on, until the API reports no next page or closing the window cancels the
                    // token.
                    while (nextPage)
                    {
                        offSet += LIMIT;
                        nextPage = await GetPreviewDataAsync(Cts.Token);
                        // This compares against the count from before the batch. Example: after
                        // the first batch of 10 the user is on page 10 with Next hidden; the
                        // second batch raises the count to 20, 20 − 10 = 10 matches, and Next
                        // appears again.
                        if (currentPage == pageList.PageDataCount - LIMIT)
                        {
                            DispNextButton = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                MessagesForUsers message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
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
                    // Exceptions that are not ApiErrorException keep the generic message, for
                    // example a FormatException from an unparsable page number or Base64 text.
                    ApiErrorException apiErr = e as ApiErrorException;
                    if (apiErr != null)
                    {
                        message = GenerateErrorMessage(apiErr);
                        // When an API error maps to the generic message, this window shows the
                        // preview-failure message at error level instead and only logs the generic
                        // text. So Conflict codes 07h and 09h reach the user as a preview failure.
                        if (message == MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生)
                        {
                            string dialogTitle = Application.Current.MainWindow.Title;
                            LogSingleton.Instance.Error(message.GenerateMessage());
                            MessagesForUsers messageForUsers = MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗;
                            dialogController.ShowDialog(
                                dataContext.DialogService,
                                messageForUsers.MessageId(),
                                dialogTitle,
                                messageForUsers.GenerateMessage(),
                                messageForUsers.ShouldShowDoNotRedisplayCheckBox(),
                                Const.MessageDialogLevel.Error,
                                messageForUsers.ButtonType());
                            window.Close();
                            return;
                        }
                    }
                }
                // The dialog task is not awaited, and the window closes right after.
                dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message);
                window.Close();
            }
            finally
            {
                // This runs on every exit, including the early returns, which is why
                // OnClosedAction must tolerate a disposed source.
                Cts.Dispose();
            }
        }

        /// <summary>
        /// プレビューデータ取得処理
        /// </summary>
        /// <param name="token">キャンセル</param>
        /// <returns>次ページ有無</returns>
        private async Task<bool> GetPreviewDataAsync(CancellationToken? token)
        {
            FetchPreviewImageResponseModel response = null;
            // The token is checked before each batch is requested and is also passed to the retry
            // helper.
            token?.ThrowIfCancellationRequested();

            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
            {
                // Each call asks for LIMIT pages starting at offSet, which DispScreenAsync
                // advances between calls.
                response = await client.DownloadPreviewImageAsync(InjectionModel, selectedFile.ObjectId, new FetchPreviewImageRequestModel()
                {
                    Limit = LIMIT,
                    Offset = offSet
                });
            }, 3, 5, token);

            // PageNo is parsed as an int and Preview_base64 is decoded; either one throws
            // FormatException on bad input, and DispScreenAsync turns that into the generic
            // message.
            foreach (var page in response.PreviewPages)
            {
                var pageData = new PageData
                {
                    PageNo = int.Parse(page.PageNo),
                    Preview = Convert.FromBase64String(page.Preview_base64)
                };
                // Inserting at PageNo puts each page at its own index only while pages arrive in
                // ascending order without gaps. Example: [placeholder, p1..p10] receives page 11
                // at index 11, which appends it.
                pageList.PageData.Insert(pageData.PageNo, pageData);
            }
            // The count leaves out the placeholder at index 0.
            pageList.PageDataCount = pageList.PageData.Count - 1;

            // Only the value 1 means more pages; any other value ends the fetch loop.
            return response.NextPage == 1;
        }

        /// <summary>
        /// エラーメッセージ作成
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <returns></returns>
        private static MessagesForUsers GenerateErrorMessage(ApiErrorException ex)
        {
            // Maps API failures to user messages; any status or error code not listed here falls
            // back to the generic message E_COMMON_090012.
            switch (ex.StatusCode)
            {
                case System.Net.HttpStatusCode.NotFound:
                    // A missing item gets a specific message, which DispScreenAsync shows
                    // unchanged.
                    return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;

                case System.Net.HttpStatusCode.Conflict:
                    // For Conflict, the message depends on the server's XFBS error code.
                    switch (ex.XFBSErrorCode)
                    {
                        case Exceptions.XFBSErrorCode.Code07h:  /* 制限エラー */
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case Exceptions.XFBSErrorCode.Code09h:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case Exceptions.XFBSErrorCode.Code1Fh:  /* ファイルロックされている */
                            return MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗;
                        case Exceptions.XFBSErrorCode.Code6Eh:  /* 該当データ無し（10）*/
                        case Exceptions.XFBSErrorCode.Code6Fh:  /* 状態不正（30）*/
                        case Exceptions.XFBSErrorCode.Code74h:  /* 状態不正(移動開始時指定コピー先ファイル) */
                            return MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗;
                        case Exceptions.XFBSErrorCode.Code72h: /* 状態不正（プレビュー作成中） */
                            // Preview still being generated gets its own message, which
                            // DispScreenAsync shows unchanged because it is not the generic one.
                            return MessagesForUsers.MESSAGE_CODE_404_05;
                        case Exceptions.XFBSErrorCode.Code73h: /* 状態不正（プレビュー作成エラー） */
                            return MessagesForUsers.E_PROJ0000_100001__プレビュー__プレビュー表示失敗;
                        default:/* 他エラーは「予期せぬエラーが発生」メッセージを返す */
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    }
                default:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            }
        }
    }
}
