/*
 * Drives the header bar of a folder list: back, forward, up, reload, search and icon/list mode
 * buttons, and the breadcrumb path of the selected folder. Most state lives in a shared
 * FolderModel obtained from its static GetInstance, and several bindable properties simply read or
 * replace reactive properties on that model. The constructor sets the initial search state and
 * then calls Subscribe, which connects each command to its handler and listens on the event
 * aggregator for folder selection changes. Those selection events rebuild the breadcrumb, its
 * tooltip and the enabled state of each button. Subscriptions and created breadcrumb items all go
 * into one CompositeDisposable that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Navigation;
using GalmeRen.API.Models;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.Models;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;

namespace GalmeRen.UserControls.FolderList.ViewModels
{
    /// <summary>
    /// View model for the folder list header; it also serves as a Prism navigation target.
    /// </summary>
    public class FolderOperationViewModel : BindableBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// Shared model returned by FolderModel.GetInstance; the wrapper properties, history and
        /// tree lookups all go through it.
        /// </summary>
        private FolderModel folderModel;

        /// <summary>
        /// Used both to publish header actions (reload, search, mode switch) and to receive folder
        /// selection events.
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Button enable flags; handlers re-check them so an invocation arriving while a button is
        /// disabled does nothing.
        /// </summary>
        public ReactivePropertySlim<bool> IsUpperButtonEnabled { get; set; } = new ReactivePropertySlim<bool>(false);
        public ReactivePropertySlim<bool> IsBackButtonEnabled { get; set; } = new ReactivePropertySlim<bool>(false);
        public ReactivePropertySlim<bool> IsForwardButtonEnabled { get; set; } = new ReactivePropertySlim<bool>(false);
        public ReactivePropertySlim<bool> IsSearchButtonEnabled { get; set; } = new ReactivePropertySlim<bool>(false);
        public ReactivePropertySlim<bool> IsSearchTextEnabled { get; set; } = new ReactivePropertySlim<bool>(false);
        /// <summary>
        /// Set to true only when the breadcrumb had to be cut short because the folder lies too
        /// deep.
        /// </summary>
        public ReactivePropertySlim<bool> IsDeepFolder { get; set; } = new ReactivePropertySlim<bool>(false);
        /// <summary>
        /// Full folder path shown as a tooltip; it is updated only when the breadcrumb is cut
        /// short.
        /// </summary>
        public ReactivePropertySlim<string> FolderFullPathToolTip { get; set; } = new ReactivePropertySlim<string>();

        public ReactiveCommand OnClickFolderListHeaderBackButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickFolderListHeaderForwardButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickFolderListHeaderUpButtonCommand { get; } = new ReactiveCommand();
        /// <summary>
        /// This and the next two commands are replaced in Subscribe by commands whose CanExecute
        /// follows the model's list acquisition state.
        /// </summary>
        public ReactiveCommand OnClickFolderListHeaderReloadButtonCommand { get; set; } = new ReactiveCommand();
        public ReactiveCommand<string> OnEnterFolderListHeaderSearchTextCommand { get; set; } = new ReactiveCommand<string>();
        public ReactiveCommand OnClickFolderListHeaderSearchButtonCommand { get; set; } = new ReactiveCommand();
        public ReactiveCommand OnClickFolderListHeaderIconModeButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickFolderListHeaderListModeButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Takes object because the view passes the clicked item; the handler casts it to
        /// TopicPathItemViewModel.
        /// </summary>
        public ReactiveCommand<object> OnEnterTextLinkCommand { get; } = new ReactiveCommand<object>();

        // リージョンマネージャーを注入
        [Dependency]
        public IRegionManager RegionManager { get; set; }
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }
        [Dependency]
        public IDialogService DialogService { get; set; }
        /// <summary>
        /// The setter swaps the whole reactive property on the shared model; equality is by
        /// reference, so assigning the same instance raises nothing.
        /// </summary>
        public ReactivePropertySlim<bool> IsSearchResultDisplayed
        {
            get
            {
                return folderModel.IsSearchResultDisplayed;
            }
            set
            {
                if (folderModel.IsSearchResultDisplayed == value)
                {
                    // 同じ値ならなにもしない
                    return;
                }
                folderModel.IsSearchResultDisplayed = value;
                RaisePropertyChanged(nameof(IsSearchResultDisplayed));
            }
        }

        public ReactivePropertySlim<bool> IsFolderListIconMode
        {
            get
            {
                return folderModel.IsFolderListIconMode;
            }
            set
            {
                if (folderModel.IsFolderListIconMode == value)
                {
                    // 同じ値ならなにもしない
                    return;
                }
                folderModel.IsFolderListIconMode = value;
                RaisePropertyChanged(nameof(IsFolderListIconMode));
            }
        }

        /// <summary>
        /// Breadcrumb items, owned by the shared model; HandleSelectedFolderChangedEvent and
        /// SearchResultTextChangeAction rebuild it.
        /// </summary>
        public ObservableCollection<TopicPathItemViewModel> TopicPathItemViewModelList
        {
            get
            {
                return folderModel.TopicPathItemViewModelList;
            }
        }

        /// <summary>
        /// Same reference-swap pattern as the other wrappers, backed by the model's
        /// IsEnableControlFolderOperation.
        /// </summary>
        public ReactivePropertySlim<bool> IsEnableControl
        {
            get
            {
                return folderModel.IsEnableControlFolderOperation;
            }
            set
            {
                if (folderModel.IsEnableControlFolderOperation == value) return;
                folderModel.IsEnableControlFolderOperation = value;
                RaisePropertyChanged(nameof(IsEnableControl));
            }
        }

        /// <summary>
        /// Holds every subscription and each created breadcrumb item, so one Dispose releases them
        /// together.
        /// </summary>
        private CompositeDisposable disposables = new CompositeDisposable();

        public ReactivePropertySlim<string> SearchText
        {
            get
            {
                return folderModel.SearchText;
            }
            set
            {
                if (folderModel.SearchText == value) return;
                folderModel.SearchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        /// <summary>
        /// 戻るボタン押下
        /// </summary>
        private void OnClickFolderListHeaderBackButtonAction()
        {
            // Button states are copied from the history model before IndexBack moves the position,
            // so they describe the position before this step.
            if (!IsBackButtonEnabled.Value)
            {
                return;
            }

            // 戻るボタン状態を戻るモデルから取得
            IsBackButtonEnabled.Value = folderModel.HistorieModel.IsCanBack;
            // 進むボタン状態を戻るモデルから取得
            IsForwardButtonEnabled.Value = folderModel.HistorieModel.IsCanForward;

            // 検索結果を表示中か否かを解除
            folderModel.IsSearchResultDisplayed.Value = false;

            // 同期リスト取得キャンセル
            folderModel.IsSearchingSyncFolder.Value = false;

            // 件数を一つ戻す
            folderModel.HistorieModel.IndexBack();

            // 現在の履歴フォルダへ移動
            MoveCurrentHistoryFolder();
        }

        /// <summary>
        /// 進むボタン押下
        /// </summary>
        private void OnClickFolderListHeaderForwardButtonAction()
        {
            // Mirrors the back handler, but moves the history position forward with IndexForward.
            if (!IsForwardButtonEnabled.Value)
            {
                return;
            }

            // 戻るボタン状態を戻るモデルから取得
            IsBackButtonEnabled.Value = folderModel.HistorieModel.IsCanBack;
            // 進むボタン状態を戻るモデルから取得
            IsForwardButtonEnabled.Value = folderModel.HistorieModel.IsCanForward;

            // 検索結果を表示中か否かを解除
            folderModel.IsSearchResultDisplayed.Value = false;

            // 同期リスト取得キャンセル
            folderModel.IsSearchingSyncFolder.Value = false;

            // 件数を一つ進める
            folderModel.HistorieModel.IndexForward();

            // 現在の履歴フォルダへ移動
            MoveCurrentHistoryFolder();
        }

        /// <summary>
        /// 現在の履歴フォルダへ移動する
        /// </summary>
        private void MoveCurrentHistoryFolder()
        {
            //「戻る」または「進む」からフォルダの移動が実施された場合、
            //当該履歴は追加処理を行わない。
            //（履歴の手前まで戻った状態で、任意フォルダへ
            //　移動したら、その先は履歴が削除して上書きするため)

            // 現在の履歴を所得
            var currentHistory = folderModel.HistorieModel.CurrentHistory();
            // Filled only when the current history entry exists, isn't flagged deleted and its
            // ObjectId is registered in the tree; the null check short-circuits before TryGetValue
            // sees a null key.
            FolderTreeItemViewModel objectIdTreeItem;
            // 現在の履歴があり、履歴削除ではなく、ツリーアイテムが存在する場合は成功
            if (currentHistory != null && !currentHistory.isDeleted && FolderModel.ObjectIdTreeItems.TryGetValue(currentHistory?.ObjectId, out objectIdTreeItem))
            {
                // 移動先の位置を選択（ここでフォルダの一覧が更新）
                objectIdTreeItem.cts = null;
                // False so that selecting this item does not push a new history entry on top of
                // the one being revisited.
                objectIdTreeItem.IsAddHistory = false;
                // Selecting the tree item is what reloads the folder list for the history target.
                FolderModel.SelectTreeItem(objectIdTreeItem, false);
            }
            else
            {
                // 失敗

                var msgCtl = new MessageDialogController(InjectionModel);
                // Any failure to resolve the history entry shows the nonexistent folder/file error
                // dialog and writes it to the log.
                msgCtl.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定);
            }
        }

        /// <summary>
        /// 上部フォルダボタン押下
        /// </summary>
        private void OnClickFolderListHeaderUpButtonAction()
        {
            // The up button is disabled for root-type folders in HandleSelectedFolderChangedEvent,
            // which keeps this from running where no parent exists.
            if (!IsUpperButtonEnabled.Value)
            {
                return;
            }

            // The parent must be registered in ObjectIdTreeItems; the indexer below throws for an
            // unknown id.
            if (folderModel.SelectedFolder != null)
            {
                // 検索結果を表示中か否かを解除
                folderModel.IsSearchResultDisplayed.Value = false;

                // 同期リスト取得キャンセル
                folderModel.IsSearchingSyncFolder.Value = false;

                //　親フォルダを取得
                var parentObj = folderModel.SelectedFolder.Parent;
                // 履歴追加
                var parentTreeItem = FolderModel.ObjectIdTreeItems[parentObj.ObjectId];
                // 移動先の位置を選択（ここでフォルダの一覧が更新）
                parentTreeItem.cts = null;
                // Unlike history navigation, moving up records a new history entry.
                parentTreeItem.IsAddHistory = true;
                FolderModel.SelectTreeItem(parentTreeItem, false);
            }
        }

        /// <summary>
        /// リロードボタン押下
        /// </summary>
        private void OnClickFolderListHeaderReloadButtonAction()
        {
            // フォルダ一覧を更新するイベント通知
            eventAggregator.GetEvent<OnClickFolderListHeaderReloadButtonEvent>().Publish(new ReloadParam(folderModel));
        }

        /// <summary>
        /// 検索ボタン押下
        /// </summary>
        private void OnClickFolderListHeaderSearchButtonAction()
        {
            // Guards against calls while search is disabled for the current folder.
            if (IsSearchButtonEnabled.Value == false)
            {
                // プロパティの判定用
                return;
            }

            if (string.IsNullOrEmpty(SearchText.Value))
            {
                // 未入力なら何もしない
                return;
            }

            // 全角スペースを除いて空なら何もしない
            if (string.IsNullOrEmpty(SearchText.Value.Trim().Replace("　", "")))
            {
                return;
            }

            // 検索テキスト入力イベントを通知
            var eventModel = new SearchTextInputEventModel()
            {
                isDispMessage = true,
                SearchedKeyword = SearchText.Value
            };
            // The published keyword is the text as entered, not the trimmed one.
            eventAggregator.GetEvent<SearchTextInputEvent>().Publish(eventModel);
        }

        /// <summary>
        /// Enter in the search box stores the text into SearchText first, so the button handler's
        /// checks apply to it unchanged.
        /// </summary>
        private void OnEnterKeyDownSearchTextAction(string searchText)
        {
            SearchText.Value = searchText;
            OnClickFolderListHeaderSearchButtonAction();
        }

        /// <summary>
        /// アイコンモードボタン押下
        /// </summary>
        private void OnClickFolderListHeaderIconModeButtonAction()
        {
            // Publishes only on an actual change; both mode handlers use the same event type, with
            // true meaning icon mode.
            if (IsFolderListIconMode.Value)
            {
                // 現在アイコン表示ならば操作しない
                return;
            }

            // 表示モードをアイコン表示に
            IsFolderListIconMode.Value = true;

            // 表示モード切替イベントを送信
            eventAggregator.GetEvent<OnClickFolderListHeaderIconModeButtonEvent>()
                .Publish(true);
        }

        /// <summary>
        /// リストモードボタン押下
        /// </summary>
        private void OnClickFolderListHeaderListModeButtonAction()
        {
            // Publishes false on the icon mode event to switch back to list display.
            if (!IsFolderListIconMode.Value)
            {
                // 現在リスト表示ならば操作しない
                return;
            }

            // 表示モードをリスト表示に
            IsFolderListIconMode.Value = false;

            // 表示モード切替イベントを送信
            eventAggregator.GetEvent<OnClickFolderListHeaderIconModeButtonEvent>()
                .Publish(false);
        }

        /// <summary>
        /// Replaces the breadcrumb with a single entry labelled as a search result in the selected
        /// folder, with no separator, no tooltip and index 0.
        /// </summary>
        private void SearchResultTextChangeAction()
        {
            // UWPソースより移植
            if (folderModel.SelectedFolder == null)
            {
                return;
            }

            // Runs before adding, since the breadcrumb is rebuilt from nothing here.
            folderModel.TopicPathItemsDispose();

            // 検索結果用の追加
            var topic = new TopicPathItemViewModel(
                eventAggregator,
                folderModel.SelectedFolder,
                $"検索結果:{folderModel.SelectedFolder.Text}",
                null,
                false,
                0)
            {
            }.AddTo(disposables);
            // トピックパスの表示を差し替える
            TopicPathItemViewModelList.Add(topic);
        }

        /// <summary>
        /// フォルダリストヘッダーエリアトピックパスリンクテキストクリック処理
        /// </summary>
        private void OnEnterTextLinkAction(TopicPathItemViewModel topic)
        {
            // A non-breadcrumb command parameter arrives as null after the cast, and is ignored.
            if (topic == null) return;

            // The breadcrumb item handles its own navigation.
            topic.OnClickTextLinkAction();
        }

        /// <summary>
        /// 選択中フォルダ変更イベント処理 
        /// </summary>
        /// <param name="vm">選択されたフォルダ</param>
        private void HandleSelectedFolderChangedEvent(IObjectItemModel vm)
        {
            //「戻る」または「進む」でフォルダの移動が実施された場合の
            //履歴データを追加処理は utils/HistoryModel.csの履歴追加メソッドを
            //参照して下さい。

            if (vm == null || !FolderModel.ObjectIdTreeItems.ContainsKey(vm.ObjectId))
            {
                // With no selection, or one not present in the tree, the breadcrumb is cleared, up
                // is disabled and back/forward still follow the history.
                folderModel.TopicPathItemsDispose();
                // 上部ボタン使用不可
                IsUpperButtonEnabled.Value = false;

                // 戻るボタン状態を戻るモデルから取得
                IsBackButtonEnabled.Value = folderModel.HistorieModel.IsCanBack;
                // 進むボタン状態を戻るモデルから取得
                IsForwardButtonEnabled.Value = folderModel.HistorieModel.IsCanForward;
                return;
            }

            // ユーザ領域やレコード領域の際には、ここを通っている
            folderModel.TopicPathItemsDispose();

            // Walks from the selected item toward the root. For Root/A/B with B selected the list
            // is [B, A, Root]; for a path eight levels deep it stops after six items and appends
            // null, giving [G, F, E, D, C, B, null].
            var selectedTreeItems = new List<FolderTreeItemViewModel>();
            var treeItem = FolderModel.ObjectIdTreeItems[vm.ObjectId];
            // フォルダパスのリスト作成
            for (; ; )
            {
                // リストに追加
                selectedTreeItems.Add(treeItem);
                // もし親がいなければ終了
                if (treeItem.Parent == null)
                {
                    break;
                }

                // 階層が深い場合は省略用の空要素を追加して終了
                if (selectedTreeItems.Count == 6)
                {
                    // Null marks the elided upper levels; after reversing it comes first.
                    selectedTreeItems.Add(null);
                    break;
                }
                //　次の親フォルダへ
                treeItem = treeItem.Parent;
            }
            // Orders the list from the top down, e.g. [Root, A, B] or [null, B, C, D, E, F, G].
            selectedTreeItems.Reverse();

            var folderPath = "";
            // ツールチップ用のフォルダパス文字列作成
            var folderNames = new List<string>();
            // Second walk collects every name except the root item's, without the six-level limit.
            treeItem = FolderModel.ObjectIdTreeItems[vm.ObjectId];
            for (; ; )
            {
                if (treeItem.Parent != null)
                {
                    folderNames.Add(treeItem.Text.Value);
                }
                else
                {
                    break;
                }
                treeItem = treeItem.Parent;
            }
            folderNames.Reverse();
            foreach (var name in folderNames)
            {
                folderPath += "/" + name;
            }
            // For Root/A/B the names give "/A/B" and this prefix makes "//A/B".
            folderPath = "/" + folderPath;

            // フォルダパスをヘッダに表示する
            var folderList = new List<TopicPathItemViewModel>();

            // 最上部フォルダは動かさない
            if(selectedTreeItems[0] != null)
            {
                // Drops the root item when the path was not cut short; a leading null marker
                // stays, so Root/A/B shows as A and B.
                selectedTreeItems.RemoveAt(0);
            }

            // Reset on every rebuild, so it is true only while the current folder's path is
            // truncated.
            IsDeepFolder.Value = false;
            for (var i = 0; i < selectedTreeItems.Count; i++)
            {
                string text;
                var tooltipText = string.Empty;
                var useSeparator = true;

                // 親階層が長い場合は…省略記号を付与
                if (selectedTreeItems[i] == null)
                {
                    // The null marker produces no breadcrumb item; it only exposes the full path
                    // as a tooltip and flags the path as deep.
                    FolderFullPathToolTip.Value = folderPath;
                    IsDeepFolder.Value = true;
                    continue;
                }

                // Names over ten characters show their first ten plus an ellipsis, e.g.
                // "0123456789AB" becomes "0123456789…"; the tooltip keeps the full name.
                if (selectedTreeItems[i].Text.Value.Length > 10)
                {
                    text = selectedTreeItems[i].Text.Value.Substring(0, 10);
                    text += "…";
                    tooltipText = selectedTreeItems[i].Text.Value;
                }
                else
                {
                    text = selectedTreeItems[i].Text.Value;
                    tooltipText = selectedTreeItems[i].Text.Value;
                }

                // 最上階層 - 1が最後
                if (i == selectedTreeItems.Count - 1)
                {
                    // The last item, the selected folder itself, is drawn without a trailing
                    // separator.
                    useSeparator = false;
                }

                // トピックパスの作成

                var topic = new TopicPathItemViewModel(
                    eventAggregator,
                    selectedTreeItems[i],
                    text,
                    tooltipText,
                    useSeparator,
                    i + 1)
                {
                }.AddTo(disposables);
                // トピックパスの表示を差し替える
                TopicPathItemViewModelList.Add(topic);
            }

            // The app mode decides per folder whether search is allowed; the button always follows
            // the text box state.
            IsSearchTextEnabled.Value = folderModel.FolderModelAppMode.IsSearchEnabled(vm);

            // 検索ボタンを検索テキストと同期させる
            IsSearchButtonEnabled.Value = IsSearchTextEnabled.Value;

            // Up is allowed for normal folders and disabled at root, unknown, online-root and
            // security-root folders.
            if (vm.Type != FolderType.RootFolder &&
                vm.Type != FolderType.Unknown &&
                vm.Type != FolderType.Unknown &&
                vm.VirtualFolderType != VirtualFolderType.OnlineRootFolder &&
                vm.VirtualFolderType != VirtualFolderType.SecurityRootFolder)
            {
                // ルート階層以外では 上部フォルダボタンは使用可
                IsUpperButtonEnabled.Value = true;
            }
            else
            {
                // ルート階層に行くと　上部フォルダボタンは使用不可
                IsUpperButtonEnabled.Value = false;
            }

            // 戻るボタン状態を戻るモデルから取得
            IsBackButtonEnabled.Value = folderModel.HistorieModel.IsCanBack;
            // 進むボタン状態を戻るモデルから取得
            IsForwardButtonEnabled.Value = folderModel.HistorieModel.IsCanForward;
        }

        /// <summary>
        /// IDisposableの実装
        /// </summary>
        #region IDisposable Support
        private bool disposedValue = false;


        /// <summary>
        /// フォルダリストヘッダー領域用ビューモデルクラスのコンストラクタ  
        /// </summary>
        public FolderOperationViewModel(
            IEventAggregator eventAggregator,
            IDialogService dialogService)
        {
            // The event aggregator is stored before the model is fetched, because the same
            // instance is handed to GetInstance.
            this.eventAggregator = eventAggregator;
            // モデルを初回取得時はインスタンスを作成する
            folderModel = FolderModel.GetInstance(eventAggregator, InjectionModel, dialogService);

            DialogService = dialogService;

            // 上部フォルダボタン押下を不能に
            IsUpperButtonEnabled.Value = false;

            // メンバ初期化処理
            IsSearchTextEnabled.Value = folderModel.FolderModelAppMode.IsSearchEnabled(null);

            // 検索ボタンを検索テキストと同期させる
            IsSearchButtonEnabled.Value = IsSearchTextEnabled.Value;

            // Subscribe must run last: it wires each command to its handler, and replaces the
            // reload and both search commands with ones that can execute only while the model's
            // InListAcquisition is false (executable at start); this replacement raises no change
            // notification.
            Subscribe();
        }

        /// <summary>
        /// プロパティの値変更のイベント検知
        /// </summary>
        private void Subscribe()
        {
            // 戻るボタンイベント処理
            OnClickFolderListHeaderBackButtonCommand.Subscribe(_ => OnClickFolderListHeaderBackButtonAction())
                .AddTo(disposables);

            // 進むボタンイベント処理
            OnClickFolderListHeaderForwardButtonCommand.Subscribe(_ => OnClickFolderListHeaderForwardButtonAction())
                .AddTo(disposables);

            // 上部フォルダボタンイベント処理
            OnClickFolderListHeaderUpButtonCommand.Subscribe(_ => OnClickFolderListHeaderUpButtonAction())
                .AddTo(disposables);

            // アイコンモードボタンイベント処理
            OnClickFolderListHeaderIconModeButtonCommand.Subscribe(_ => OnClickFolderListHeaderIconModeButtonAction())
                .AddTo(disposables);

            // リストモードボタンイベント処理
            OnClickFolderListHeaderListModeButtonCommand.Subscribe(_ => OnClickFolderListHeaderListModeButtonAction())
                .AddTo(disposables);

            // トピックパスのリンクイベント処理
            OnEnterTextLinkCommand.Subscribe(x => OnEnterTextLinkAction((TopicPathItemViewModel)x))
                .AddTo(disposables);


            // 以下、ビューモデルからのコマンド実行に対する処理


            // リロードボタン
            OnClickFolderListHeaderReloadButtonCommand = folderModel.InListAcquisition
                .Select(x => !x)
                .ToReactiveCommand(initialValue: true)
                .WithSubscribe(OnClickFolderListHeaderReloadButtonAction)
                .AddTo(disposables);

            // 検索コマンド
            OnEnterFolderListHeaderSearchTextCommand = folderModel.InListAcquisition
                .Select(x => !x)
                .ToReactiveCommand<string>(initialValue: true)
                .WithSubscribe(x => OnEnterKeyDownSearchTextAction(x))
                .AddTo(disposables);

            // フォルダ一覧検索ボタン
            OnClickFolderListHeaderSearchButtonCommand = folderModel.InListAcquisition
                .Select(x => !x)
                .ToReactiveCommand(initialValue: true)
                .WithSubscribe(OnClickFolderListHeaderSearchButtonAction)
                .AddTo(disposables);

            // モデルに検索フォルダを保存された場合の追加
            IsSearchResultDisplayed
                .Subscribe(x =>
                {
                    // Only a change to true rebuilds the breadcrumb; false is handled by the next
                    // folder selection event.
                    if (x)
                    {
                        SearchResultTextChangeAction();
                    }
                })
                .AddTo(disposables);

            // 選択中フォルダ変更イベントの取得
            eventAggregator.GetEvent<SelectedFolderChangedEvent>()
                .Subscribe(x => HandleSelectedFolderChangedEvent(x.selectedFolder))
                .AddTo(disposables);

            // 指定フォルダへの移動
            eventAggregator.GetEvent<MoveToFolderEvent>()
                .Subscribe(x => HandleSelectedFolderChangedEvent(x))
                .AddTo(disposables);
        }

        /// <summary>
        /// ビューモデルの破棄時の種処理
        /// </summary>
        /// <param name="disposing">true 正常破棄, false 異常破棄</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing.
            if (!disposedValue)
            {
                // Disposing the composite ends every command and event subscription and disposes
                // each breadcrumb item created here.
                if (disposing)
                {
                    // マネージド状態を破棄します。
                    disposables.Dispose();
                }
                // Set even when disposing is false.
                disposedValue = true;
            }
        }

        /// <summary>
        /// ビューモデル破棄処理
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern: managed cleanup runs through Dispose(true).
            Dispose(true);
            // Tells the runtime no finalizer call is needed for this object.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// No state is taken from navigation parameters.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to its view instead
        /// of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // The shared model makes a fresh instance unnecessary anyway, since state would be the
            // same.
            return true;
        }

        /// <summary>
        /// Nothing is saved or released on navigating away; cleanup happens only in Dispose.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
