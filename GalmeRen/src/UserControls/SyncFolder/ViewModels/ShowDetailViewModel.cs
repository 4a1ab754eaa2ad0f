/*
 * Shows the details of one sync folder and sends the user on to the settings change, delete or
 * withdrawal screens inside "SyncFolderRegion". OnNavigatedTo reads the object id, previous screen
 * and cancellation source from the navigation parameters, then starts SetSyncFolderInfo without
 * awaiting it. SetSyncFolderInfo loads the ciphered connect settings into the model, fetches the
 * folder detail with the shared token, and copies the results into bindable properties. Each
 * button handler passes the same object id and cancellation source to the next view, so one source
 * created by the dialog covers every screen. The back button and a failed fetch both publish
 * CloseDialogEvent with false, which closes the dialog.
 */
using GalmeRen.Const;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Core.Commanders;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.UserControls.SyncFolder.Events;
using GalmeRen.UserControls.SyncFolder.Models;
using GalmeRen.ViewModels;
using MessagePack;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    /// <summary>
    /// KeepAlive returns false, so Prism removes this view from the region once it is deactivated,
    /// and a later navigation here builds a fresh instance that loads its data again.
    /// </summary>
    public class ShowDetailViewModel : BindableBase, INavigationAware, IDisposable, IRegionMemberLifetime
    {
        /// <summary>
        /// Holds the four command subscriptions made in the constructor, so that Dispose detaches
        /// all of them together.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>
        /// タスクキャンセル用CancellationTokenSource
        /// </summary>
        private CancellationTokenSource cts;


        /// <summary>
        /// Nullable, so every publish goes through the null-conditional operator and does nothing
        /// when no aggregator is present.
        /// </summary>
        private readonly IEventAggregator? eventAggregator;

        /// <summary>
        /// Owned by this instance; it gets ConnectSetting only on a successful settings load, and
        /// its detail fields are filled by GetDetailAsync before the properties below read them.
        /// </summary>
        private readonly SyncFolderModel syncFolderModel = new SyncFolderModel();

        /// <summary>
        /// 遷移元メニュー
        /// </summary>
        private SyncFolderMenu previousScreen;

        private readonly MainWindowViewModel? dataContext;


        /// <summary>
        /// Injected by Unity through the property. Calls use ?., so navigation does nothing if
        /// injection did not happen.
        /// </summary>
        [Dependency]
        public IRegionManager? RegionManager { get; set; }


        /// <summary>
        /// Empty until OnNavigatedTo sets it from the "ObjectId" parameter; it is then used for the
        /// detail fetch and forwarded unchanged to the next screens.
        /// </summary>
        private string objectId = "";
        /// <summary>
        /// 画面遷移間隔保持
        /// 別タブ誘導に伴いFalseでお願いします
        /// </summary>
        public bool KeepAlive => false;


        /// <summary>
        /// Set to true when loading starts. It is cleared after the properties are filled or when
        /// the settings load fails.
        /// </summary>
        public ReactiveProperty<bool> IsVisibleProgress { get; } = new ReactiveProperty<bool>();


        private string folderName = "";
        public string FolderName
        {
            get { return this.folderName; }
            set { this.SetProperty(ref this.folderName, value); }
        }

        private string limitCapacity = "";
        public string LimitCapacity
        {
            get { return this.limitCapacity; }
            set { this.SetProperty(ref this.limitCapacity, value); }
        }

        private string loginId = "";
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

        private string createDate = "";
        public string CreateDate
        {
            get { return this.createDate; }
            set { this.SetProperty(ref this.createDate, value); }
        }

        /// <summary>
        /// Replaced on each load with a read-only view built from the model's member list, so the
        /// bound list follows that source.
        /// </summary>
        private ReadOnlyReactiveCollection<MemberViewModel> memberList;
        public ReadOnlyReactiveCollection<MemberViewModel> MemberList
        {
            get { return this.memberList; }
            set { this.SetProperty(ref this.memberList, value); }
        }

        private string message = "";
        public string Message
        {
            get { return this.message; }
            set { this.SetProperty(ref this.message, value); }
        }

        private bool isAuthor;
        public bool IsAuthor
        {
            get { return this.isAuthor; }
            set { this.SetProperty(ref this.isAuthor, value); }
        }

        private bool isGuest;
        public bool IsGuest
        {
            get { return this.isGuest; }
            set { this.SetProperty(ref this.isGuest, value); }
        }


        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickSettingButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickDeleteButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickWithdrawalButtonCommand { get; } = new ReactiveCommand();


        /// <summary>
        /// Each command is wired to its handler, and each subscription is added to disposables so
        /// that Dispose detaches them.
        /// </summary>
        public ShowDetailViewModel(IEventAggregator eventAggregator)
        {
            this.dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;

            this.eventAggregator = eventAggregator;

            this.OnClickBackButtonCommand
                .Subscribe(_ => OnClickBackButtonAction())
                .AddTo(this.disposables);
            this.OnClickSettingButtonCommand
                .Subscribe(_ => OnClickSettingButtonAction())
                .AddTo(this.disposables);
            this.OnClickDeleteButtonCommand
                .Subscribe(_ => OnClickDeleteButtonAction())
                .AddTo(this.disposables);
            this.OnClickWithdrawalButtonCommand
                .Subscribe(_ => OnClickWithdrawalButtonAction())
                .AddTo(this.disposables);
        }

        /// <summary>
        /// Called fire-and-forget from OnNavigatedTo, so navigation finishes before the detail
        /// arrives and the progress flag covers the gap. Because the method is async void, an
        /// exception it rethrows goes to the synchronization context and never reaches the caller.
        /// </summary>
        private async void SetSyncFolderInfo()
        {
            // プログレスバー表示
            this.IsVisibleProgress.Value = true;

            // クラウド情報ファイルを呼び出し
            var connectSettingRepository = Core.Repositories.SettingFileRepositoryFactory
                                                        .CreateCipheredConnectSettingModelRepository();

            // Starts empty. If the file is missing or cannot be deserialized by MessagePack, this
            // empty instance is written back as the default file, so the next load finds a
            // readable file.
            var connectSetting = new CipheredConnectSettingModel();

            try
            {
                // The inner catches recover from exactly two failures. Any other exception hides
                // the progress and is rethrown to the outer catch, which logs it, hides the
                // progress again and rethrows.
                try
                {
                    // 設定値を取得
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                    // Only reached when the load succeeded. On the two recovery paths the model
                    // keeps whatever ConnectSetting it had before.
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


            // Uses the dialog-owned token, so closing the dialog cancels a fetch that is still
            // running.
            try
            {
                //共有フォルダ情報取得
                await this.syncFolderModel.GetDetailAsync(this.objectId, cts.Token);
            }
            catch
            {
                //一覧画面表示によるエラー
                this.eventAggregator?.GetEvent<CloseDialogEvent>().Publish(false);
                // Any fetch failure, cancellation included, closes the dialog without a reload
                // request and skips filling the fields.
                return;
            }



            this.FolderName = this.syncFolderModel.FolderName;

            //容量設定有り無し判定
            if (syncFolderModel.LimitCapacity == SyncFolderCapacitySetting.NotSet)
            {
                // When capacity is NotSet, a fixed label is shown. Otherwise the label has
                // UsedCapacity appended, so a value of 120 shows the set label, a full-width
                // space, then "120MB".
                this.LimitCapacity = "設定なし";
            }
            else
            {
                this.LimitCapacity = "設定あり　" + this.syncFolderModel.UsedCapacity + "MB";
            }
            this.LoginId = this.syncFolderModel.LoginId;
            this.MailAddress = this.syncFolderModel.MailAddress;
            this.CreateDate = this.syncFolderModel.CreateDate;
            // A new read-only collection replaces the previous one, and SetProperty raises the
            // change so the bound list switches to it.
            this.MemberList = this.syncFolderModel.MemberInfo.MemberList.ToReadOnlyReactiveCollection();
            this.Message = this.syncFolderModel.Message;


            //権限判定
            if (this.syncFolderModel.SyncConfiguration == "0")
            {
                // Only the exact string "0" sets the author flags; any other value, including
                // empty, sets the guest flags. The two flags are always set opposite to each
                // other.
                IsAuthor = true;
                IsGuest = false;
            }
            else
            {
                IsAuthor = false;
                IsGuest = true;
            }


            //プログレスバー解除
            this.IsVisibleProgress.Value = false;
        }

        #region

        /// <summary>
        /// 戻るボタン処理
        /// </summary>
        private void OnClickBackButtonAction()
        {
            //一覧画面へ遷移
            eventAggregator?.GetEvent<CloseDialogEvent>().Publish(false);
            return;
        }

        /// <summary>
        /// 設定変更ボタン処理
        /// </summary>
        private void OnClickSettingButtonAction()
        {
            //メンバー一覧設定画面へ遷移
            var parameters = new NavigationParameters();
            // The cancellation source is passed on, not copied, and this view never cancels or
            // disposes it; the dialog does both on close.
            parameters.Add("ObjectId", this.objectId);
            parameters.Add("PreviousScreen", SyncFolderMenu.ShowDetail);
            parameters.Add("Cts", this.cts);
            // Only the settings change target gets GetDetailInfoFlg, set to true, as
            // SwitchingScreenViewModel does for the same view.
            parameters.Add("GetDetailInfoFlg", true);
            this.RegionManager?.RequestNavigate("SyncFolderRegion", "SettingChangeView", parameters);
        }

        /// <summary>
        /// 同期フォルダ削除ボタン処理
        /// </summary>
        private void OnClickDeleteButtonAction()
        {
            //同期フォルダ削除画面へ遷移
            var parameters = new NavigationParameters();
            parameters.Add("ObjectId", this.objectId);
            parameters.Add("PreviousScreen", SyncFolderMenu.ShowDetail);
            parameters.Add("Cts", this.cts);
            // Same parameter set as the settings change, without the detail flag.
            this.RegionManager?.RequestNavigate("SyncFolderRegion", "DeleteView", parameters);
        }

        /// <summary>
        /// 脱退ボタン処理
        /// </summary>
        private void OnClickWithdrawalButtonAction()
        {
            //メンバー退会画面へ遷移
            var parameters = new NavigationParameters();
            parameters.Add("ObjectId", this.objectId);
            parameters.Add("PreviousScreen", SyncFolderMenu.ShowDetail);
            parameters.Add("Cts", this.cts);
            // Marks ShowDetail as the origin, so WithdrawalView's back button returns here.
            this.RegionManager?.RequestNavigate("SyncFolderRegion", "WithdrawalView", parameters);
        }

        /// <summary>
        /// Detaches only the command subscriptions. The cancellation source belongs to the dialog
        /// and is left alone.
        /// </summary>
        public void Dispose()
        {
            disposables.Dispose();
        }

        #endregion

        #region INavigationAware

        /// <summary>
        /// PreviousScreen must be present, because unboxing a missing value into the enum throws.
        /// ObjectId becomes null if the value is not a string.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.objectId = navigationContext.Parameters["ObjectId"] as string;
            this.previousScreen = (SyncFolderMenu)navigationContext.Parameters["PreviousScreen"];
            this.cts = (CancellationTokenSource)navigationContext.Parameters["Cts"];

            //同期フォルダ情報を設定
            SetSyncFolderInfo();

        }

        /// <summary>
        /// Returning true lets Prism reuse an instance already in the region instead of creating
        /// another.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        #endregion
    }
}
