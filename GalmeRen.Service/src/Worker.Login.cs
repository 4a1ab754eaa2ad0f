/*
 * Logs the service in for the user whose encrypted login settings are stored, and records the
 * resulting account, session and authentication details on the shared injection model for other
 * Worker code to use. It reads the encrypted login and connection settings, updates the hosts
 * setting for the chosen protocol, and then either reuses an existing login or posts a new login
 * request. After a successful login it runs security-folder and OEM checks and starts the session
 * refresh timer. Failures write a blank login settings file, except connection-level socket errors
 * and timeouts.
 */
using GalmeRen.API.Repositories;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.ExternalInformation;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using System;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Pipes;
using MessagePack;
using System.Diagnostics;
using System.Reflection.Emit;
using System.Net.NetworkInformation;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Net.Sockets;
using System.Net.Http;
using Microsoft.Extensions.Hosting;
using GalmeRen.API.Models;
using GalmeRen.API.Const;

namespace GalmeRen.Service
{
    public partial class Worker : BackgroundService
    {
        /// <summary>
        /// 特定のユーザーのログイン情報を取得し、ログインします。
        /// 直前までログイン情報を保っていた場合は、新たに情報を取得しません。
        /// ログイン情報が""の場合はログインしません。
        /// </summary>
        /// <remarks>
        /// ユーザーごと(ログインIDごと)に保存されているログイン情報をログインに使用します。
        /// </remarks>
        /// <returns>true=ログイン成功,false=ログイン失敗</returns>
        private async Task<bool> _ExecLoginAsync(string imageId = null, string imageAuthentication = null)
        {
            ICoreConst coreConst = CoreConstFactory.Const;

            // ログイン情報を読み込み
            CipheredLoginSettingModelRepository loginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
            // If the file is missing or cannot be deserialized, a blank model is written and
            // _loginSetting keeps whatever it held before. Any other exception is rethrown, so the
            // method ends before the hosts update or any timer starts.
            try
            {
                _loginSetting.Copy(loginSettingRepository.LoadDefault());
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);
                loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // 接続先設定を読み込む
            CipheredConnectSettingModelRepository connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
            // On the same recoverable failures, connectSetting stays a new empty model, so its
            // InternetProtocol default is what drives the steps below.
            try
            {
                connectSetting.Copy(connectSettingRepository.LoadDefault());
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                connectSettingRepository.SaveDefault(new CipheredConnectSettingModel());
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);
                connectSettingRepository.SaveDefault(new CipheredConnectSettingModel());
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // This runs before both the reuse path and the fresh login, so the hosts setting
            // always follows the current protocol.
            await this._UpdateHostsSetting(connectSetting.InternetProtocol);

            // ログイン済み(TerminalAuthIdが取得済み)は取得しなおさない
            if (!string.IsNullOrEmpty(this._injectionModel.AccountId) && this._injectionModel.LoginId == this._loginSetting.UncipheredLoginId)
            {
                // The debug line is forced into the log only when _IsLogin() returns false.
                LogSingleton.Instance.Debug("ログイン済,ログインID=" + this._injectionModel.LoginId, isForcedOutputLog: !this._IsLogin());
                this._accountConnectSetting = connectSetting.FindByAccountId(this._injectionModel.AccountId);
                this._injectionModel.TerminalAuthId = this._accountConnectSetting.UncipheredTerminalAuthId;
                // GUI（LoginViewModel）と同じく、IPv4・AiO は端末認証、それ以外は回線認証
                this._injectionModel.AuthType = connectSetting.InternetProtocol is InternetProtocolType.IPv4 or InternetProtocolType.AiO_Network or InternetProtocolType.AiO_Internet ? AuthenticationType.TerminalAuth : AuthenticationType.LineAuth;
                this._injectionModel.InternetProtocol = connectSetting.InternetProtocol;
                // This early return skips the auto-update timer started at the end of the method.
                // The empty-login-ID return below skips it too.
                return true;
            }

            // ログインしていない場合はログイン実行
            // ログイン情報が""の場合はログインしない
            if (string.IsNullOrEmpty(this._loginSetting.UncipheredLoginId)) { return false;}
            // Stays false unless the request succeeds; every catch path below returns this value.
            bool retValue = false;
            try
            {
                // The client is disposed only after the whole block finishes, including the timer
                // setup and the history creation.
                using (LoginClient loginClient = new LoginRepository().GetClient(connectSetting.InternetProtocol))
                {
                    // The image fields are null unless the caller supplies them. The settings file
                    // provides the ID and password.
                    API.Models.Authentication.LoginRequestModel loginRequestModel = new API.Models.Authentication.LoginRequestModel
                    {
                        LoginId = this._loginSetting.UncipheredLoginId,
                        Password = this._loginSetting.UncipheredPassword,
                        ImageId = imageId,
                        ImageAuthentication = imageAuthentication,
                    };
                    // ログイン実行
                    API.Models.Authentication.LoginResponseModel loginResponse = await loginClient.PostAsync(loginRequestModel);

                    // 取得した識別子などを利用して新たな接続設定を取得
                    this._accountConnectSetting.Copy(connectSetting.FindByAccountId(loginResponse.AccountId));

                    this._injectionModel.LoginId = this._loginSetting.UncipheredLoginId;
                    this._injectionModel.AccountId = loginResponse.AccountId;
                    this._injectionModel.SessionId = loginResponse.SessionId;
                    this._injectionModel.TerminalAuthId = this._accountConnectSetting.UncipheredTerminalAuthId;
                    this._injectionModel.AuthType = connectSetting.InternetProtocol is InternetProtocolType.IPv4 or InternetProtocolType.AiO_Network or InternetProtocolType.AiO_Internet ? AuthenticationType.TerminalAuth : AuthenticationType.LineAuth;
                    this._injectionModel.InternetProtocol = connectSetting.InternetProtocol;

                    // From here on the method returns true, even if a later step throws into the
                    // outer handlers and the saved credentials are reset.
                    retValue = true;
                    try
                    {
                        // This replaces the object filled at the earlier Copy with the looked-up
                        // instance. A GalmeRenAppException is only logged and leaves the copied
                        // object in place.
                        this._accountConnectSetting = connectSetting.FindByAccountId(loginResponse.AccountId);
                    }
                    catch (GalmeRenAppException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                    }
                    LogSingleton.Instance.AccountId = loginResponse.AccountId;
                    LogSingleton.Instance.InfoLoginResult(loginResponse, connectSetting);

                    // 通信方式確認
                    // API側にて同一のIsNeedSecurityFolderAuthorityCheck()及びAuthenticationTypeを取得しているため、それと併せて判定の変更が必要である。
                    if (CommonUtil.IsNeedSecurityFolderAuthorityCheck(this._injectionModel.InternetProtocol) && loginResponse.SecurityFolderAccess == 0)
                    {
                        // Non-negative modes other than OEM pick 090027 and OEM picks 090028. For
                        // any other value the throw reaches the outer catch, which blanks the
                        // saved credentials.
                        MessagesForUsers messageId = coreConst.APP_MODE switch
                        {
                            _ when coreConst.APP_MODE >= 0 && coreConst.APP_MODE != AppMode.OEM => MessagesForUsers.E_COMMON_090027__端末認証エラー__ログイン後に端末認証によるセキュリティフォルダアクセスが拒否に設定,
                            AppMode.OEM => MessagesForUsers.E_COMMON_090028__端末認証エラー__ログイン後に端末認証によるセキュリティフォルダアクセスが拒否に設定,
                            _ => throw new GalmeRenAppException("存在しないアプリモード")
                        };

                        LogSingleton.Instance.Error(messageId.Message(), isForcedOutputLog: !this._IsLogin());
                    }

                    // OEM対応サービスの場合のOEM企業コードを保存
                    if (CoreConstFactory.Const.APP_MODE == AppMode.OEM && !string.IsNullOrWhiteSpace(loginResponse.OemEnterpriseCode))
                    {
                        OEMCompanyModel companyModel = new OEMCompanyModel
                        {
                            OemCompanyCode = loginResponse.OemEnterpriseCode,
                            ServiceId = loginResponse.ServiceIdentifier
                        };
                        
                        // The log path changes before the try, so the steps inside it log to the
                        // company-specific location. Their failures are logged without affecting
                        // the login result.
                        LogSingleton.Instance.ChangeOutputPath(companyModel.OemCompanyCode);
                        try
                        {
                            // プレースフォルダの設定
                            OEMCompanySingleton.Instance.SetCompanyCode(companyModel);
                            // プレースフォルダの有効化を確認
                            OEMExternalInformationController externalInformationController = new OEMExternalInformationController();
                            await externalInformationController.UpdateStragePlanStatus(this._injectionModel, connectSetting);
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex);
                        }
                    }

                    // ログイントークン有効期限管理スレッド開始
                    this._loginSessionTimer = new Timer(this._ExecFetchLoginSessionByTimer, null, TimeSpan.FromMinutes(0), TimeSpan.FromMinutes(10));

                    // 未実施のログアウト履歴を作成する
                    await _CreateNotExecutedHistoriesByLogout();
                }
            }
            catch (ApiErrorException ex)
            {
                // Only the file is blanked; the in-memory _loginSetting still holds the old
                // credentials.
                LogSingleton.Instance.Error(ex);
                // ログイン情報が本人により削除されている可能性があるため ログイン情報の初期化を行う 
                CipheredLoginSettingModelRepository cipheredLoginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
                cipheredLoginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
            }
            catch (HttpRequestException ex)
            {
                LogSingleton.Instance.Error(ex);
                // The match is on the exact type, so only a plain SocketException inner exception
                // keeps the credentials. Any other cause, including a missing inner exception,
                // wipes them.
                if (ex.InnerException != null && ex.InnerException.GetType() == typeof(SocketException))
                {
                }
                else
                {
                    // ログイン情報が本人により削除されている可能性があるため ログイン情報の初期化を行う 
                    CipheredLoginSettingModelRepository cipheredLoginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
                    cipheredLoginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
                }
            }
            catch (System.TimeoutException ex)
            {
                // A timed-out request keeps the saved credentials.
                LogSingleton.Instance.Error(ex);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // ログイン情報が本人により削除されている可能性があるため ログイン情報の初期化を行う 
                CipheredLoginSettingModelRepository cipheredLoginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
                cipheredLoginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
            }
            // 自動アップデートスレッド開始
            this._updateTimer = new Timer(this._ExecAutoUpdate, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(60));
            return retValue;
        }
    }
}
