/*
 * Supplies the text shown beside a progress ring. Each time the view is navigated to, it copies
 * the "Message" navigation parameter into Message, or uses a default text when none is usable. The
 * region manager, container provider and parameters are filled by Unity property injection, not by
 * the constructor. Every navigation request is accepted, and the screen asks not to be kept in the
 * navigation journal.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.API.Utils;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Unity;

namespace GalmeRen.UserControls.ProgressRing.ViewModels {
    /// <summary>
    /// プログレスリングユーザーコントロールビューモデル
    /// </summary>
    public class ProgressRingViewModel : BindableBase, IJournalAware, INavigationAware {
        /// <summary>
        /// テキストブロックに表示するメッセージ
        /// </summary>
        private string _Message = null;
        /// <summary>
        /// テキストブロックに表示するメッセージ
        /// </summary>
        public string Message { get => _Message; set => SetProperty(ref _Message, value); }
        /// <summary>
        /// 領域マネージャー
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }
        /// <summary>
        /// 遷移元のコンテナプロバイダー
        /// </summary>
        [Dependency]
        public IContainerProvider ContainerProvider { get; set; } = null;
        /// <summary>
        /// 前の画面から渡されたパラメータ
        /// </summary>
        [Dependency]
        public NavigationParameters Params { get; set; } = null;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProgressRingViewModel() { }

        #region -- Prism.Regions.INavigationAware
        /// <summary>
        /// 遷移時確定処理
        /// </summary>
        /// <param name="navigationContext">遷移コンテキスト</param>
        public void OnNavigatedTo(NavigationContext navigationContext) {
            // 渡されたメッセージをメッセージに登録
            string message = navigationContext.Parameters["Message"] as string;
            // A value that is not a string becomes null through the as cast and, like an empty
            // string, gets the default text.
            if (!string.IsNullOrEmpty(message)) {
                this.Message = message;
            } else {
                this.Message = "処理中";
            }
        }
        /// <summary>
        /// 遷移要求通知
        /// </summary>
        /// <param name="navigationContext">遷移コンテキスト</param>
        /// <returns>遷移継続の可否</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext) {
            // Returning true lets Prism reuse the existing instance, so OnNavigatedTo runs again
            // and replaces Message with the new text.
            return true;
        }
        /// <summary>
        /// 遷移離脱時確定処理
        /// </summary>
        /// <param name="navigationContext">遷移コンテキスト</param>
        public void OnNavigatedFrom(NavigationContext navigationContext) { }
        #endregion

        #region -- Prism.Regions.IJournalAware
        /// <summary>
        /// 履歴に保持するかどうか
        /// </summary>
        /// <returns>履歴に保持する場合はtrue、そうでない場合はfalse</returns>
        public bool PersistInHistory() {
            // False keeps this temporary screen out of the journal, so going back does not return
            // to it.
            return false;
        }
        #endregion
    }
}
