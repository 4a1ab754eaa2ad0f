/*
 * Sends login, captcha-ID and terminal auth-key requests through API repositories, choosing the
 * client by the connection setting's IP protocol. A successful login call stores the entered ID
 * and password in enciphered form. The factory always returns the VPN controller, and the four
 * edition subclasses add nothing to the base.
 */
using GalmeRen.API.Models.Authentication;
using GalmeRen.API.Repositories;
using GalmeRen.Exceptions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.API.Models;
using GalmeRen.API.Repositories.Authentication;

namespace GalmeRen.Core.Controllers.Authentication
{
    public class AuthenticationControllerBase
    {
        /// <summary>
        /// Steps run in order: the API call, then saving the credentials, then the null check,
        /// logging and return. If PostAsync throws, nothing is saved. If it returns null, the
        /// credentials are still saved before the ApplicationException is raised.
        /// </summary>
        public async Task<GalmeRen.API.Models.Authentication.LoginResponseModel> ExecLogin(
            LoginRequestModel loginRequestModel,
            CipheredConnectSettingModel connectSettingModel
            )
        {
            LoginRepository repository = new LoginRepository();

            try
            {
                // API実行
                LoginResponseModel loginResult = await repository.GetClient(connectSettingModel.InternetProtocol).PostAsync(loginRequestModel);

                // 通信に成功した場合はログインIDとパスワードの入力を保存する
                CipheredLoginSettingModel loginSettingModel = new CipheredLoginSettingModel();
                // Both values are enciphered by the model's setters before anything is written.
                loginSettingModel.SetLoginIdWithCipher(loginRequestModel.LoginId);
                loginSettingModel.SetPasswordWithCipher(loginRequestModel.Password);

                CipheredLoginSettingModelRepository loginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
                loginSettingRepository.SaveDefault(loginSettingModel, "");

                //ログインがAPIエラーなく通信完了後に、認証種別（ai）がnullの場合の例外キャッチ
                if (loginResult == null) { throw new ApplicationException("ログイン結果がnull"); }
                LogSingleton.Instance.InfoLoginResult(loginResult, connectSettingModel);
                return loginResult;
            }
            catch (ApiErrorException ex)
            {
                // Every catch branch logs once and rethrows with "throw;", which keeps the
                // original stack. The specific API exception types get the same handling as any
                // other exception, including a failure while saving settings.
                LogSingleton.Instance.Error(ex);
                throw;
            }
            catch (InvalidApiResponseException ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// No try/catch here, so API failures reach the caller without being logged.
        /// </summary>
        public async Task<GalmeRen.API.Models.Authentication.CaptchaAuthIdResponseModel> ExecGetCaptchaId(
            CipheredConnectSettingModel connectSetting)
        {
            CaptchaAuthIdRepository repository = new CaptchaAuthIdRepository();

            // API実行
            return await repository.GetClient(connectSetting.InternetProtocol).GetAsync();
        }

        public async Task ExecLogout()
        {
        }

        /// <summary>
        /// iフレッツ認証キーを更新する
        /// </summary>
        /// <param name="sessionId">セッションID</param>
        /// <param name="connectSetting">接続設定</param>
        /// <returns>認証キー更新レスポンスモデル</returns>
        public async Task<TerminalAuthKeyRegisterResponseModel> ExecRegisterTerminalAuthKey(
            TerminalAuthKeyRegisterRequestModel model, 
            string sessionId,
            CipheredConnectSettingModel connectSetting)
        {
            // Only SessionId is set on the injection model; its other fields keep their defaults.
            TerminalAuthKeyRegisterRepository repository = new TerminalAuthKeyRegisterRepository();

            return await repository.GetClient(connectSetting.InternetProtocol).PostAsync(model, new CommonInjectionModel
            {
                SessionId = sessionId,
            });
        }
    }

    public class AuthenticationControllerFactory
    {
        /// <summary>
        /// The private constructor blocks instances; use the static Create.
        /// </summary>
        private AuthenticationControllerFactory()
        {
            //インスタンス不可
        }

        /// <summary>認証コントローラー生成用メソッド</summary>
        /// <returns>AuthenticationControllerBase</returns>
        public static AuthenticationControllerBase Create()
        {
            // Returns the VPN controller whatever APP_MODE is, and a new instance on each call.
            return new AuthenticationVPNController();
        }
    }

    /// <summary>
    /// This and the other edition subclasses declare no members and behave exactly like the base.
    /// </summary>
    public class AuthenticationOEMController : AuthenticationControllerBase
    {

    }

    public class AuthenticationPCController : AuthenticationControllerBase
    {
        
    }

    public class AuthenticationProController : AuthenticationControllerBase
    {
       
    }

    public class AuthenticationVPNController : AuthenticationControllerBase
    {
        
    }
}
