/*
 * Backs the lock screen. On navigation it copies the AccountRemainingTime parameter into a
 * bindable reactive property. The back command asks the region manager to show LoginView in
 * ContentRegion. Dispose releases the property and the command.
 */
using Prism.Mvvm;
using Prism.Regions;
using Reactive.Bindings;
using System;
using Unity;

namespace GalmeRen.UserControls.Login.ViewModels
{
    /// <summary>
    /// ロック画面のViewModelクラス
    /// </summary>
    public class LoginLockViewModel : BindableBase, IDisposable, INavigationAware
    {
        #region プロパティ
        /// <summary>
        /// Unity sets this by property injection after the constructor runs, and it is read only
        /// when the back command executes.
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }
        #endregion

        #region コマンドプロパティ
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();
        #endregion

        #region プロパティ
        public ReactiveProperty<string> AccountRemainingTime { get; } = new ReactiveProperty<string>();
        #endregion

        #region コンストラクタ
        public LoginLockViewModel()
        {
            AccountRemainingTime!.Subscribe();
            OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
        }
        #endregion

        #region 画面操作アクション
        /// <summary>
        /// 戻るボタン押下時のアクション。<br/>
        /// ログイン画面に遷移する。
        /// </summary>
        private void _OnClickBackButtonAction()
        {
            RegionManager.RequestNavigate("ContentRegion", "LoginView");
        }
        #endregion

        #region リソース解放
        public void Dispose()
        {
            AccountRemainingTime!.Dispose();
            OnClickBackButtonCommand.Dispose();
        }
        #endregion

        #region ナビゲーション制御アクション
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // If the parameter is missing or is not a string, as yields null and the displayed
            // value becomes null.
            var accountRemainingTime = navigationContext.Parameters["AccountRemainingTime"] as string;
            AccountRemainingTime!.Value = accountRemainingTime;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse an existing instance, so OnNavigatedTo refreshes the
            // time on each visit.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
        #endregion
    }
}
