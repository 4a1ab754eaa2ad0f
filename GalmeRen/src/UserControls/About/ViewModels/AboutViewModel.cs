/*
 * Backs the version-information screen: each time it is navigated to, it copies the display name
 * and authentication type from the injected CommonInjectionModel into two reactive properties for
 * the header. The back command steps the ContentRegion navigation journal back one entry. Each
 * reactive property mirrors its value into a private property through SetProperty, so bindable
 * change notification fires as well. RegionManager and InjectionModel come from Unity property
 * injection, so both must be set before navigation or the back command runs.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Utils;
using Prism.Mvvm;
using Prism.Regions;
using Reactive.Bindings;
using System;
using System.Reactive.Subjects;
using System.Windows;
using GalmeRen.Core.Utils;
using Prism.Services.Dialogs;
using System.Windows.Threading;
using Unity;

namespace GalmeRen.UserControls.About.ViewModels
{
    /// <summary>
    /// バージョン情報画面 の View Model
    /// </summary>
    public class AboutViewModel : BindableBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// Prismのナビゲーション(指定のリージョンへの画面遷移時に使用)
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// 環境情報が記載されたモデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// ヘッダーに表示するユーザー名
        /// </summary>
        public ReactiveProperty<string> HeaderUserName { get; } = new ReactiveProperty<string>();
        private string _headerUserName;
        private string _HeaderUserName
        {
            get
            {
                return _headerUserName;
            }
            set
            {
                SetProperty(ref _headerUserName, value);
            }
        }

        /// <summary>
        /// ヘッダーに表示する認証種別
        /// </summary>
        public ReactiveProperty<AuthenticationType> HeaderAuthType { get; } = new ReactiveProperty<AuthenticationType>();
        private AuthenticationType _headerAuthType;
        private AuthenticationType _HeaderAuthType
        {
            get
            {
                return _headerAuthType;
            }
            set
            {
                SetProperty(ref _headerAuthType, value);
            }
        }

        /// <summary>
        /// 戻るボタンクリック時のコマンド
        /// </summary>
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// コンストラクタ(命令の購読の登録、Stream処理の登録)
        /// </summary>
        public AboutViewModel()
        {
            // Every value pushed into a ReactiveProperty is copied into its private mirror, and
            // SetProperty raises PropertyChanged only when the value actually differs.
            HeaderUserName.Subscribe(x => _HeaderUserName = x);
            HeaderAuthType.Subscribe(x => _HeaderAuthType = x);


            OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
        }

        /// <summary>
        /// 戻るボタンクリック時の処理
        /// </summary>
        private void _OnClickBackButtonAction()
        {
            // Goes back to whichever view ContentRegion showed before this one, using the region's
            // journal rather than a fixed target view.
            RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Disposing the reactive properties and the command ends the subscriptions made in the
            // constructor.
            HeaderUserName.Dispose();
            HeaderAuthType.Dispose();
            OnClickBackButtonCommand.Dispose();
        }

        /// <summary>
        /// このインスタンス上での遷移を許可する
        /// </summary>
        /// <param name="navigationContext">未使用</param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this existing instance when navigating to the view
            // again, instead of creating a new one.
            return true;
        }

        /// <summary>
        /// 画面から移動する際に呼ばれるメソッド
        /// </summary>
        /// <param name="navigationContext">ナヴィゲーションコンテキスト</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
         
        }

        /// <summary>
        /// 遷移先に表示されるインスタンス上で呼ばれるメソッド
        /// </summary>
        /// <param name="navigationContext">ナヴィゲーションコンテキスト</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The header is refreshed on every arrival, so changes made to the injected model
            // since the last visit show up here.
            HeaderUserName.Value = InjectionModel.DisplayName;
            HeaderAuthType.Value = InjectionModel.AuthType;
        }
    }
}
