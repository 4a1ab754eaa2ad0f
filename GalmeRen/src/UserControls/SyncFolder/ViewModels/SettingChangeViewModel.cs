/*
 * Drives a screen, shown in the SyncFolderRegion region, for changing an existing sync folder's
 * name, capacity limit, members and message. OnNavigatedTo stores the object ID, the cancellation
 * source and the previous screen, and can start SetSyncFolderInfo, which loads connection settings
 * and folder details into the reactive properties and the shared memberInfo list. The user edits
 * these values while NextButtonEnabled keeps the Next command's availability current. Member
 * changes arrive through AddMemberEvent or through deletion, and each change rebuilds the list
 * bindings in EnableMemberList. Next copies the inputs into syncFolderModel, validates them and
 * navigates to the confirmation view, while Back returns to the detail view or publishes
 * CloseDialogEvent.
 */
using GalmeRen.Const;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.SyncFolder.Events;
using GalmeRen.UserControls.SyncFolder.Models;
using GalmeRen.ViewModels;
using MessagePack;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    /// <summary>
    /// 設定変更画面
    /// </summary>
    public class SettingChangeViewModel : BindableBase, INotifyPropertyChanged, IDisposable, INavigationAware, IRegionMemberLifetime
    {
        #region 変数

        /// <summary>
        /// イベント集信クラス
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// メイン画面の情報クラス
        /// </summary>
        private readonly MainWindowViewModel dataContext = ((FrameworkElement)Application.Current.MainWindow).DataContext as MainWindowViewModel;

        /// <summary>
        /// 購読の破棄を管理するクラス
        /// </summary>
        private readonly System.Reactive.Disposables.CompositeDisposable disposables = new();

        /// <summary>
        /// キャンセル要求を受け取るオブジェクト
        /// </summary>
        private CancellationTokenSource? cts = null;

        /// <summary>
        /// 同期フォルダ情報クラス
        /// </summary>
        private SyncFolderModel syncFolderModel = null;

        /// <summary>
        /// 展開先オブジェクトID
        /// </summary>
        private string objectId = "";

        /// <summary>
        /// メンバー情報クラス
        /// </summary>
        private MemberModel memberInfo = new MemberModel();

        /// <summary>
        /// 前画面
        /// </summary>
        private SyncFolderMenu previousScreen;
        #endregion

        #region プロパティ

        /// <summary>
        /// リージョンマネージャー
        /// </summary>
        [Unity.Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// ダイアログサービス
        /// </summary>
        [Unity.Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// 画面遷移確認用
        /// </summary>
        public bool KeepAlive { get; private set; } = true;

        /// <summary>
        /// InjectionModel
        /// </summary>
        [Unity.Dependency]
        public GalmeRen.API.Models.CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// メンバーのリスト
        /// </summary>
        public ReadOnlyReactiveCollection<MemberViewModel> MemberList { get; set; }

        /// <summary>
        /// 1件でもメンバーにチェックを入れているかどうか
        /// </summary>
        public ReadOnlyReactiveProperty<bool> AnyChecked { get; set; }

        /// <summary>
        /// 同期フォルダ名
        /// </summary>
        public ReactiveProperty<string> FolderName { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// 容量の上限設定(0=上限なし、1=容量を指定) 
        /// </summary>
        public ReactiveProperty<SyncFolderCapacitySetting> LimitCapacity { get; set; } = new ReactiveProperty<SyncFolderCapacitySetting>();

        /// <summary>
        /// 共有サーバの上限容量(累積)[Byte]
        /// </summary>
        public ReactiveProperty<string> UsedCapacity { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// メッセージ
        /// </summary>
        public ReactiveProperty<string> Message { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// 次へボタンの有効
        /// </summary>
        public ReactiveProperty<bool> IsNextButtonEnabled { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// プログレスリングの表示
        /// </summary>
        public ReactiveProperty<bool> IsVisibleProgress { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// メンバー追加ボタン
        /// </summary>
        public ReactiveCommand OnClickAddMemberButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 履歴を取得ボタン
        /// </summary>
        public ReactiveCommand OnClickHistoryButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 削除ボタン
        /// </summary>
        public ReactiveCommand OnClickDeleteButtonCommand { get; set; } = new ReactiveCommand();

        /// <summary>
        /// 「次へ」ボタン
        /// </summary>
        public ReactiveCommand OnClickNextButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 「戻る」ボタン
        /// </summary>
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// クリックされたメンバー
        /// </summary>
        public ReactiveCommand OnClickMemberListCommand { get; } = new ReactiveCommand();
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="EventAggregator">イベント集信クラス</param>
        public SettingChangeViewModel(IEventAggregator EventAggregator)
        {
            // The dataContext field initializer has already run by this point, so InjectionModel
            // can be taken from the main window's view model.
            eventAggregator = EventAggregator;
            InjectionModel = dataContext.InjectionModel;

            //購読する
            OnClickAddMemberButtonCommand.Subscribe(_ => OnClickAddMemberButtonAction()).AddTo(disposables);
            OnClickHistoryButtonCommand.Subscribe(_ => OnClickHistoryButtonAction()).AddTo(disposables);
            // The command from the property initializer is replaced here by one whose CanExecute
            // follows IsNextButtonEnabled. Its Subscribe must come after this assignment, or the
            // handler would be attached to the discarded instance.
            OnClickNextButtonCommand = IsNextButtonEnabled.Select(x => x).ToReactiveCommand();
            OnClickNextButtonCommand.Subscribe(_ => OnClickNextButtonAction()).AddTo(disposables);
            OnClickBackButtonCommand.Subscribe(_ => OnClickBackButtonAction()).AddTo(disposables);
            OnClickMemberListCommand.Subscribe(x => OnClickMemberListAction(x as MemberViewModel)).AddTo(disposables);
            // ReactiveProperty pushes its current value when subscribed, so NextButtonEnabled also
            // runs once here. Because FolderName is still null at that point, Next starts
            // disabled.
            FolderName.Subscribe(_ => NextButtonEnabled()).AddTo(disposables);
            LimitCapacity.Subscribe(_ => NextButtonEnabled()).AddTo(disposables);
            UsedCapacity.Subscribe(_ => NextButtonEnabled()).AddTo(disposables);
            // Lists of members published through AddMemberEvent are merged into memberInfo by
            // HandleAddMemberEvent.
            this.eventAggregator.GetEvent<AddMemberEvent>().Subscribe(HandleAddMemberEvent).AddTo(disposables);
        }

        /// <summary>
        /// メンバー追加ボタン押下時の処理
        /// </summary>
        private void OnClickAddMemberButtonAction()
        {
            // The check allows room for one more member: with 4999 members the dialog opens, and
            // with 5000 it shows the limit error instead.
            if (memberInfo.MemberList.Count + 1 > 5000)
            {
                //最大メンバー数ダイアログを表示
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110005__同期フォルダ__メンバー5000超過);
                return;
            }

            var parameters = new DialogParameters();
            // The dialog receives the current member information under the key "MemberInfo".
            parameters.Add("MemberInfo", memberInfo);

            //「メンバー追加」画面を展開
            DialogService.ShowDialog("AddMemberDialogView", parameters, ret => { });
        }

        /// <summary>
        /// 履歴を取得ボタン押下時の処理
        /// </summary>
        private void OnClickHistoryButtonAction()
        {
            // Uses the same limit as adding a member: at 5000 existing members the history dialog
            // is not opened.
            if (memberInfo.MemberList.Count + 1 > 5000)
            {
                //最大メンバー数ダイアログを表示
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110005__同期フォルダ__メンバー5000超過);
                return;
            }

            var parameters = new DialogParameters();
            parameters.Add("MemberInfo", memberInfo);

            //「履歴取得」画面を展開
            DialogService.ShowDialog("GetHistoryDialogView", parameters, ret => { });
        }

        /// <summary>
        /// メンバー削除ボタン押下時の処理
        /// </summary>
        private void OnClickDeleteButtonAction()
        {
            // Walks backwards so that RemoveAt never shifts an item that has not been visited yet.
            // With members [A✓, B, C✓], C is removed at index 2, then A at index 0, leaving [B].
            for (int i = memberInfo.MemberList.Count - 1; i >= 0; i--)
            {
                if (memberInfo.MemberList[i].IsChecked.Value)
                    memberInfo.MemberList.RemoveAt(i);
            }

            // AnyChecked watches only the items that existed when it was built, so the bindings
            // are rebuilt after every removal.
            EnableMemberList();
        }

        /// <summary>
        /// 次へボタン押下時の処理
        /// </summary>
        private void OnClickNextButtonAction()
        {
            // The current inputs are written into the model before validation. ValidationCheck may
            // trim or clear these fields on the model in place.
            syncFolderModel.FolderName = FolderName.Value;
            syncFolderModel.LimitCapacity = LimitCapacity.Value;
            syncFolderModel.UsedCapacity = UsedCapacity.Value;
            syncFolderModel.MemberInfo = memberInfo;
            syncFolderModel.Message = Message.Value;

            //入力情報チェック
            if (ValidationCheck(syncFolderModel))
            {
                // The confirmation view receives the edited model together with the object ID, the
                // cancellation source and the original previous screen, so it can continue the
                // same flow.
                var parameters = new NavigationParameters();
                parameters.Add("SyncFolderModel", syncFolderModel);
                parameters.Add("ObjectId", objectId);
                parameters.Add("Cts", cts);
                parameters.Add("PreviousScreen", previousScreen);

                //確認画面を展開
                RegionManager.RequestNavigate("SyncFolderRegion", "SettingChangeConfirmView", parameters);
            }
        }

        /// <summary>
        /// 戻るボタン押下時の処理
        /// </summary>
        private void OnClickBackButtonAction()
        {
            //フォルダ詳細から展開していたら
            if (this.previousScreen == SyncFolderMenu.ShowDetail)
            {
                //非活性化
                KeepAlive = false;

                // Setting KeepAlive to false before navigating lets Prism remove this view from
                // the region once it is deactivated, so a later visit starts from a fresh
                // instance. SettingChange is passed as the previous screen so the detail view
                // knows where it came from.
                var parameters = new NavigationParameters();
                parameters.Add("ObjectId", objectId);
                parameters.Add("PreviousScreen", SyncFolderMenu.SettingChange);
                parameters.Add("Cts", cts);

                //フォルダ詳細画面を展開
                RegionManager.RequestNavigate("SyncFolderRegion", "ShowDetailView", parameters);
            }
            else
            {
                // When the screen was not opened from the folder detail view, it is closed by
                // publishing CloseDialogEvent with false.
                eventAggregator.GetEvent<CloseDialogEvent>().Publish(false);
            }
        }

        /// <summary>
        /// メンバークリック時の処理
        /// </summary>
        private void OnClickMemberListAction(MemberViewModel member)
        {
            // The command parameter is cast with as, so anything that is not a MemberViewModel
            // arrives as null and is ignored. The signed-in account itself can never be checked,
            // so it can never be selected for deletion.
            if (member == null) return;
            if (member.AccountId.Value == InjectionModel.AccountId) return;

            //チェックのオンオフを反転
            member.IsChecked.Value = !member.IsChecked.Value;
        }

        /// <summary>
        /// 同期フォルダの情報を設定する
        /// </summary>
        private async void SetSyncFolderInfo()
        {
            //プログレスリングの表示
            IsVisibleProgress.Value = true;

            // A new model is created on each load. Because the method is async void, the
            // exceptions rethrown below cannot be caught by OnNavigatedTo; they surface on the
            // synchronization context.
            syncFolderModel = new SyncFolderModel();

            //接続設定情報読み込み
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            // If loading fails because the file is missing or MessagePack cannot deserialize it,
            // the error is logged, this freshly constructed settings object is saved as the
            // default, and processing continues. In those two cases ConnectSetting on the model is
            // not assigned.
            var connectSetting = new CipheredConnectSettingModel();

            try
            {
                try
                {
                    //接続設定情報のコピー(復元)
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                    // ConnectSetting is assigned only when the load succeeds.
                    syncFolderModel.ConnectSetting = connectSetting;
                }
                //ファイルがない場合
                catch (FileNotExistException ex)
                {
                    //エラーログ記録
                    LogSingleton.Instance.Error(ex);

                    //接続設定情報保存
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    //エラーログ記録
                    LogSingleton.Instance.Error(ex);

                    //接続設定情報保存
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (Exception)
                {
                    //プログレスリングの非表示
                    IsVisibleProgress.Value = false;

                    // Any other exception hides the progress ring and is rethrown to the outer
                    // handler, which logs it and rethrows it again.
                    throw;
                }
            }
            catch (Exception ex)
            {
                //エラーログ記録
                LogSingleton.Instance.Error(ex);

                //プログレスリングの非表示
                IsVisibleProgress.Value = false;

                throw;
            }

            //フォルダ情報取得
            try
            {
                // Any failure here, including cancellation through cts, leaves the screen. It
                // returns to the detail view when that view opened this screen, and otherwise the
                // dialog is closed.
                await syncFolderModel.GetDetailAsync(objectId, cts.Token);
            }
            catch (Exception)
            {
                //フォルダ詳細から展開していたら
                if (previousScreen == SyncFolderMenu.ShowDetail)
                {
                    //非活性化
                    KeepAlive = false;

                    // The detail view again receives this object ID and SettingChange as the
                    // previous screen.
                    var parameters = new NavigationParameters();
                    parameters.Add("ObjectId", objectId);
                    parameters.Add("PreviousScreen", SyncFolderMenu.SettingChange);

                    //フォルダ詳細画面を展開
                    RegionManager.RequestNavigate("SyncFolderRegion", "ShowDetailView", parameters);
                }
                else
                {
                    eventAggregator.GetEvent<CloseDialogEvent>().Publish(false);
                }

                return;
            }

            // Each assignment triggers NextButtonEnabled through the subscriptions set up in the
            // constructor.
            FolderName.Value = syncFolderModel.FolderName;
            LimitCapacity.Value = syncFolderModel.LimitCapacity;
            UsedCapacity.Value = syncFolderModel.UsedCapacity;
            // Loaded members are appended to the existing memberInfo list; the list is not cleared
            // first.
            foreach (MemberViewModel member in syncFolderModel.MemberInfo.MemberList)
            {
                memberInfo.MemberList.Add(member);
            }

            // After the message is set, EnableMemberList binds the filled list and the progress
            // ring is hidden only on this successful path.
            Message.Value = syncFolderModel.Message;

            //メンバーリストの設定
            EnableMemberList();

            //プログレスリングの非表示
            IsVisibleProgress.Value = false;
        }

        /// <summary>
        /// メンバーリストの設定
        /// </summary>
        private void EnableMemberList()
        {
            //オブジェクトのリストをバインド可能なオブジェクトに変換
            MemberList = memberInfo.MemberList.ToReadOnlyReactiveCollection().AddTo(disposables);

            //メンバー情報のリストの要素のいずれかを監視して、1件でもチェックを入れているかどうか確認する
            AnyChecked = memberInfo.MemberList.Select(y => y.IsChecked).CombineLatest(y => y.Any(z => z)).ToReadOnlyReactiveProperty().AddTo(disposables);

            //削除ボタンの有効を設定
            OnClickDeleteButtonCommand = AnyChecked.ToReactiveCommand();
            // Each call creates a new delete command whose CanExecute follows AnyChecked.
            // AnyChecked combines the IsChecked values of the items present at call time, so
            // callers must rebuild after every list change. RaisePropertyChanged(null) then
            // signals that all properties changed, letting the view pick up the new MemberList,
            // AnyChecked and command. Earlier instances stay in disposables until Dispose.
            OnClickDeleteButtonCommand.Subscribe(_ => OnClickDeleteButtonAction()).AddTo(disposables);

            //画面更新
            RaisePropertyChanged(null);
        }

        /// <summary>
        /// メンバー追加イベント処理
        /// </summary>
        private void HandleAddMemberEvent(List<MemberViewModel> addMemberList)
        {
            // Skips the signed-in account and any account that memberInfo.Find reports as already
            // present, and appends the rest in the order received.
            foreach (MemberViewModel member in addMemberList)
            {
                if (member.AccountId.Value == InjectionModel.AccountId)
                {
                    continue;
                }
                else if (memberInfo.Find(member.AccountId.Value))
                {
                    continue;
                }

                //メンバー情報追加
                memberInfo.MemberList.Add(member);
            }

            // Rebuilds the bindings so the new members appear and their check boxes feed
            // AnyChecked.
            EnableMemberList();
        }
        #endregion

        #region 関数

        /// <summary>
        /// 次へ活性化
        /// </summary>
        private void NextButtonEnabled()
        {
            // Next is enabled only when the folder name has non-whitespace text and, if
            // LimitCapacity is ToSet, the capacity also has non-whitespace text. For example, the
            // name "A" with ToSet and capacity "" disables it, while "A" with any other setting
            // enables it whatever the capacity holds.
            var folderName = FolderName.Value;
            var usedCapacity = UsedCapacity.Value;

            var result = true;

            if (folderName == null || folderName.Trim().Length == 0)
            {
                result = false;
            }
            else
            {
                if (LimitCapacity.Value == SyncFolderCapacitySetting.ToSet)
                {
                    if (usedCapacity == null || usedCapacity.Trim().Length == 0)
                    {
                        result = false;
                    }
                }
            }

            IsNextButtonEnabled.Value = result;
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <param name="syncFolderModel">設定変更の情報を格納したクラス</param>
        /// <returns>True：OK、False：NG</returns>
        private bool ValidationCheck(SyncFolderModel syncFolderModel)
        {
            // ①同期フォルダ名
            //必須チェック
            if (syncFolderModel.FolderName == null || syncFolderModel.FolderName.Trim().Length == 0) return false;

            //文字チェック
            string[] reservedCharacters = { "\\", "/", ":", "*", "?", "\"", "<", ">", "|" };
            // A null or whitespace-only name has already returned false without a dialog. Here any
            // of the nine characters not allowed in Windows file names, such as in "a/b", shows
            // the forbidden-character error.
            if (reservedCharacters.Any(x => syncFolderModel.FolderName.Contains(x)))
            {
                // ①同期フォルダ名
                string data1 = "同期フォルダ名";
                // 以下の文字を含むことはできません。
                // \\ / : * ? \" < > |
                string data2 = "「 \\ / : * ? \" < > | 」";
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110006__同期フォルダ__禁止文字エラー, data1, data2);
                return false;
            }

            //文字チェック
            if (syncFolderModel.FolderName[0].ToString() == ".")
            {
                // ①同期フォルダ名の先頭
                string data1 = "同期フォルダ名の先頭";
                // 以下の文字から始めることはできません。
                // .
                string data2 = "「 . 」";
                // A name whose first character is "." is rejected with the same error, with the
                // message data naming the start of the folder name.
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110006__同期フォルダ__禁止文字エラー, data1, data2);
                return false;
            }

            //文字数チェック
            if (syncFolderModel.FolderName.Length > 255)
            {
                // ①同期フォルダ名
                string data1 = "同期フォルダ名";
                // 入力文字数が255文字を超えています。
                string data2 = "255";
                // The length is counted in UTF-16 characters on the untrimmed name. The name is
                // trimmed only after all the name checks pass.
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110007__同期フォルダ__文字数エラー, data1, data2);
                return false;
            }

            //入力値トリム
            syncFolderModel.FolderName = syncFolderModel.FolderName.Trim();

            // ②容量の上限設定
            if (LimitCapacity.Value == SyncFolderCapacitySetting.ToSet)
            {
                //必須チェック
                if (syncFolderModel.UsedCapacity.Trim() == null || syncFolderModel.UsedCapacity.Trim().Length == 0) return false;

                //半角数値チェック
                if (!Regex.IsMatch(syncFolderModel.UsedCapacity, "^[0-9]+$"))
                {
                    // ②容量の上限設定
                    string data1 = "容量の上限設定";
                    // The digit pattern is matched against the untrimmed value, so "100" passes
                    // while " 100", "1.5" and "-1" show the half-width-digit error. When the limit
                    // is not ToSet, the capacity is cleared to an empty string instead.
                    ShowErrorDialog(MessagesForUsers.E_PROM0000_110008__同期フォルダ__半角数字エラー, data1);
                    return false;
                }

                //入力値トリム
                syncFolderModel.UsedCapacity = syncFolderModel.UsedCapacity.Trim();
            }
            else
            {
                //容量の上限設定がチェックなしの場合、入力値を空にする(入力されている可能性があるため)
                syncFolderModel.UsedCapacity = "";
            }

            // ③メッセージ
            //文字数チェック
            if (syncFolderModel.Message != null)
            {
                // A null or whitespace-only message skips the check. Otherwise its length,
                // including surrounding spaces, may be at most 200 characters.
                if (syncFolderModel.Message.Trim().Length != 0)
                {
                    if (syncFolderModel.Message.Length > 200)
                    {
                        // ③メッセージ
                        string data1 = "メッセージ";
                        // 200
                        string data2 = "200";
                        ShowErrorDialog(MessagesForUsers.E_PROM0000_110007__同期フォルダ__文字数エラー, data1, data2);
                        return false;
                    }
                }
            }

            // Reaching this point means every check passed; the name, and when set the capacity,
            // have been trimmed on the model.
            return true;
        }

        /// <summary>
        /// エラーダイアログ表示
        /// </summary>
        /// <param name="messageForUsers">MessagesForUsers 利用者向けメッセージのEnum値</param>
        /// <param name="data1">data1 メッセージ内データ1</param>
        /// <param name="data2">data2 メッセージ内データ2</param>
        private void ShowErrorDialog(MessagesForUsers messageForUsers, string? data1 = null, string? data2 = null)
        {
            // A controller is created per call, and the dialog is shown through the main window's
            // dialog service with the main window title. Text, ID, button type and the
            // do-not-show-again option all come from the message value, and data1 and data2 are
            // filled into the text.
            MessageDialogController controller = new MessageDialogController(InjectionModel);

            controller.ShowDialog(
                                    dataContext.DialogService,
                                    messageForUsers.MessageId(),
                                    Application.Current.MainWindow.Title,
                                    messageForUsers.GenerateMessage(data1, data2),
                                    messageForUsers.ShouldShowDoNotRedisplayCheckBox(),
                                    MessageDialogLevel.Error,
                                    messageForUsers.ButtonType());
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            //購読破棄
            disposables.Dispose();
        }

        /// <summary>
        ///  遷移操作でこの画面に遷移してきた際に実行される
        /// </summary>
        /// <param name="navigationContext">遷移操作の状態を示す</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            //オブジェクトIDを取得
            objectId = navigationContext.Parameters["ObjectId"] as string;

            //前画面を取得
            previousScreen = (SyncFolderMenu)navigationContext.Parameters["PreviousScreen"];

            //CancellationToken取得
            cts = (CancellationTokenSource)navigationContext.Parameters["Cts"];

            //フォルダ情報を取得するかのフラグ取得
            bool getDetailInfoFlg = (bool)navigationContext.Parameters["GetDetailInfoFlg"];

            // The parameters are cast directly, so a missing PreviousScreen or GetDetailInfoFlg
            // entry throws here. When the flag is false, the current inputs and member list are
            // kept as they are.
            if (getDetailInfoFlg) SetSyncFolderInfo();
        }

        /// <summary>
        /// この Region に既にナビゲートされている状態で
        /// 再度この Region に遷移しようとした際に呼び出される
        /// </summary>
        /// <param name="navigationContext">遷移操作の状態を示す</param>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this existing instance for every navigation to the
            // view, which is why OnNavigatedTo may run again on the same state.
            return true;
        }

        /// <summary>
        /// 別画面へ遷移時に実行される処理
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion
    }
}
