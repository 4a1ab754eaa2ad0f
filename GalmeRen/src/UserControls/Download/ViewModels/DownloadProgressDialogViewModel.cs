/*
 * Shows progress for a download that was started elsewhere and polls it for completion every five
 * seconds. OnDialogOpened stores the ExclusiveTask and DownloadController in
 * DownloadProgressDialogModel and starts a ReactiveTimer. On the first tick after completion, the
 * timer stops, the saved window style is restored, and the status texts are set from the
 * cancelled, succeeded, partially failed or failed flags. OnLoadedAction clears the system menu
 * and hooks WndProc to swallow Alt+F4. Until completion the close button only minimizes;
 * afterwards it closes with Yes.
 */
using GalmeRen.Controllers.Download;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.UserControls.Download.Models;
using GalmeRen.Utils.Helpers;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace GalmeRen.UserControls.Download.ViewModels
{
    /// <summary>
    ///    バックアップデータダウンロード進捗ダイアログViewModel
    /// </summary>
    public class DownloadProgressDialogViewModel : BindableBase, IDialogAware
    {
        // GetWindowLong/SetWindowLongで使用する定数
        const int GWL_STYLE = -16;
        /// <summary>
        /// Cleared from GWL_STYLE while downloading, which removes the title-bar system menu and
        /// its close button.
        /// </summary>
        const int WS_SYSMENU = 0x80000;

        // WndProcで使用する定数
        const int WM_SYSKEYDOWN = 0x0104;
        /// <summary>
        /// For WM_SYSKEYDOWN, wParam is the virtual-key code, and F4 pressed with Alt arrives as a
        /// system key.
        /// </summary>
        const int VK_F4 = 0x73; // [Alt] + [F4]

        private nint hwnd; // ウィンドウハンドル
        /// <summary>
        /// Saved in OnLoadedAction and written back on completion; it stays 0 when OnLoadedAction
        /// found no window.
        /// </summary>
        private int originStyle; // 元々のスタイル
        private Window window; // このビューモデルを使用するウィンドウ
        /// <summary>
        /// Captured on the constructing thread. ReactiveTimer ticks off that thread, so the window
        /// updates below go through this dispatcher.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher dispatcher;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(nint hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(nint hWnd, int nIndex, int dwNewLong);


        public event Action<IDialogResult> RequestClose;
        const string TEXT_DOWNLOAD_BACKGROUND = "バックグラウンドで継続する";
        const string TEXT_CLOSE = "閉じる ×";

        const string DOWNLOAD_STATUS_PROGRESS = "ダウンロード中";
        const string DOWNLOAD_STATUS_COMPLETED = "ダウンロード終了";
        const string DOWNLOAD_STATUS_FAILD = "ダウンロードに失敗しました。";
        const string DOWNLOAD_STATUS_PARTIAL_FAILED = "ダウンロードできなかったファイル／フォルダがあります。";

        private readonly CompositeDisposable _disposables = new();

        /// <summary>
        /// 中断ボタンのテキスト
        /// </summary>
        public ReactivePropertySlim<string> CloseButtonText { get; } = new ReactivePropertySlim<string>();

        /// <summary>
        /// ダウンロード状態のテキスト
        /// </summary>
        public ReactivePropertySlim<string> StatusText { get; } = new ReactivePropertySlim<string>();

        /// <summary>
        /// ダウンロード状態のテキスト(部分成功用)
        /// </summary>
        public ReactivePropertySlim<string> StatusPartialFailed { get;} = new ReactivePropertySlim<string>();

        /// <summary>
        ///    ダウンロード中判定
        /// </summary>
        public ReactivePropertySlim<bool> IsDownloadingNow { get; } = new ReactivePropertySlim<bool>(false);

        /// <summary>
        /// Set only in the partial-failure branch, together with StatusPartialFailed.
        /// </summary>
        public ReactivePropertySlim<bool> IsDownloadPartialFailed { get;} = new ReactivePropertySlim<bool>(false);


        // ダウンロード進捗ダイアログViewModel
        // （厳密には）テンプレート設定のために利用
        public string Title { get; set; } = Application.Current.MainWindow.Title;

        public ReactivePropertySlim<WindowState> WinState { get; } = new ReactivePropertySlim<WindowState>(WindowState.Normal);

        public ReactiveCommand LoadCommand { get; } = new ReactiveCommand();

        public ReactiveCommand CloseCommand { get; } = new ReactiveCommand();

        private readonly DownloadProgressDialogModel model;

        ReactiveTimer _updateTimer;

        public DownloadProgressDialogViewModel()
        {
            CloseButtonText.Value = TEXT_DOWNLOAD_BACKGROUND;
            StatusText.Value = DOWNLOAD_STATUS_PROGRESS;
            StatusPartialFailed.Value = string.Empty;
            IsDownloadingNow.Value = true;
            IsDownloadPartialFailed.Value = false;

            model = new();

            WinState.Value = WindowState.Normal;

            this.dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            this.LoadCommand
                .Subscribe(_ => this.OnLoadedAction())
                .AddTo(_disposables);

            this.CloseCommand
                .Subscribe(this.OnCloseButton)
                .AddTo(_disposables);

            // Created stopped and started only in OnDialogOpened, so completion is noticed up to
            // five seconds after it happens.
            _updateTimer = new(TimeSpan.FromSeconds(5));
            _updateTimer
                .Subscribe(OnWatchDownloadTimer)
                .AddTo(_disposables);
        }

        /// <summary>
        /// Always true, so whether the dialog closes depends only on when RequestClose is raised.
        /// </summary>
        bool IDialogAware.CanCloseDialog()
        {
            return true;
        }

        void IDialogAware.OnDialogOpened(IDialogParameters parameters)
        {
            // Both objects come from the caller's parameters and are read later through the
            // model's completion flags.
            model.downloadInfo = parameters.GetValue<ExclusiveTask>("DownloadingTask");
            model.downloader = parameters.GetValue<DownloadController>("Downloader");

            _updateTimer.Start();
        }

        // ViewのLoadedイベントは、フルスクリーン＋常に手前に表示の状態になるとSizeChangedイベントが発生し、
        // Basic認証画面のポップアップWindowが埋もれてしまうことが分かったため、UserControlの初期処理はビューモデルで行う
        private void OnLoadedAction()
        {
            // When no DialogWindow has this view model as its DataContext, the method returns
            // without changing the style or adding the hook.
            this.window = Application.Current.Windows.OfType<DialogWindow>().Where(x => x.DataContext == this).FirstOrDefault();
            if (this.window == null) return;

            // [Alt] + [F4]を未然に防ぐ
            this.hwnd = new WindowInteropHelper(this.window).Handle;
            this.originStyle = GetWindowLong(this.hwnd, GWL_STYLE);
            // Clears only the WS_SYSMENU bit: for example, a style that includes 0x80000 keeps all
            // its other bits.
            SetWindowLong(this.hwnd, GWL_STYLE, GetWindowLong(this.hwnd, GWL_STYLE) & ~WS_SYSMENU);
            var source = HwndSource.FromHwnd(this.hwnd);
            // The hook on the window's HwndSource lets WndProc see messages before WPF acts on
            // them.
            source.AddHook(new HwndSourceHook(WndProc));
        }

        /// <summary>
        ///    ダウンロード進捗ダイアログ中断状態ボタン
        /// </summary>
        /// <param name="obj"></param>
        private void OnCloseButton(object obj)
        {
            // While the download runs, the button minimizes through WinState instead of closing,
            // so the download continues in the background.
            if (this.IsDownloadingNow.Value)
            {
                WinState.Value = WindowState.Minimized;
                return;
            }

            RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
        }

        private void OnWatchDownloadTimer(long obj)
        {
            // Ticks before completion do nothing; the first tick after completion stops the timer.
            if (model.IsCompleted)
            {
                _updateTimer.Stop();

                // Invoke waits for the UI thread, so the window is restored and the style reset
                // before the result branches below run.
                dispatcher.Invoke(() => {

                    // ステータスバー表示用
                    Window mainWindow = Application.Current.MainWindow;
                    if (mainWindow != null && mainWindow.WindowState == WindowState.Minimized)
                    {
                        mainWindow.WindowState = WindowState.Normal;
                    }

                    this.CloseButtonText.Value = TEXT_CLOSE;
                    this.IsDownloadingNow.Value = false;
                    // Puts back the style saved in OnLoadedAction, which restores the system menu.
                    SetWindowLong(hwnd, GWL_STYLE, originStyle);
                    WinState.Value = WindowState.Normal;
                });

                // A cancelled download closes the dialog with Yes straight away. The other
                // outcomes stay open with a final status until the user presses close.
                if (model.IsCancelled)
                {
                    dispatcher.BeginInvoke((Action)(() =>
                    {
                        RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
                    }));
                }
                else if (model.IsSucceeded)
                {
                    StatusText.Value = DOWNLOAD_STATUS_COMPLETED;
                }
                else if (model.IsPartiallyFailed)
                {
                    // A partial failure shows the completed status plus the extra message about
                    // files that could not be downloaded.
                    IsDownloadPartialFailed.Value = true;
                    StatusText.Value = DOWNLOAD_STATUS_COMPLETED;
                    StatusPartialFailed.Value = DOWNLOAD_STATUS_PARTIAL_FAILED;
                }
                else
                {
                    // Any completed state that is not cancelled, succeeded or partially failed is
                    // shown as a failure.
                    StatusText.Value = DOWNLOAD_STATUS_FAILD;
                }
            }
        }

        /// <summary>
        ///    WndProc
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private static nint WndProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
        {
            // [Alt] + [F4]を未然に防ぐ
            if (msg == WM_SYSKEYDOWN && wParam.ToInt32() == VK_F4)
            {
                // Marking the message handled stops Alt+F4 from reaching the default close
                // handling. The check looks at no download state.
                handled = true;
            }

            return nint.Zero;
        }

        /// <summary>
        /// Stops polling, then releases the command and timer subscriptions.
        /// </summary>
        public void OnDialogClosed()
        {
            _updateTimer.Stop();
            _disposables.Dispose();
        }
    }
}
