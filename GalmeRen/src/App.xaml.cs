/*
 * Serves as the Prism/Unity entry point of the WPF application. It handles every unhandled
 * dispatcher exception and marks each one as handled, so none of them ends the process. For a gRPC
 * RpcException it starts or restarts the backing service. It silently swallows two tooltip-related
 * errors. Any other exception goes to an error dialog shown through the main window's view model.
 * CreateShell permits one instance per user: if a same-named process already exists, it either
 * activates that window or reports that another OS user owns it, then shuts down. Otherwise it
 * configures logging and resolves MainWindow, whose shared models RegisterTypes has registered as
 * singletons.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.ViewModels;
using GalmeRen.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using System;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GalmeRen.Controllers.Service;

namespace GalmeRen
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : PrismApplication
    {
        /// <summary>
        /// 指定したウィンドウをアクティブ化
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// 指定したウィンドウの表示状態を設定
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// 指定したウィンドウがアイコン化されているか判定
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Appコンストラクタ
        /// </summary>
        private App()
        {

            // ハンドリングされなかった例外処理の追加
            DispatcherUnhandledException +=
                new DispatcherUnhandledExceptionEventHandler(_CatchDispatcherUnhandledException);
        }

        /// <summary>
        /// ハンドリングされなかった例外をキャッチし、メッセージ表示を行う
        /// ※Prismのアプリケーションの終了処理を考慮して、ハンドリングだけ行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _CatchDispatcherUnhandledException(object sender,
            DispatcherUnhandledExceptionEventArgs e)
        {
            // ログ出力
            LogSingleton.Instance.Error(e.Exception,
                ".\\GalmeRen\\App.xaml.cs", "_CatchDispatcherUnhandledException", 56);
            
            // #1470対応
            if (e.Exception is Grpc.Core.RpcException)
            {
                // A new controller is created for each RpcException, and the service is only
                // touched if it is registered.
                var appSrvController = new AppServiceController();
                if (appSrvController.IsRegisteredService())
                {
                    if (!appSrvController.IsRunning())
                    {
                        LogSingleton.Instance.Info("サービス起動実施", ".\\GalmeRen\\App.xaml.cs", "_CatchDispatcherUnhandledException", 68);
                        // サービス未稼働の場合は、停止状態とみなしてサービス起動を試みる
                        appSrvController.Start();
                    }
                    else
                    {
                        LogSingleton.Instance.Info("サービス再起動実施", ".\\GalmeRen\\App.xaml.cs", "_CatchDispatcherUnhandledException", 74);
                        // サービス稼働中の場合は、再起動を試みる
                        appSrvController.Stop();
                        // Waits one second synchronously on the dispatcher thread between Stop and
                        // Start, so the restart does not issue Start straight after Stop.
                        Task.Delay(TimeSpan.FromSeconds(1)).Wait();
                        appSrvController.Start();
                    }
                }
                
                // Handled is set even when the service is not registered, so a gRPC failure never
                // terminates the application.
                e.Handled = true;
            }
            // ツールチップ表示時に発生する例外を回避
            else if (e.Exception.StackTrace.Contains(
                         "at MS.Win32.UnsafeNativeMethods.GetWindowText(HandleRef hWnd, StringBuilder lpString, Int32 nMaxCount)"))
            {
                // Matching is done on the stack trace text, so any exception type whose trace
                // contains this GetWindowText frame is swallowed.
                e.Handled = true;
            }
            // ツールチップ表示中に終了した場合に発生する例外を回避
            else if (e.Exception is COMException comException
                     && comException.ErrorCode == -2147221040)
            {
                // Only a COMException with exactly this error code is swallowed; other COM errors
                // fall through to the dialog branch.
                e.Handled = true;
            }
            else
            {
                // MessageBoxを使用すると描画がおかしくなるので不使用とする
                var appVM =
                    ((FrameworkElement)MainWindow).DataContext as MainWindowViewModel;

                // The DataContext is cast with as, so if it is not a MainWindowViewModel no dialog
                // is shown, but the exception is still marked handled below.
                if (appVM is not null)
                {
                    // The dialog controller is built from the view model's injection model and
                    // shows the common unexpected-error message through the view model's dialog
                    // service.
                    var diagnosticsMessageClient = new GalmeRen.Controllers.MessageDialog.MessageDialogController(appVM.InjectionModel);
                    diagnosticsMessageClient.ShowDialogAndWriteLog(appVM.DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// メインウィンドウを作成する
        /// </summary>
        /// <returns></returns>
        protected override Window CreateShell()
        {
            // 実行中のプロセスと同じ名前のプロセスをすべて取得する
            var currentProc = Process.GetCurrentProcess();
            // Processes are matched by name only, so the array includes the current process
            // itself; a length above one means another instance exists.
            var procsByName = Process.GetProcessesByName(currentProc.ProcessName);
            // 実行中のプロセスが1つより多く起動している場合、起動済みのプロセスの所有権を現在のプロセスに渡す
            if (procsByName.Length > 1)
            {
                // 起動済のプロセスをすべて確認する
                foreach (var proc in procsByName)
                {
                    // 実行中のプロセスが所有権を持つか
                    var tmpOwner = GetProcessOwner(proc.Id);
                    var currentProcOwner = GetProcessOwner(currentProc.Id);
                    if (tmpOwner == currentProcOwner)
                    {
                        // Refresh discards cached process data so that MainWindowHandle is read
                        // again before it is used.
                        proc.Refresh();
                        // アイコン化されているならば、元に戻す
                        if (IsIconic(proc.MainWindowHandle))
                        {
                            ShowWindowAsync(proc.MainWindowHandle, 1/*SW_NORMAL*/);
                        }
                        // 実行中のプロセスを前面に持ってくる
                        ShowWindowAsync(proc.MainWindowHandle, 1/*SW_NORMAL*/);
                        SetForegroundWindow(proc.MainWindowHandle);
                    }
                    else
                    {
                        // The first same-named process owned by a different user triggers this
                        // error, and the break stops checking the remaining processes.
                        MessageBox.Show(MessagesForUsersExtension.GenerateMessage(MessagesForUsers.E_SVC_090024__起動エラー_別OSユーザがツール実行中),
                            CoreConstFactory.Const.APPLICATION_NAME,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                        break;
                    }
                }
                // Whichever path the loop took, this duplicate instance shuts down and returns no
                // shell window.
                Shutdown();
                return null;
            }
            // log4netを構成する
            LogSingleton.Instance.ChangeOutputPath();
            // The log output path is changed only once the single-instance check has passed;
            // MainWindow comes from the container so that its dependencies are injected.
            return Container.Resolve<MainWindow>();
        }

        /// <summary>
        /// プロセスの所有者を取得する
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        private string GetProcessOwner(int processId)
        {
            // WMI query on Win32_Process filtered by the numeric process id, which normally yields
            // at most one object.
            var query = "Select * From Win32_Process " +
                        "Where ProcessID = " + processId;
            var searcher = new ManagementObjectSearcher(query);
            var processList = searcher.Get();
            
            foreach (ManagementObject obj in processList)
            {
                string[] argList = { string.Empty, string.Empty };
                // GetOwner fills index 0 with the user name and index 1 with the domain, and
                // returns 0 on success; any other value skips the object.
                var handle = Convert.ToInt32(obj.InvokeMethod("GetOwner", argList));
                if (handle == 0)
                {
                    return argList[1] + "\\" + argList[0];
                }
            }

            // An empty string is returned when no process matches or GetOwner fails, so two failed
            // lookups compare equal in CreateShell.
            return String.Empty;
        }

        /// <summary>
        /// 独自定義したDIをDIコンテナに登録する
        /// </summary>
        /// <param name="containerRegistry"></param>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // 連携モデルの登録
            containerRegistry.RegisterSingleton<CommonInjectionModel>();
            // Singleton registration means every resolution shares one instance of each model
            // across the application.
            containerRegistry.RegisterSingleton<ModalDelegateModel>();
            containerRegistry.RegisterSingleton<UpdateWindowsControlDelegateModel>();
        }

        /// <summary>
        /// より詳細なモジュール カタログを指定します。
        /// </summary>
        /// <param name="moduleCatalog"></param>
        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);
            // The user-controls module is added after the base configuration has run.
            moduleCatalog.AddModule<UserControls.UserControlsModule>();
        }

        protected override void ConfigureViewModelLocator()
        {
            // Only defers to the base implementation; no custom view model mappings are added.
            base.ConfigureViewModelLocator();
        }
    }
}
