/*
 * Shows a confirmation before a move and records the user's choice on the shared folder session's
 * paste model. The constructor captures the current dispatcher, takes InjectionModel from the main
 * window's MainWindowViewModel and fetches the FolderModel for it, so the main window and its data
 * context must exist before construction. OnDialogOpened takes a CheckBoxMessageDialogHelper under
 * "DoNotShowNextTimeParam" and displays its message. OK copies the checkbox into
 * PasteModel.IsVisibleToNext, calls the helper's SetDoNotShowNextTime when the box is ticked, and
 * closes with Yes. Cancel sets FileSaveType.Cancel and closes with No.
 */
using Microsoft.Win32;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Media.Imaging;
using Unity;

using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;

using GalmeRen.API.Models;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.UserControls.MessageDialog.Models;
using GalmeRen.Utils;
using GalmeRen.Utils.Helpers;
using GalmeRen.ViewModels;

namespace GalmeRen.UserControls.Move.ViewModels
{
    /// <summary>
    /// 移動確認ダイアログ用のViewModel
    /// </summary>
    public class MoveWarningConfirmDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// システム内変数: フォルダモデル
        /// </summary>
        FolderModel folderModel;
        /// <summary>
        /// システム内変数: イベントアグリゲータ
        /// </summary>
        IEventAggregator eventAggregator;
        /// <summary>
        /// システム内変数: 親ウィンドウディスパッチャ
        /// </summary>
        System.Windows.Threading.Dispatcher dispatcher;

        /// <summary>
        /// 注入モデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        // ウインドウを閉じる際に発火させるイベント。
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// ダイアログタイトル
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// システム内変数: メッセージダイアログモデル
        /// </summary>
        private MessageDialogModel _model = new MessageDialogModel();

        /// <summary>
        /// システム内変数: デタッチ用
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// プロパティ: 接続設定
        /// </summary>
        public CipheredConnectSettingModel ConnectSetting = new CipheredConnectSettingModel();

        /// <summary>
        /// インフォメーションアイコン画像
        /// </summary>
        public ReactivePropertySlim<BitmapSource> IconImage { get; } = new ReactivePropertySlim<BitmapSource>();

        /// <summary>
        /// メッセージ
        /// </summary>
        public ReactivePropertySlim<string> Message { get; } = new ReactivePropertySlim<string>();

        /// <summary>
        /// 次回有効フラグ
        /// </summary>
        public ReactivePropertySlim<bool> IsDisplayToNext { get; set; } = new ReactivePropertySlim<bool>(false);

        /// <summary>
        /// OKボタン押下通知
        /// </summary>
        public ReactiveCommand OnClickOKCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Cancelボタン押下通知
        /// </summary>
        public ReactiveCommand OnClickCancelCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// システム内変数: メインウィンドウデータコンテキスト
        /// </summary>
        private MainWindowViewModel dataContext = null;
        /// <summary>
        /// システム内変数: メッセージダイアログコントローラ
        /// </summary>
        private MessageDialogController messageDialogController = null;
        /// <summary>
        /// システム内変数: ヘルパ
        /// </summary>
        private CheckBoxMessageDialogHelper checkboxHelper = null;
        /// <summary>
        /// システム内フラグ: ダイアログを閉じていいかの判定
        /// </summary>
        private bool canCloseDialog = true;

        /// <summary>
        /// システム内メソッド: コンストラクタ
        /// </summary>
        public MoveWarningConfirmDialogViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            #region [システム内関数: 購読設定]

            // バインド
            IconImage.Subscribe(x => _model.IconImage = x).AddTo(_disposables);
            // These subscriptions copy the displayed values into _model. They are kept in
            // _disposables, which OnDialogClosed disposes.
            Message.Subscribe(x => _model.Message = x).AddTo(_disposables);

            // OKボタン押下イベント
            OnClickOKCommand.Subscribe(OnClickOKButton).AddTo(_disposables);

            // Cancelボタン押下通知
            OnClickCancelCommand.Subscribe(OnClickCancelButton).AddTo(_disposables);

            #endregion

            // メインウィンドウのディスパッチャを保持する（非同期処理などで使用する）
            dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // イベント集約状態を保持
            this.eventAggregator = eventAggregator;

            // 親ウィンドウの注入情報を取得
            dataContext = System.Windows.Application.Current.MainWindow.DataContext as MainWindowViewModel;
            // The as-cast yields null if the main window's data context is another type, and this
            // line then throws. Reusing the main window's injection model means the controller and
            // the folder model below share one instance.
            InjectionModel = dataContext.InjectionModel;

            // メッセージダイアログレスポンスコントローラ初期化
            messageDialogController = new MessageDialogController(InjectionModel);

            // セッションフォルダ状態を取得
            folderModel = FolderModel.GetInstance(this.eventAggregator, InjectionModel, dialogService);
        }

        /// <summary>
        /// メソッド: Prismインターフェイス: ダイアログを閉じていいか
        /// </summary>
        /// <returns></returns>
        public bool CanCloseDialog()
        {
            // canCloseDialog is set to true at initialisation and never changed in this class, so
            // closing is always allowed.
            return canCloseDialog;
        }

        /// <summary>
        /// 開くダイアログ情報を渡す
        /// </summary>
        /// <param name="parameters"></param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The title is copied from the main window's title each time the dialog opens.
            Title = System.Windows.Application.Current.MainWindow.Title;
            IconImage.Value = new BitmapImage(new Uri("pack://application:,,,/Resources/Dialog/info.png", UriKind.Absolute));

            // ユーザー設定ヘルパ取得
            checkboxHelper = parameters.GetValue<CheckBoxMessageDialogHelper>("DoNotShowNextTimeParam");

            // 確認事項を表示
            Message.Value = checkboxHelper.MessageForDisplay;
        }

        /// <summary>
        /// メッセージダイアログを閉じる際の処理
        /// </summary>
        public void OnDialogClosed()
        {
            // Disposing ends the property and command subscriptions, so the buttons no longer
            // reach their handlers after the dialog closes.
            _disposables.Dispose();
        }

        /// <summary>
        /// OKボタンを押下時の処理
        /// </summary>
        /// <param name="obj"></param>
        void OnClickOKButton(object obj)
        {
            // The model update, the helper call and the close all run inside this try. A failure
            // in either of the first two skips the normal close here, and ExceptionProcess closes
            // the dialog instead.
            try
            {
                // 次回も表示するフラグをモデルへ設定
                folderModel.PasteModel.IsVisibleToNext = IsDisplayToNext.Value;

                // チェックの場合は今後メッセージを表示しない
                if (IsDisplayToNext.Value)
                {
                    // The helper is called only when the box is ticked. An unticked box leaves any
                    // stored setting as it is.
                    checkboxHelper.SetDoNotShowNextTime();
                }

                // ダイアログを閉じる
                RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
            }
            catch (Exception ex)
            {
                // ExceptionProcess also closes with Yes, so the result alone does not tell the
                // caller that the OK handling failed.
                ExceptionProcess(ex);
            }
        }

        /// <summary>
        /// Cancelボタンを押下時の処理
        /// </summary>
        /// <param name="obj"></param>
        void OnClickCancelButton(object obj)
        {
            // キャンセルタイプを設定する
            folderModel.PasteModel.FileSaveType = FileSaveType.Cancel;

            // The cancel is written to the shared paste model before closing, so code that reads
            // PasteModel sees it independently of the dialog result.
            RequestClose?.Invoke(new DialogResult(ButtonResult.No));
        }

        /// <summary>
        /// 例外処理共通
        /// </summary>
        /// <param name="ex">例外オブジェクト</param>
        void ExceptionProcess(Exception ex)
        {
            // ログへ書き出す
            LogSingleton.Instance.Error(ex);

            // OutOfMemoryExceptionの場合は、専用メッセージを表示する
            var dispmsg = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            // For example, an OutOfMemoryException selects the memory-shortage message, while any
            // other exception keeps the generic unexpected-error message.
            if (ex is OutOfMemoryException)
            {
                dispmsg = MessagesForUsers.E_COMMON_090013__システムエラー__メモリ不足が発生;
            }

            // The error dialog goes through the main window's dialog service. The IDialogService
            // passed to the constructor is handed only to FolderModel.
            messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, dispmsg);

            // The dialog closes with Yes even after an error, matching the result of the normal OK
            // path.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
        }
    }
}
