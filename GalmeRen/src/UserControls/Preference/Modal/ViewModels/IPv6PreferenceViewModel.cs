/*
 * Backs an IPv6 preference modal: on each navigation it picks an IPv6 address from the machine's
 * network interfaces and checks connectivity through a gRPC call, showing a progress ring and then
 * a result dialog. IsEnabledIPv6Setting is cleared before every check and set again only when the
 * service reports success. The settings button runs a fixed sequence of cmd.exe commands through
 * _ExecCommand, stops at the first failing step, and on full success repeats the same lookup and
 * check. The dependency properties are filled by Unity after construction, so only the handlers
 * use them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using GalmeRen.API.Models;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.Models;

using Google.Protobuf.WellKnownTypes;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

using Reactive.Bindings;

using Unity;

namespace GalmeRen.UserControls.Preference.Modal.ViewModels
{
    public class IPv6PreferenceViewModel : BindableBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// Filled by Unity property injection after the constructor has run, so they are still null
        /// inside the constructor; this holds for all four injected properties.
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        [Dependency]
        public IDialogService DialogService { get; set; }

        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }

        public ReactiveProperty<string> IPv6Address { get; set; } = new ReactiveProperty<string>();
        public ReactiveProperty<bool> IsEnabledIPv6Setting { get; } = new ReactiveProperty<bool>();
        /// <summary>
        /// Evaluated once, when the view model is constructed, from the app-mode constant.
        /// </summary>
        public ReactiveProperty<bool> IsOEMAppMode { get; } = new ReactiveProperty<bool>(CoreConstFactory.Const.APP_MODE == AppMode.OEM);

        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickExecSettingButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        public ReactiveProperty<bool> IsVisibleProgress { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Passed as isForcedOutputLog to every Debug call in _ExecCommand; nothing reassigns it,
        /// so it stays true.
        /// </summary>
        private bool _isForcedOutputLog = true;

        /// <summary>
        /// Only the two button commands get handlers here; the injected services are not touched,
        /// because they are not yet set at this point.
        /// </summary>
        public IPv6PreferenceViewModel()
        {
            //ボタンコマンド
            OnClickExecSettingButtonCommand.Subscribe(_ => _OnClickExecSettingButtonAction());
            OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            try
            {
                // The lookup can return an empty string, and the check then shows the failure
                // dialog instead of calling the service.
                IPv6Address.Value = _GetIPv6Address();
                // The check is async void, so it returns here at its first await; gRPC errors are
                // caught inside it, not by the catch below.
                _CheckIPv6Address(IPv6Address.Value);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // Rethrown after logging, so the navigation caller still sees the failure.
                throw;
            }
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance on later navigations, so OnNavigatedTo
        /// reruns the lookup and check each time.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// IPv6アドレスを取得
        /// </summary>
        /// <returns></returns>
        private string _GetIPv6Address()
        {
            // Stays empty when no interface qualifies, which callers treat as a failed setup.
            string ipv6Address = string.Empty;
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            bool isFind = false;
            foreach (NetworkInterface networkInterface in interfaces)
            {
                // isFind is set inside the inner loop, and this check then stops the outer loop,
                // so the first match in interface order wins.
                if (isFind)
                {
                    break;
                }

                if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }

                if (networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    IPInterfaceProperties interfaceProperties = networkInterface.GetIPProperties();
                    UnicastIPAddressInformationCollection unicastAddresses = interfaceProperties.UnicastAddresses;
                    // Drops IPv4-mapped, link-local, multicast and site-local addresses. IPv4
                    // addresses pass this filter, because those flags are false for them, and are
                    // rejected by the family check below.
                    var addresses = unicastAddresses.Where(x => !x.Address.IsIPv4MappedToIPv6
                                                                && !x.Address.IsIPv6LinkLocal
                                                                && !x.Address.IsIPv6Multicast
                                                                && !x.Address.IsIPv6SiteLocal);
                    foreach (UnicastIPAddressInformation address in addresses)
                    {
                        // For example, an interface holding an IPv4 address, a link-local IPv6
                        // address and a global IPv6 address yields only the global one here.
                        if (address.Address.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            // The gateway test is per interface, not per address, so an interface
                            // without any IPv6 gateway contributes no address at all.
                            if (interfaceProperties.GatewayAddresses.Any(x => x.Address.AddressFamily == AddressFamily.InterNetworkV6))
                            {
                                ipv6Address = address.Address.ToString();
                                isFind = true;
                                break;
                            }
                        }
                    }
                }
            }

            return ipv6Address;
        }

        /// <summary>
        /// IPv6アドレス疎通チェック
        /// </summary>
        /// <param name="address"></param>
        private async void _CheckIPv6Address(string address)
        {
            // Without the injected model no dialog can be built, so this returns leaving
            // IsEnabledIPv6Setting and the progress state unchanged.
            if (InjectionModel == null)
            {
                return;
            }

            MessageDialogController controller = new MessageDialogController(InjectionModel);

            IPv6Address.Value = address;
            // Cleared first, so any path other than a successful service reply leaves the setting
            // disabled.
            IsEnabledIPv6Setting.Value = false;
            if (!string.IsNullOrEmpty(IPv6Address.Value))
            {
                NavigationParameters progressParam = new NavigationParameters
                {
                    { "Message", "接続確認中" },
                };
                // The progress ring is shown in its own region, with the message passed as a
                // navigation parameter, only when there is an address to check.
                RegionManager.RequestNavigate("ProgressRegionIPv6Preference", "ProgressRingView", progressParam);
                IsVisibleProgress.Value = true;
                try
                {
                    AutoBackupCommander.AutoBackupCommanderClient grpcClient = GrpcClientSingleton.Instance.Client;
                    // The service performs the actual connectivity check; the address found
                    // locally is not sent with the request.
                    IsSuccessResult result = await grpcClient.CheckIPv6ConnectionAsync(new Empty());
                    if (result.IsSuccess)
                    {
                        IsEnabledIPv6Setting.Value = true;
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_PROA0260_090001__接続設定__IPv6アドレス設定完了);
                    }
                    else
                    {
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0260_090002__接続設定__IPv6アドレス設定に失敗);
                    }
                }
                catch (Exception ex)
                {
                    // An exception here is only logged: no dialog appears, and the setting stays
                    // disabled.
                    LogSingleton.Instance.Error(ex);
                }
                // Reached after both a completed call and a caught exception, so the ring is
                // always hidden once the check ends.
                IsVisibleProgress.Value = false;
            }
            else
            {
                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0260_090002__接続設定__IPv6アドレス設定に失敗);
            }
        }

        /// <summary>
        /// Exec setting ボタンアクション
        /// </summary>
        private void _OnClickExecSettingButtonAction()
        {
            // One controller serves every dialog this handler may show.
            MessageDialogController controller = new MessageDialogController(InjectionModel);
            try
            {
                string arguments = string.Empty;
                bool isTimeout = false;

                //Use anonymous addresses to this interface。
                arguments = "/c ipv6 -p gpu UseAnonymousAddresses no";
                // The results of this step and the next are ignored; their isTimeout is
                // overwritten by the following call.
                _ExecCommand(arguments, out isTimeout);

                //Use temporary addresses to this interface。
                arguments = "/c ipv6 -p gpu UseTemporaryAddresses no";
                _ExecCommand(arguments, out isTimeout);

                //IPv6 over IPv4を無効にする。
                arguments = "/c netsh interface ipv6 6to4 set state state=disabled";
                // From this step on, any failure shows the timeout dialog when isTimeout is set
                // and the generic failure dialog otherwise, then returns without running the
                // remaining commands.
                if (!_ExecCommand(arguments, out isTimeout))
                {
                    if (isTimeout)
                    {
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0260_090003__接続設定__IPv6設定処理がタイムアウト);
                    }
                    else
                    {
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0260_090002__接続設定__IPv6アドレス設定に失敗);
                    }

                    return;
                }

                //プライバシー拡張機能アドレスの使用を無効にする。
                arguments = "/c netsh interface ipv6 set privacy state=disabled";
                if (!_ExecCommand(arguments, out isTimeout))
                {
                    if (isTimeout)
                    {
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0260_090003__接続設定__IPv6設定処理がタイムアウト);
                    }
                    else
                    {
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0260_090002__接続設定__IPv6アドレス設定に失敗);
                    }

                    return;
                }

                //ランダムインターフェイスIDの生成を無効にする。
                arguments = "/c netsh interface ipv6 set global randomizeidentifiers=disabled";
                if (!_ExecCommand(arguments, out isTimeout))
                {
                    if (isTimeout)
                    {
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0260_090003__接続設定__IPv6設定処理がタイムアウト);
                    }
                    else
                    {
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0260_090002__接続設定__IPv6アドレス設定に失敗);
                    }

                    return;
                }

                //isatapコンポーネントを無効にした
                arguments = "/c netsh interface ipv6 isatap set state state=disabled";
                if (!_ExecCommand(arguments, out isTimeout))
                {
                    if (isTimeout)
                    {
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0260_090003__接続設定__IPv6設定処理がタイムアウト);
                    }
                    else
                    {
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0260_090002__接続設定__IPv6アドレス設定に失敗);
                    }

                    return;
                }

                // Reached only when all four checked commands succeed; the address is read again
                // so that the check reflects the new settings.
                IPv6Address.Value = _GetIPv6Address();

                _CheckIPv6Address(IPv6Address.Value);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // Rethrown after logging, so an unexpected exception is not swallowed by the
                // command subscription.
                throw;
            }
        }

        /// <summary>
        /// Back ボタンアクション
        /// </summary>
        private void _OnClickBackButtonAction()
        {
            // Passes false to the delegate held by ModalDelegateModel; nothing else happens on
            // Back.
            ModalDelegateModel.ModalDelegate(false);
        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        /// <param name="arguments"></param>
        /// <param name="isTimeout"></param>
        /// <param name="isOutErrorLog"></param>
        /// <returns></returns>
        private bool _ExecCommand(string arguments, out bool isTimeout, bool isOutErrorLog = true)
        {
            // Set to true only inside the output-reading catch below.
            isTimeout = false;

            using (Process p = new Process())
            {
                // "/c" in the arguments makes cmd.exe run the single command and then exit.
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.Arguments = arguments;
                p.StartInfo.CreateNoWindow = true;   // No window display.
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;

                p.Start();

                // Waits at most 3000 ms. The process may still be running afterwards, and the
                // check below treats that like a failure.
                p.WaitForExit(3000);

                // HasExited is tested first, so ExitCode is read here only for a finished process.
                if (!p.HasExited || p.ExitCode != 0)
                {
                    if (isOutErrorLog)
                    {
                        LogSingleton.Instance.Debug($"Exec Command Error {arguments}", isForcedOutputLog: _isForcedOutputLog);
                        //ExitCode が -1 の時は Read~~で不正な操作エラー発生
                        try
                        {
                            // When the process is still running, reading ExitCode throws
                            // InvalidOperationException. The catch then sets isTimeout, which is
                            // how a command that outlives the 3000 ms wait is reported as a
                            // timeout.
                            if (p.ExitCode != -1)
                            {
                                LogSingleton.Instance.Debug($"Standard Output {p.StandardOutput.ReadToEnd()}", isForcedOutputLog: _isForcedOutputLog);
                                LogSingleton.Instance.Debug($"Standard Error {p.StandardError.ReadToEnd()}", isForcedOutputLog: _isForcedOutputLog);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            isTimeout = true;
                        }
                    }

                    // Returned for both a nonzero exit code and a process still running; the
                    // caller uses isTimeout to tell the two apart.
                    return false;
                }

                if (!p.HasExited)
                {
                    p.Kill();
                }
            }

            return true;
        }

        public void Dispose()
        {
            // Releases the reactive properties and commands created by this instance.
            IPv6Address.Dispose();
            IsEnabledIPv6Setting.Dispose();
            IsOEMAppMode.Dispose();

            OnLoadedCommand.Dispose();
            OnClickExecSettingButtonCommand.Dispose();
            OnClickBackButtonCommand.Dispose();
        }
    }
}
