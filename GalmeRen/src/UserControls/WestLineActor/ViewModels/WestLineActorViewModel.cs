/*
 * View model for the West line actor page that turns Prism navigation parameters into the URL the
 * page shows. On each navigation it loads the ciphered login settings, rewriting a default file
 * when that file is missing or unreadable. It then reads LoginId, Password and LoginUrl from the
 * parameters and picks either the passed URL or a configured default. Because IsNavigationTarget
 * returns true, the same instance is reused, and from the second navigation on it briefly sets
 * DefaultUri to a placeholder before setting the real URL.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using GalmeRen.API.Models;
using GalmeRen.API.Models.ExternalInformation;
using GalmeRen.Const;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.Login.Views;
using GalmeRen.Utils;
using MessagePack;
using MessagePack.Internal;
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Regions;
using Reactive.Bindings;
using Unity;

namespace GalmeRen.UserControls.WestLineActor.ViewModels
{
    /// <summary>
    /// 西回線アクター.
    /// </summary>
    public class WestLineActorViewModel : BindableBase, IDisposable, INavigationAware
    {
        #region Property

        /// <summary>
        /// Filled by Unity property injection after construction, so neither property is available
        /// in the constructor.
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        #region Reactive Property

        public ReactiveProperty<string> WestLineActorUrl { get; set; } =
            new ReactiveProperty<string>();

        public ReactiveProperty<string> LoginId { get; set; } =
            new ReactiveProperty<string>();

        public ReactiveProperty<string> Password { get; set; } =
            new ReactiveProperty<string>();

        public ReactiveProperty<string> LoginUrl
        {
            get;
            set;
        } = new ReactiveProperty<string>();

        public ReactiveProperty<string> DefaultUri { get; set; } = new ReactiveProperty<string>();

        #endregion

        #region プログラム

        /// <summary>
        /// True until the first OnNavigatedTo completes its URL selection; it decides whether
        /// DefaultUri is refreshed.
        /// </summary>
        private bool _isFirst = true; 
        
        #endregion

        #endregion

        #region コンストラクタ

        public WestLineActorViewModel()
        {
        }
        
        #endregion
        
        #region メソッド

        /// <summary>
        /// インスタンス解放.
        /// </summary>
        public void Dispose()
        {
            WestLineActorUrl.Dispose();
            LoginId.Dispose();
            Password.Dispose();
            DefaultUri.Dispose();
        }

        #endregion

        #region PrismLibraryメソッド
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            CipheredLoginSettingModelRepository loginSettingRepository =
                SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
            
            CipheredLoginSettingModel cipheredLoginSettingModel = 
                new CipheredLoginSettingModel();
            
            try
            {
                try
                {
                    // The loaded values are copied into a fresh model; on a missing or
                    // undeserializable file, a new default is saved and the model keeps its
                    // defaults.
                    cipheredLoginSettingModel.Copy(loginSettingRepository.LoadDefault());
                }
                catch (FileNotExistException fc)
                {
                    LogSingleton.Instance.Error(fc);
                    loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
                }
                catch (MessagePackSerializationException me)
                {
                    LogSingleton.Instance.Error(me);
                    loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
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
            
            // The as casts yield null for absent or non-string parameters.
            LoginId.Value = navigationContext.Parameters["LoginId"] as string;
            Password.Value = navigationContext.Parameters["Password"] as string;
            LoginUrl.Value = navigationContext.Parameters["LoginUrl"] as string; 

            // Only the exact empty string selects the configured default; a null LoginUrl takes
            // the else branch.
            if (LoginUrl.Value == "")
            {
                UriBuilder uriBuilder1 = new UriBuilder(
                    new Uri(UiConstFactory.Const.WEST_LINE_ACTOR_LOGIN_URL));
                WestLineActorUrl.Value = uriBuilder1.Uri.ToString();
            }
            else
            {
                // Round-tripping through UriBuilder stores the Uri's normalized string rather than
                // the raw parameter text.
                UriBuilder uriBuilder = new UriBuilder(
                    new Uri(LoginUrl.Value));
                WestLineActorUrl.Value = uriBuilder.Uri.ToString();
            }
            // ReactiveProperty by default raises a change only for a differing value, so setting a
            // placeholder first and waiting one second lets a repeat of the same URL still notify
            // bindings; the first navigation leaves DefaultUri unset.
            if (!_isFirst)
            {
                DefaultUri.Value = "urltext";
                await Task.Delay(1000);
                DefaultUri.Value = WestLineActorUrl.Value;
            }
            _isFirst = false;
        }

        /// <summary>
        /// Always true, so Prism reuses this instance instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion 
    }
}
