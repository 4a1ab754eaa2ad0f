/*
 * Drives the step of a sync-folder creation flow where the user enters a folder name, a capacity
 * setting, a message and a member list. Reactive properties bound to the view feed
 * NextButtonEnabled on every change, and ValidationCheck runs again when Next is clicked before
 * the collected SyncFolderModel moves on to the confirm view. Members come from OnNavigatedTo,
 * which adds the logged-in account, and from AddMemberEvent. Each change to the list is followed
 * by EnableMemberList, which rebuilds the bound collection, the any-checked flag and the delete
 * command. The cancellation source received on navigation is passed on unchanged to the next view.
 */
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Prism.Unity;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using Unity;
using GalmeRen.API.Models;
using GalmeRen.Controllers;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.SyncFolder.Events;
using System.Text.RegularExpressions;
using GalmeRen.UserControls.SyncFolder.Models;
using GalmeRen.Controllers.MessageDialog;
using System.Linq;
using GalmeRen.ViewModels;
using System;
using GalmeRen.Const;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    /// <summary>
    /// View model for the new sync folder input screen; it is disposable so that every subscription
    /// collected in disposables can be released together.
    /// </summary>
    public class NewCreateViewModel : BindableBase, INavigationAware, IDisposable
    {
        // イベントアグリゲータ
        private readonly IEventAggregator eventAggregator;

        // データコンテキストのMainWindowViewModel
        private readonly MainWindowViewModel dataContext;

        // キャンセルトークン
        private CancellationTokenSource cts;

        /// <summary>
        /// The main window region manager.
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// The common dialog service
        /// </summary>
        [Dependency]
        public IDialogService DialogService { get; set; }

        // メッセージ表示用モデル
        [Dependency]
        public CommonInjectionModel InjectionModel {get; set; }

        public ReactiveProperty<string> FolderName { get; set; } = new ReactiveProperty<string>();
        /// <summary>
        /// When this holds SyncFolderCapacitySetting.ToSet, UsedCapacity must be filled with
        /// digits; for any other value ValidationCheck clears UsedCapacity to an empty string.
        /// </summary>
        public ReactiveProperty<SyncFolderCapacitySetting> LimitCapacity { get; set; } = new ReactiveProperty<SyncFolderCapacitySetting>();
        public ReactiveProperty<string> UsedCapacity { get; set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> Message { get; set; } = new ReactiveProperty<string>();
        public ReactiveProperty<bool> IsOEM { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsStorageOnly { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsNextButtonEnabled { get; } = new ReactiveProperty<bool>();
        /// <summary>
        /// Collects command and property subscriptions and each collection built by
        /// EnableMemberList, so that Dispose releases them together.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        /// <summary>
        /// Holds the working member list; because IsNavigationTarget returns true and the instance
        /// is reused, this list survives repeated navigations to the view.
        /// </summary>
        private MemberModel memberInfo = new MemberModel();
        public ReactiveCommand OnClickAddMemberButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickHistoryButtonCommand { get; } = new ReactiveCommand();
        /// <summary>
        /// Has a setter because EnableMemberList replaces it with a new command whose CanExecute
        /// follows AnyChecked.
        /// </summary>
        public ReactiveCommand OnClickDeleteButtonCommand { get; set; } = new ReactiveCommand();
        public ReactiveCommand OnClickNextButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickMemberListCommand { get; } = new ReactiveCommand();
        /// <summary>
        /// Rebuilt by EnableMemberList after every change to memberInfo.MemberList, then announced
        /// through RaisePropertyChanged(null).
        /// </summary>
        public ReadOnlyReactiveCollection<MemberViewModel> MemberList { get; set; }
        /// <summary>
        /// True while at least one member captured at the last EnableMemberList call has IsChecked
        /// set.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> AnyChecked { get; set; }

        public NewCreateViewModel(IEventAggregator eventAggregator)
        {
            // Reads the main window's view model so that ShowErrorDialog can use its DialogService
            // and the constructor can take its InjectionModel.
            dataContext = ((FrameworkElement)Application.Current.MainWindow).DataContext as MainWindowViewModel;
            InjectionModel = dataContext.InjectionModel;

            // イベント集約
            this.eventAggregator = eventAggregator;

            OnClickAddMemberButtonCommand.Subscribe(_ => OnClickAddMemberButtonAction()).AddTo(disposables);
            OnClickHistoryButtonCommand.Subscribe(_ => OnClickHistoryButtonAction()).AddTo(disposables);
            // Replaces the initially created command with one whose CanExecute follows
            // IsNextButtonEnabled, starting as executable before the first value arrives.
            OnClickNextButtonCommand = IsNextButtonEnabled.Select(x => x).ToReactiveCommand(true);
            OnClickNextButtonCommand.Subscribe(_ => OnClickNextButtonAction()).AddTo(disposables);
            OnClickBackButtonCommand.Subscribe(_ => OnClickBackButtonAction()).AddTo(disposables);
            // The command parameter is cast with as, so anything other than a MemberViewModel
            // arrives as null and is ignored.
            OnClickMemberListCommand.Subscribe(x => OnClickMemberListAction(x as MemberViewModel)).AddTo(disposables);

            // ReactiveProperty emits its current value on subscribe, so NextButtonEnabled already
            // runs here with an empty name and starts the Next button disabled.
            FolderName.Subscribe(_ => NextButtonEnabled()).AddTo(disposables);
            LimitCapacity.Subscribe(_ => NextButtonEnabled()).AddTo(disposables);
            UsedCapacity.Subscribe(_ => NextButtonEnabled()).AddTo(disposables);

            this.eventAggregator.GetEvent<AddMemberEvent>()
                            .Subscribe(HandleAddMemberEvent)
                            .AddTo(disposables);
        }

        // メンバー追加
        private void OnClickAddMemberButtonAction()
        {
            // 同期メンバー数が上限の5000に達している場合はメンバー追加できない
            if (memberInfo.MemberList.Count + 1 > 5000)
            {
                // The check above blocks once the list already holds 5000 members: with 5000
                // entries, 5000 + 1 > 5000 is true.
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110005__同期フォルダ__メンバー5000超過);
            }
            else
            {
                DialogParameters dialogParameters = new DialogParameters();
                dialogParameters.Add("MemberInfo", memberInfo);

                // The dialog receives the same memberInfo instance, and the result callback does
                // nothing with the returned result.
                DialogService.ShowDialog("AddMemberDialogView", dialogParameters, ret =>
                {

                });
            }
        }

        // 同期メンバー一括追加履歴
        private void OnClickHistoryButtonAction()
        {
            // 同期メンバー数が上限の5000に達している場合はメンバー追加できない
            if (memberInfo.MemberList.Count + 1 > 5000)
            {
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110005__同期フォルダ__メンバー5000超過);
            }
            else
            {
                DialogParameters dialogParameters = new DialogParameters();
                dialogParameters.Add("MemberInfo", memberInfo);

                // Same limit check and parameters as the add-member button, but it opens the
                // history dialog instead.
                DialogService.ShowDialog("GetHistoryDialogView", dialogParameters, ret =>
                {

                });
            }
        }

        // チェックボックスにチェックがある同期メンバーを削除
        private void OnClickDeleteButtonAction()
        {
            // Walks backwards so that RemoveAt does not shift the indexes of entries not yet
            // visited.
            for (int i = memberInfo.MemberList.Count - 1; i >= 0; i--)
            {
                if (memberInfo.MemberList[i].IsChecked.Value)
                {
                    memberInfo.MemberList.RemoveAt(i);
                }
            }

            // reset
            EnableMemberList();
        }

        // 同期フォルダ作成確認画面へ
        private void OnClickNextButtonAction()
        {
            // 各値をセット
            var syncFolderModel = new SyncFolderModel
            {
                FolderName = FolderName.Value,
                LimitCapacity = LimitCapacity.Value,
                UsedCapacity = UsedCapacity.Value,
                MemberInfo = memberInfo,
                Message = Message.Value
            };

            // バリデーションチェック
            if (ValidationCheck(syncFolderModel))
            {
                // The trimmed values written by ValidationCheck are carried in syncFolderModel,
                // and the cancellation source from OnNavigatedTo is passed along unchanged.
                var parameters = new NavigationParameters
                {
                    {"SyncFolderModel", syncFolderModel},
                    {"Cts", cts}
                };

                RegionManager.RequestNavigate("SyncFolderRegion", "NewCreateConfirmView", parameters);
            }
        }

        // 戻るボタンをクリック
        private void OnClickBackButtonAction()
        {
            // Publishes false on the close event; the back button takes no other action.
            eventAggregator.GetEvent<CloseDialogEvent>().Publish(false);
        }

        // メンバーのチェックボックス選択
        private void OnClickMemberListAction(MemberViewModel member)
        {
            if (member == null) return;
            //自身のメンバーは変更不可
            if (member.AccountId.Value == InjectionModel.AccountId) return;
            // Only the checked flag is toggled here; removal happens only when the delete command
            // runs.
            member.IsChecked.Value = !member.IsChecked.Value;
        }

        /// <summary>
        /// 同期メンバーを表示
        /// </summary>
        private void EnableMemberList()
        {
            // A new read-only collection is built on each call, and earlier ones stay in
            // disposables until Dispose.
            MemberList = memberInfo.MemberList.ToReadOnlyReactiveCollection().AddTo(disposables);

            // CombineLatest only sees the members present right now, so members added later are
            // tracked only after this method runs again.
            AnyChecked = memberInfo.MemberList.Select(y => y.IsChecked).CombineLatest(y => y.Any(z => z))
                                 .ToReadOnlyReactiveProperty()
                                 .AddTo(disposables);

            OnClickDeleteButtonCommand = AnyChecked.ToReactiveCommand();
            OnClickDeleteButtonCommand.Subscribe(_ => OnClickDeleteButtonAction()).AddTo(disposables);

            // Passing null raises PropertyChanged for all properties, so bindings pick up the
            // replaced MemberList, AnyChecked and delete command.
            this.RaisePropertyChanged(null);
        }

        private void HandleAddMemberEvent(List<MemberViewModel> addMemberList)
        {
            foreach (var member in addMemberList)
            {
                // 自身のメンバーはスキップ
                if (member.AccountId.Value == InjectionModel.AccountId)
                {
                    // The logged-in account is always placed in the list by OnNavigatedTo, so
                    // incoming copies of it are dropped.
                    continue;
                }

                // メンバー追加
                if (!memberInfo.Find(member.AccountId.Value))
                {
                    // Accounts that memberInfo.Find reports as present are skipped, so adding the
                    // same account twice leaves a single entry.
                    memberInfo.MemberList.Add(member);
                }
            }
            EnableMemberList();
        }

        /// <summary>
        /// Sets IsNextButtonEnabled, where true means enabled: it becomes false when the name is
        /// null or whitespace, or when the setting is ToSet and the capacity is blank. For example,
        /// a name of "  " trims to length 0 and disables the button.
        /// </summary>
        private void NextButtonEnabled()
        {
            var folderName = FolderName.Value;
            var usedCapacity = UsedCapacity.Value;
            var disabled = true;

            // フォルダ名が未記入の場合は「次へ」ボタンを無効化
            if (folderName == null || folderName.Trim().Length == 0)
            {
                disabled = false;
            }
            // 容量がフォルダごとで、容量が未記入の場合は「次へ」ボタンを無効化
            else if (LimitCapacity.Value == SyncFolderCapacitySetting.ToSet && (usedCapacity == null || usedCapacity.Trim().Length == 0))
            {
                disabled = false;
            }

            IsNextButtonEnabled.Value = disabled;
        }

        /// <summary>
        /// Returns false at the first failing rule, showing an error dialog for every rule except
        /// the blank-value checks, which NextButtonEnabled already covers. Successful checks trim
        /// FolderName and UsedCapacity on the passed model, not on the bound properties.
        /// </summary>
        private bool ValidationCheck(SyncFolderModel syncFolderModel)
        {
            // フォルダ名チェック：不正な文字が入力されている場合はエラー
            if (syncFolderModel.FolderName == null || syncFolderModel.FolderName.Trim().Length == 0) return false;

            // Splits the forbidden-character string into one-character strings, so a name such as
            // "a/b" fails the check.
            string[] specialChar = "\\/:*?\"<>|".Select(x => x.ToString()).ToArray();
            if (specialChar.Any(x => syncFolderModel.FolderName.Contains(x)))
            {
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110006__同期フォルダ__禁止文字エラー, "同期フォルダ名", "「 \\ / : * ? \" < > | 」");
                return false;
            }

            // フォルダ名チェック：先頭に.(ドット)が入っている場合はエラー
            if (syncFolderModel.FolderName[0].ToString() == ".")
            {
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110006__同期フォルダ__禁止文字エラー, "同期フォルダ名の先頭", "「 . 」");
                return false;
            }

            // フォルダ名チェック：フォルダ名最大長が255字を超えた場合はエラー
            if (syncFolderModel.FolderName.Length > 255)
            {
                // Measured before trimming, so surrounding spaces count toward the 255-character
                // limit.
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110007__同期フォルダ__文字数エラー, "同期フォルダ名", "255");
                return false;
            }

            // フォルダ名の前後の空白を除去
            syncFolderModel.FolderName = syncFolderModel.FolderName.Trim();

            // 使用容量チェック：半角数字で入力されていない場合はエラー
            if (LimitCapacity.Value == SyncFolderCapacitySetting.ToSet)
            {
                if (syncFolderModel.UsedCapacity.Trim() == null || syncFolderModel.UsedCapacity.Trim().Length == 0) return false;
                // Accepts only ASCII digits from start to end, so "100" passes while "1.5" or "-1"
                // shows the digit error.
                if (!Regex.IsMatch(syncFolderModel.UsedCapacity, @"^[0-9]+$"))
                {
                    ShowErrorDialog(MessagesForUsers.E_PROM0000_110008__同期フォルダ__半角数字エラー, "容量の上限設定");
                    return false;
                }

                // 前後の空白を除去
                syncFolderModel.UsedCapacity = syncFolderModel.UsedCapacity.Trim();
            }
            else
            {
                // With any setting other than ToSet, any capacity the user typed is discarded
                // before moving on.
                syncFolderModel.UsedCapacity = "";
            }

            // メッセージ文字数チェック
            if (syncFolderModel.Message != null && syncFolderModel.Message.Trim().Length != 0)
            {
                // Measured on the untrimmed message: 201 characters triggers the error, which
                // reports 200 as the limit.
                if (syncFolderModel.Message.Length > 200)
                {
                    ShowErrorDialog(MessagesForUsers.E_PROM0000_110007__同期フォルダ__文字数エラー, "メッセージ", "200");
                    return false;
                }
            }

            // 成功
            return true;
        }

        /// <summary>
        /// エラーダイアログを表示する。
        /// </summary>
        /// <param name="messageForUsers">ダイアログに表示するメッセージ</param>
        /// <param name="data1">変換する文字列1</param>
        /// <param name="data2">変換する文字列2</param>
        private void ShowErrorDialog(MessagesForUsers messageForUsers, string data1 = null, string data2 = null)
        {
            // Builds the dialog from the message definition, filling data1 and data2 into its text
            // and always using the error level and the main window title.
            var controller = new MessageDialogController(InjectionModel);
            string title = Application.Current.MainWindow.Title;
            controller.ShowDialog(dataContext.DialogService, messageForUsers.MessageId(), title,
                messageForUsers.GenerateMessage(data1, data2), messageForUsers.ShouldShowDoNotRedisplayCheckBox(), MessageDialogLevel.Error, messageForUsers.ButtonType());
        }

        #region INavigationAware

        public void Dispose()
        {
            // Releases every subscription and each collection created by EnableMemberList; the
            // command built in the constructor from IsNextButtonEnabled is not added here.
            disposables.Dispose();
        }

        /// <summary>
        /// Runs on each navigation to the view, and because the instance is reused, the self-member
        /// check below keeps the logged-in account from being added twice.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // キャンセルトークンを保存
            cts = (CancellationTokenSource)navigationContext.Parameters["Cts"];

            // Compares the configured application mode with OEM; the storage-only flag is read
            // from the OEM company singleton.
            IsOEM.Value = CoreConstFactory.Const.APP_MODE == AppMode.OEM;
            IsStorageOnly.Value = OEMCompanySingleton.Instance.IsStorageOnlyPlan;
            // メンバーリストに自分自身を追加
            if (!memberInfo.Find(InjectionModel.AccountId))
            {
                // Builds the logged-in user's entry from InjectionModel; OnClickMemberListAction
                // never toggles this entry's checkbox.
                memberInfo.MemberList.Add(new MemberViewModel(new Member(InjectionModel.LoginId, InjectionModel.MailAddress, InjectionModel.AccountId, false, false, false)));
            }

            // 追加したものを表示
            EnableMemberList();
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance, so the entered values and members are
        /// kept when the user navigates back here.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Nothing is cleared on leaving, so the state stays in place for a return from the confirm
        /// view.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        #endregion
    }
}
