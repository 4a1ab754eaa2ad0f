/*
 * Shows a short summary of one sync folder and lets the user withdraw from it. OnNavigatedTo takes
 * the object id and the dialog's cancellation source and starts SetSyncFolderInfo, which loads
 * settings and detail as the detail screen does. The withdraw button runs Withdrawal through
 * ExclusiveFuncController, so it runs under the NowContractorSyncSetting state with the dialog
 * token. A message returned by that call is shown and logged instead. After a successful
 * withdrawal, the folder's tree item is removed on the UI thread and CloseDialogEvent(true) asks
 * the opener to reload. The back button and a failed detail load both navigate to ShowDetailView.
 */
using GalmeRen.Const;
using GalmeRen.API.Models;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.ViewModels;
using MessagePack;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using Unity;
using System.Windows.Threading;
using GalmeRen.UserControls.SyncFolder.Events;
using GalmeRen.UserControls.SyncFolder.Models;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.UserControls.FolderList.ViewModels;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    public class WithdrawalViewModel : BindableBase, INavigationAware, IDisposable
    {

        private readonly CompositeDisposable disposables = new CompositeDisposable();

        private readonly SyncFolderModel syncFolderModel = new SyncFolderModel();

        /// <summary>
        /// Built from the main window's InjectionModel; the constructor dereferences dataContext,
        /// so the main window's DataContext must be a MainWindowViewModel.
        /// </summary>
        private readonly MessageDialogController messageDialogController;

        private CancellationTokenSource cts;

        /// <summary>
        /// Captured in the constructor; Withdrawal uses it to change the folder tree on this
        /// thread.
        /// </summary>
        private readonly Dispatcher dispatcher;

        private readonly IEventAggregator? eventAggregator;

        private readonly MainWindowViewModel? dataContext;

        private CipheredConnectSettingModel connectSetting;


        [Dependency]
        public IRegionManager? RegionManager { get; set; }

        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; } = null!;


        private string objectId ="";

        public ReactiveProperty<bool> IsVisibleProgress { get; } = new ReactiveProperty<bool>();

        private string folderName = "";
        public string FolderName
        {
            get { return this.folderName; }
            set { this.SetProperty(ref this.folderName, value); }
        }

        private string loginId ="";
        public string LoginId
        {
            get { return this.loginId; }
            set { this.SetProperty(ref this.loginId, value); }
        }

        private string mailAddress = "";
        public string MailAddress
        {
            get { return this.mailAddress; }
            set { this.SetProperty(ref this.mailAddress, value); }
        }

        private string limitCapacity = "";
        public string LimitCapacity
        {
            get { return this.limitCapacity; }
            set { this.SetProperty(ref this.limitCapacity, value); }
        }

        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickWithdrawalButtonCommand { get; } = new ReactiveCommand();

        public WithdrawalViewModel(IEventAggregator eventAggregator)
        {
            this.dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            this.eventAggregator = eventAggregator;

            this.dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // Throws here if the main window's DataContext was not a MainWindowViewModel, since as
            // then yields null.
            this.messageDialogController = new MessageDialogController(dataContext.InjectionModel);

            this.OnClickBackButtonCommand
                .Subscribe(_ => OnClickBackButtonAction())
                .AddTo(this.disposables);
            this.OnClickWithdrawalButtonCommand
                .Subscribe(_ => OnClickWithdrawalButtonAction())
                .AddTo(this.disposables);
        }

        #region

        /// <summary>
        /// 戻るボタン処理
        /// </summary>
        private void OnClickBackButtonAction()
        {
            //メンバー一覧画面へ遷移
            var parameters = new NavigationParameters();
            parameters.Add("ObjectId", this.objectId);
            parameters.Add("PreviousScreen", SyncFolderMenu.Withdrawal);
            parameters.Add("Cts", this.cts);
            // PreviousScreen Withdrawal tells the detail view where the user came from.
            this.RegionManager?.RequestNavigate("SyncFolderRegion", "ShowDetailView", parameters);
            return;
        }

        /// <summary>
        /// 脱退ボタン処理
        /// </summary>
        private void OnClickWithdrawalButtonAction()
        {
            // プログレスバー表示
            this.IsVisibleProgress.Value = true;

            // The token is the dialog-owned one, so closing the dialog cancels a withdrawal that
            // is still in progress.
            var exclusiveTask = ExclusiveFuncController.Instance.TryExecute(
                    ExecutingServiceState.NowContractorSyncSetting,
                    this.cts.Token,
                    (ct) => Withdrawal(ct));

            //競合起動時のエラー処理
            MessagesForUsers? message = exclusiveTask.GetMessage();
            // A message means the result carried one for the user, which the Japanese comment ties
            // to a conflicting start. It is shown and logged, and the progress is hidden. Without
            // a message, the progress stays on until Withdrawal clears it on failure or the dialog
            // closes on success.
            if (message != null)
            {
                messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);

                // プログレスバー解除
                IsVisibleProgress.Value = false;

                return;
            }

            return;
        }

        /// <summary>
        /// 退会メッセージに変更
        /// </summary>
        private void Withdrawal(CancellationToken ct)
        {
            // An exception from the model call or from the tree update lands in the catch below,
            // which hides the progress, keeps the dialog open and skips the close event.
            try
            {
                //une処理実行
                syncFolderModel.Withdrawal(this.objectId, ct);
                // Invoke blocks until the UI thread has run the update, so the tree is changed
                // before the close event is published.
                this.dispatcher.Invoke(() =>
                {
                    // The item is detached from its parent only when the object id is known.
                    // DeleteTreeItem runs either way.
                    if (FolderModel.ObjectIdTreeItems.ContainsKey(objectId)) 
                    {
                        var item = FolderModel.ObjectIdTreeItems[objectId];
                        item.Parent.Children.Remove(item);
                    }
                    FolderModel.DeleteTreeItem(objectId);

                });
                

            }
            catch
            {
                //une処理エラー
                IsVisibleProgress.Value = false;
                return;
            }

            //一覧画面へ遷移
            eventAggregator?.GetEvent<CloseDialogEvent>().Publish(true);
            return;

        }

        /// <summary>
        /// Detaches only the two command subscriptions; the cancellation source stays with the
        /// dialog.
        /// </summary>
        public void Dispose()
        {
            disposables.Dispose();
        }


        /// <summary>
        /// Get詳細情報
        /// </summary>
        private async void SetSyncFolderInfo()
        {
            // プログレスバー表示
            //異常発生時はプログレスバー解除
            this.IsVisibleProgress.Value = true;

            // クラウド情報ファイルを呼び出し
            var connectSettingRepository = Core.Repositories.SettingFileRepositoryFactory
                                                        .CreateCipheredConnectSettingModelRepository();

            // Kept in a field. When the file is missing or cannot be deserialized by MessagePack,
            // this empty instance is saved as the new default.
            this.connectSetting = new CipheredConnectSettingModel();

            try
            {
                // The inner catches recover from exactly two failures. Any other exception hides
                // the progress and is rethrown to the outer catch, which logs it and rethrows.
                try
                {
                    // 設定値を取得
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                    this.syncFolderModel.ConnectSetting = connectSetting;
                }
                catch (FileNotExistException ex)
                {
                    //クラウド情報ファイルを初期値で作成
                    LogSingleton.Instance.Error(ex);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    //クラウド情報ファイルを初期値で作成
                    LogSingleton.Instance.Error(ex);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch
                {
                    IsVisibleProgress.Value = false;
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                IsVisibleProgress.Value = false;
                throw;
            }


            try
            {
                //共有フォルダ情報取得
                await this.syncFolderModel.GetDetailAsync(this.objectId, cts.Token);
            }
            catch
            {
                //共有フォルダ情報取得に失敗
                IsVisibleProgress.Value = false;

                //メニュー表示画面へ遷移
                var parameters = new NavigationParameters();
                parameters.Add("ObjectId", this.objectId);
                parameters.Add("PreviousScreen", SyncFolderMenu.Withdrawal);
                parameters.Add("Cts", cts);
                // Passes the same cancellation source back, so the detail screen keeps sharing the
                // dialog's token.
                this.RegionManager?.RequestNavigate("SyncFolderRegion", "ShowDetailView", parameters);

                return;
            }

            
            
            this.FolderName = this.syncFolderModel.FolderName;

            //容量設定有り無し判定
            if (syncFolderModel.LimitCapacity == SyncFolderCapacitySetting.NotSet)
            {
                this.LimitCapacity = "設定なし";
            }
            else
            {
                // When capacity is set, UsedCapacity is appended, so 120 shows the set label, a
                // full-width space, then "120MB".
                this.LimitCapacity = "設定あり　" + this.syncFolderModel.UsedCapacity + "MB";
            }
            this.LoginId = this.syncFolderModel.LoginId;
            this.MailAddress = this.syncFolderModel.MailAddress;

            //プログレスバー解除
            this.IsVisibleProgress.Value = false;
        }

        #endregion

        #region INavigationAware

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // PreviousScreen is not read here. ObjectId becomes null if the value is not a string.
            this.objectId = navigationContext.Parameters["ObjectId"] as string;
            this.cts = (CancellationTokenSource)navigationContext.Parameters["Cts"];

            //同期フォルダ情報を取得
            SetSyncFolderInfo();
        }

        /// <summary>
        /// Returning true lets Prism reuse an instance already in the region.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {


        }

        #endregion
    }
}
