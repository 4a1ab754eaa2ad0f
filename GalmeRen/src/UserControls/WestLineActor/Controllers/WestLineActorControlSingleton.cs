/*
 * Resolves the success, failure and confirming redirect URLs for the West line actor flow from a
 * URL list fetched once per process. Each of the three getters runs the same lazy path. It loads
 * the ciphered connection settings, recreating and saving a default file when that file is missing
 * or unreadable. It then uses the settings' InternetProtocol to pick a repository client, fetches
 * the list and caches it in a shared field. Whichever getter runs first fills the cache for all
 * three, and later calls never refetch. The app mode, OEM or otherwise, decides which URL of each
 * pair is returned.
 */
using System;
using System.Threading.Tasks;
using GalmeRen.API.Models;
using GalmeRen.API.Models.ExternalInformation;
using GalmeRen.API.Repositories.ExternalInformation;
using GalmeRen.Const;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GrpcCore = Grpc.Core;
using MessagePack;

namespace GalmeRen.UserControls.WestLineActor.Controllers
{
    /// <summary>
    /// WestLineActor用コントロールシングルトン.
    /// </summary>
    public class WestLineActorControlSingleton
    {
        #region Property

        /// <summary>
        /// Cached URL list shared by all getters; null means not fetched yet, and it stays null
        /// when loading settings or fetching throws.
        /// </summary>
        private WestLineActorUrlListResponseModel _westLineActorUrlListResponse;
        
        #region プログラム

        /// <summary>
        /// Created on first access to Instance and kept for the process lifetime.
        /// </summary>
        private static WestLineActorControlSingleton _instance; 
        
        #endregion

        #region アクセサ
        /// <summary>
        /// インスタンスアクセサ.
        /// 起動中のみシングルトン.
        /// </summary>
        public static WestLineActorControlSingleton Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WestLineActorControlSingleton();
                }

                return _instance;
            }
        }
        #endregion

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        private WestLineActorControlSingleton()
        {

        }

        #endregion

        #region メソッド

        /// <summary>
        /// 成功リダイレクトURL取得.
        /// </summary>
        /// <param name="injectionModel">IoC共通注入モデル.</param>
        /// <returns>取得URL.</returns>
        public async Task<string> GetSuccessUrl(CommonInjectionModel injectionModel)
        {
            // The mode is read on every call, but it is passed to GetAsync only on the call that
            // fills the cache.
            bool isOem = (CoreConstFactory.Const.APP_MODE == Core.Const.AppMode.OEM);
            // Every step inside this block runs only while the cache is empty; the settings file
            // is never read again once a list is held.
            if (_westLineActorUrlListResponse == null)
            {
                CipheredConnectSettingModelRepository connectSettingRepository =
                    SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();

                CipheredAccountConnectSettingModel accountConnectSettingModel =
                    new CipheredAccountConnectSettingModel();

                CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
 
                try
                {
                    try
                    {
                        // Replaces the placeholder model with the stored one; on the two handled
                        // failures below, the placeholder stays and is used instead.
                        connectSetting = connectSettingRepository.LoadDefault();
                    }
                    catch (FileNotExistException fc)
                    {
                        // A missing settings file is logged and replaced: one new account model is
                        // added to the empty settings, which are saved as the default and then
                        // used, so the fetch proceeds with that model's InternetProtocol value.
                        LogSingleton.Instance.Error(fc);
                        accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                        connectSetting.Models.Add(accountConnectSettingModel);
                        connectSettingRepository.SaveDefault(connectSetting);
                    }
                    catch (MessagePackSerializationException me)
                    {
                        // A file that fails MessagePack deserialization gets the same treatment as
                        // a missing one: it is logged, rebuilt with one account model and
                        // overwritten.
                        LogSingleton.Instance.Error(me);
                        accountConnectSettingModel = new CipheredAccountConnectSettingModel();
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
                    // Any other failure, including one raised while saving the rebuilt default, is
                    // logged here and rethrown to the caller before any fetch happens.
                    LogSingleton.Instance.Error(ex);
                    throw;
                }
                WestLineActorUrlListRepository westLineActorUrlListRepository =
                                       new WestLineActorUrlListRepository();
                // The client is chosen by the settings' InternetProtocol, and the result is stored
                // before returning so the other getters reuse it.
                _westLineActorUrlListResponse = 
                    await westLineActorUrlListRepository.GetClient(connectSetting.InternetProtocol).GetAsync(injectionModel, isOem);
            }
            // OEM mode returns SuccessUrlOem, and every other mode returns SuccessUrlPro.
            return isOem ? _westLineActorUrlListResponse.SuccessUrlOem : _westLineActorUrlListResponse.SuccessUrlPro;


        }

        /// <summary>
        /// 失敗リダイレクトURL取得.
        /// </summary>
        /// <param name="injectionModel">IoC共通注入モデル.</param>
        /// <returns>失敗URL.</returns>
        public async Task<string> GetFailureUrl(CommonInjectionModel injectionModel)
        {
            // Same lazy load-and-cache sequence as GetSuccessUrl; if another getter already ran,
            // this goes straight to the selection below.
            bool isOem = (CoreConstFactory.Const.APP_MODE == Core.Const.AppMode.OEM);
            if (_westLineActorUrlListResponse == null)
            {
                CipheredConnectSettingModelRepository connectSettingRepository =
                    SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();

                CipheredAccountConnectSettingModel accountConnectSettingModel =
                    new CipheredAccountConnectSettingModel();

                CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
                
                try
                {
                    try
                    {
                        connectSetting = connectSettingRepository.LoadDefault();
                    }
                    catch (FileNotExistException fc)
                    {
                        // Missing or undeserializable settings are rebuilt and saved exactly as in
                        // GetSuccessUrl.
                        LogSingleton.Instance.Error(fc);
                        accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                        connectSetting.Models.Add(accountConnectSettingModel);
                        connectSettingRepository.SaveDefault(connectSetting);
                    }
                    catch (MessagePackSerializationException me)
                    {
                        LogSingleton.Instance.Error(me);
                        accountConnectSettingModel = new CipheredAccountConnectSettingModel();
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
                    // Other failures propagate to the caller after logging, leaving the cache
                    // empty so a later call retries the full load.
                    LogSingleton.Instance.Error(ex);
                    throw;
                }
                WestLineActorUrlListRepository westLineActorUrlListRepository =
                                       new WestLineActorUrlListRepository();
                _westLineActorUrlListResponse =
                     await westLineActorUrlListRepository.GetClient(connectSetting.InternetProtocol).GetAsync(injectionModel, isOem);
            }
            // Picks the member of the failure URL pair by mode, as the success getter does.
            return isOem ? _westLineActorUrlListResponse.FailureUrlOem : _westLineActorUrlListResponse.FailureUrlPro;
        }

        /// <summary>
        /// 確認中リダイレクトURL取得.ダイレクトマーケティングの途中結果連絡用URL.
        /// </summary>
        /// <param name="injectionModel">IoC共通注入モデル.</param>
        /// <returns>確認中URL.</returns>
        public async Task<string> GetNotifyIntentionConfirmingUrl(CommonInjectionModel injectionModel)
        {
            // Shares the cache with the other two getters, so a list already fetched by them is
            // used as is.
            bool isOem = (CoreConstFactory.Const.APP_MODE == Core.Const.AppMode.OEM);
            if (_westLineActorUrlListResponse == null)
            {
                CipheredConnectSettingModelRepository connectSettingRepository =
                    SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();

                CipheredAccountConnectSettingModel accountConnectSettingModel =
                    new CipheredAccountConnectSettingModel();

                CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
                
                try
                {
                    try
                    {
                        connectSetting = connectSettingRepository.LoadDefault();
                    }
                    catch (FileNotExistException fc)
                    {
                        LogSingleton.Instance.Error(fc);
                        accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                        connectSetting.Models.Add(accountConnectSettingModel);
                        connectSettingRepository.SaveDefault(connectSetting);
                    }
                    catch (MessagePackSerializationException me)
                    {
                        LogSingleton.Instance.Error(me);
                        accountConnectSettingModel = new CipheredAccountConnectSettingModel();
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
                WestLineActorUrlListRepository westLineActorUrlListRepository =
                                       new WestLineActorUrlListRepository();
                _westLineActorUrlListResponse  =
                    await westLineActorUrlListRepository.GetClient(connectSetting.InternetProtocol).GetAsync(injectionModel, isOem);
            }
            // The constant fallback applies only when both confirming URLs are null or empty; if
            // either is set, the mode's own field is returned, so OEM mode with only the Pro URL
            // present returns the OEM field's null or empty value.
            if(!string.IsNullOrEmpty(_westLineActorUrlListResponse.notify_intention_conf_url_oem) ||
                !string.IsNullOrEmpty(_westLineActorUrlListResponse.notify_intention_conf_url_pro))
            {
                return isOem ? _westLineActorUrlListResponse.notify_intention_conf_url_oem : _westLineActorUrlListResponse.notify_intention_conf_url_pro;
            }

            // Fallback from the UI constants when the fetched list carries no confirming URL at
            // all.
            return UiConstFactory.Const.WEST_LINE_ACTOR_NOTIFY_INTENTION_CONFIRMING_URL;
        }
        #endregion
    }
}
