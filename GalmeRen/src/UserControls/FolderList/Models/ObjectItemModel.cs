/*
 * Holds one entry of a folder list or folder tree as a bindable model. The constructor works out
 * the entry's display name, virtual folder kind and inherited flags from raw strings, the current
 * user's admin and account data in the injection model, and the parent tree item. Raw type and
 * storage strings are stored as given and parsed into enums on every read. The shown icon depends
 * on two linked properties: InAcquisition swaps in a loading image, and InnerIconSource keeps the
 * real image so it can be restored. Reactive properties built in the constructor go into
 * Disposables and are released by Dispose, and the two To… methods hand the resolved values to new
 * view models.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Attributes;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Extensions;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.ViewModels;
using Prism.Mvvm;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows.Media.Imaging;

namespace GalmeRen.UserControls.FolderList.Models
{
    /// <summary>
    /// 一次格納オブジェクトクラス
    /// </summary>
    public class ObjectItemModel : BindableBase, IObjectItemModel, IDisposable
    {
        /// <summary>
        /// 手動バックアップフォルダのパス
        /// </summary>
        private const string ManualBackupFolderPath = "//セキュリティフォルダ/【手動バックアップ】/";

        /// <summary>
        /// Backing flag for InAcquisition. It starts false, so the constructor's assignment of
        /// false returns early and does not touch IconSource before IconSource is created.
        /// </summary>
        private bool inAcquisition = false;
        /// <summary>
        /// The real icon path, kept apart from IconSource so it survives while IconSource shows the
        /// loading image.
        /// </summary>
        private string innerIconSource = string.Empty;
        /// <summary>
        /// Shown in IconSource for as long as InAcquisition is true.
        /// </summary>
        const string LOADING_ICON = "/Resources/Loading.gif";

        /// <summary>
        /// A new Guid for each instance, created once in the constructor and disposed with
        /// Disposables.
        /// </summary>
        public ReactivePropertySlim<Guid> InstanceID { get; }
        /// <summary>
        /// Public and settable from outside. This class neither creates nor cancels it.
        /// </summary>
        public CancellationTokenSource cts { get; set; }

        /// <summary>
        /// 表示名
        /// </summary>
        public ReactivePropertySlim<string> Text { get; set; }

        /// <summary>
        /// 連携有無
        /// </summary>
        public bool IsShare { get; set; }

        /// <summary>
        /// 参照のみ
        /// </summary>
        public bool IsViewOnly { get; set; }

        /// <summary>
        /// 自動削除有無
        /// </summary>
        public bool IsAutoDelete { get; set; }

        /// <summary>
        /// アタッチ有無
        /// </summary>
        public bool IsAttached { get; set; }

        /// <summary>
        /// アタッチ更新可能
        /// </summary>
        public bool IsUpdate { get; set; }

        /// <summary>
        /// サイズ
        /// PTOsFile=byte PTOsFolder=count PTOsStorage=NULL
        /// HTTPSFolderList
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// サイズ文字列
        /// </summary>
        public string SizeStr
        {
            get
            {
                // Folders have no size text, so bindings get null. Every other object type is
                // formatted from Size by SizeUnitUtil.
                if (ObjectType == EnumObjectType.Folder) return null;
                return SizeUnitUtil.GetSizeTextWithUnit(Size);

            }
        }

        /// <summary>
        /// 最終更新日時
        /// </summary>
        public string LastUpdate { get; set; }

        /// <summary>
        /// ローカル更新日時
        /// </summary>
        public string SaveTime { get; set; }

        /// <summary>
        /// ローカル更新日時
        /// </summary>
        public string SaveTimeStr
        {
            get
            {
                // An entry whose raw type does not parse to a known FolderType shows an empty
                // local save time, even if SaveTime is set.
                if (Type == FolderType.Unknown) return "";
                return SaveTime;
            }
        }
        /// <summary>
        /// オブジェクトID
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// オブジェクトIDパス
        /// </summary>
        public string ObjectIdPath { get; set; }



        /// <summary>
        /// アイコンソース
        /// </summary>
        public ReactivePropertySlim<string> IconSource { get; set; }

        /// <summary>
        /// アイコンビットマップイメージ
        /// </summary>
        public ReactivePropertySlim<BitmapImage> IconBitmapImage { get; set; }

        /// <summary>
        /// Holds the reactive property itself, not the selection value. Replacing the property goes
        /// through SetProperty so bindings pick up the new instance.
        /// </summary>
        private ReactivePropertySlim<bool> _isSelected;

        /// <summary>
        /// 選択有無
        /// </summary>
        public ReactivePropertySlim<bool> IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                // Prism's SetProperty raises PropertyChanged only when the new reference differs
                // from the stored one.
                SetProperty(ref this._isSelected, value);
            }
        }

        /// <summary>
        /// アイコン取得中フラグ
        /// </summary>
        public bool InAcquisition
        {
            get => inAcquisition;
            set
            {
                // Setting the same value again does nothing, so IconSource is not reassigned and
                // does not fire again.
                if (inAcquisition == value) return;
                inAcquisition = value;
                if (inAcquisition)
                {
                    // Only the displayed value changes to the loading image. InnerIconSource keeps
                    // the real path.
                    IconSource.Value = LOADING_ICON;
                }
                else
                {
                    // When loading ends, the last real path is restored. That path may have been
                    // set through InnerIconSource while loading was in progress.
                    IconSource.Value = InnerIconSource;
                }
            }
        }

        /// <summary>
        /// フォルダツリー更新で消えないアイコンソース値
        /// </summary>
        public string InnerIconSource
        {
            get => innerIconSource;
            set
            {
                innerIconSource = value;
                // While loading is in progress, the new path is only stored. The InAcquisition
                // setter shows it once loading ends, so a finished icon lookup does not hide the
                // loading image too early.
                if (!inAcquisition)
                {
                    IconSource.Value = innerIconSource;

                }
            }
        }

        /// <summary>
        /// Raw type string as passed to the constructor. Type parses it on every read, so Type and
        /// everything based on it depend on this string.
        /// </summary>
        private string _Type { get; set; }

        /// <summary>
        /// オブジェクト種別
        /// </summary>
        public FolderType Type
        {
            get
            {
                return EnumerableExtension.TryParseFolderType(_Type);
            }
        }

        /// <summary>
        /// Raw parent type string. The constructor replaces it with the parent's raw type when it
        /// parses as Unknown.
        /// </summary>
        private string _parentType { get; set; }

        /// <summary>
        /// 親オブジェクト種別
        /// </summary>
        public FolderType ParentType
        {
            get
            {
                return EnumerableExtension.TryParseFolderType(_parentType);
            }
        }

        /// <summary>
        /// オブジェクト種別
        /// </summary>
        public EnumObjectType ObjectType { get; set; }

        /// <summary>
        /// 仮想フォルダ種別
        /// </summary>
        public VirtualFolderType VirtualFolderType { get; set; }

        /// <summary>
        /// Raw storage folder string. It is public so callers can set it, and StorageFolder parses
        /// it on every read.
        /// </summary>
        public string _StorageFolder { get; set; }

        /// <summary>
        /// ストレージフォルダ値
        /// </summary>
        public StorageFolderType StorageFolder
        {
            get
            {
                StorageFolderType result = new StorageFolderType();
                // If parsing fails, result is reset to the type's default value, so the getter
                // never throws for an unparsable or missing string.
                if (!EnumerableExtension.TryParse(_StorageFolder, out result)) result = new StorageFolderType();
                return result;
            }
        }

        /// <summary>
        /// Raw save-location string. StorageSubFolder parses it on every read, in the same way as
        /// StorageFolder.
        /// </summary>
        public string _StorageSubFolder { get; set; }

        /// <summary>
        /// 保存場所　オンラインストレージ、セキュリティ領域を選んだ場合にセットされる値
        /// </summary>
        public StorageSubFolderType StorageSubFolder
        {
            get
            {
                StorageSubFolderType result = new StorageSubFolderType();
                if (!EnumerableExtension.TryParse(_StorageSubFolder, out result)) result = new StorageSubFolderType();
                return result;
            }
        }

        /// <summary>
        /// Backing field for ObjectPath. It is set through SetProperty, so changes are sent to
        /// bindings.
        /// </summary>
        private string _objectPath;

        /// <summary>
        /// オブジェクトパス
        /// </summary>
        public string ObjectPath
        {
            get
            {
                return _objectPath;
            }
            set
            {
                SetProperty(ref _objectPath, value);
            }
        }

        /// <summary>
        /// アカウントID
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// ログインID
        /// </summary>
        public string LoginId { get; set; }

        /// <summary>
        /// サムネイルURL
        /// </summary>
        public string ThumbUrl { get; set; }

        /// <summary>
        /// パス層
        /// </summary>
        public int PathLayer { get; set; }

        /// <summary>
        /// 親フォルダ
        /// </summary>
        public FolderTreeItemViewModel Parent { get; set; }

        /// <summary>
        /// ストレージ種別
        /// </summary>
        public StrageType StrageType { get; set; }

        /// <summary>
        /// 同期フォルダ作成者
        /// </summary>
        public bool IsSyncFolderCreator { get; set; }
        /// <summary>
        /// システムフォルダ
        /// </summary>
        public bool IsSystemFolder { get; set; }

        /// <summary>
        /// 管理者フォルダ
        /// </summary>
        public bool IsAdminFolder { get; set; }

        /// <summary>
        /// 同期共有フォルダ
        /// </summary>
        public bool IsSyncFolder { get; set; }

        /// <summary>
        /// 【手動バック】フォルダ
        /// </summary>
        public bool IsManualBackupFolder { get; set; }

        /// <summary>
        /// 【自動バック】フォルダ
        /// </summary>
        public bool IsAutoBackupFolder { get; set; }

        /// <summary>
        /// 同期フォルダID
        /// </summary>
        public string RootSyncFolderId { get; set; }

        /// <summary>
        /// 自動削除日時
        /// </summary>
        public string AutoDeleteDate { get; set; }

        /// <summary>
        /// 自動削除状態
        /// </summary>
        public string AutoDeleteState { get; set; }

        /// <summary>
        /// ダウンロード可能
        /// </summary>
        public bool CanDownload { get; set; }

        /// <summary>
        /// 履歴に自身を加えるフラグ
        /// </summary>
        public bool IsAddHistory { get; set; } = true;

        /// <summary>
        /// 依存性プロパティ処理用
        /// </summary>
        [Unity.Dependency]
        public CommonInjectionModel InjectionModel { get; set; } = new CommonInjectionModel();

        /// <summary>
        /// Collects the reactive properties created in the constructor so one Dispose call releases
        /// all of them.
        /// </summary>
        public CompositeDisposable Disposables { get; set; } = new CompositeDisposable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="injectionModel">依存性プロパティ注入</param>
        /// <param name="folderText">フォルダ名称</param>
        /// <param name="objectPath">オブジェクトパス</param>
        /// <param name="size">サイズ</param>
        /// <param name="lastUpdate">最終更新日時</param>
        /// <param name="saveTime">ローカル更新日時</param>
        /// <param name="objectId">オブジェクトID</param>
        /// <param name="objectIdPath">オブジェクトIDパス</param>
        /// <param name="accountId">アカウントID</param>
        /// <param name="loginId">ログインID</param>
        /// <param name="type">オブジェクト種別</param>
        /// <param name="parentType">親オブジェクト種別</param>
        /// <param name="objectType">オブジェクト種別</param>
        /// <param name="virtualType">仮想フォルダ種別</param>
        /// <param name="strageType">ストレージ種別</param>
        /// <param name="storageFolder">ストレージフォルダ</param>
        /// <param name="storageSubFolder">保存先ストレージフォルダ</param>
        /// <param name="thumbUrl">サムネイルURL</param>
        /// <param name="isShare">共有有無</param>
        /// <param name="isAttached">アタッチ有無</param>
        /// <param name="isAutoDelete">自動削除有無</param> -> フォルダリスト項目の自動削除用でファイル版リストの削除有無ではない
        /// <param name="isViewOnly">参照のみ</param>
        /// <param name="isUpdate">アタッチ更新可能</param>
        /// <param name="IsFolderListIconMode">アイコンモードフラグ</param>
        /// <param name="autoDeleteDate">自動削除日時</param>
        /// <param name="autoDeleteState">自動削除状態</param>
        /// <param name="canDownload">ダウンロード可能</param>
        public ObjectItemModel(CommonInjectionModel injectionModel, string folderText, string objectPath, long size, string lastUpdate, string saveTime, string objectId, string objectIdPath,
            string accountId, string loginId, string type, string parentType, EnumObjectType objectType, VirtualFolderType virtualType, StrageType strageType, string storageFolder, string storageSubFolder,
            string thumbUrl, bool isShare, bool isAttached, bool isAutoDelete, bool isViewOnly, bool isUpdate, bool IsFolderListIconMode, bool IsSyncFolderCreator, string autoDeleteDate, string autoDeleteState, bool canDownload,
            FolderTreeItemViewModel parent = null, BitmapImage iconBitmapImage = null)
        {
            // This must be assigned first, because the branches below read IsAdmin, AccountId and
            // LoginId from the injection model.
            InjectionModel = injectionModel;
            // A null value means the branches below did not decide the flag. The parent's value is
            // then inherited, or it is worked out from the account and path when there is no
            // parent.
            bool? adminFolder = null;
            bool? isManualBackupFolder = null;

            // Each reactive property is added to Disposables as it is created, so Dispose releases
            // it.
            this.InstanceID = new ReactivePropertySlim<Guid>(Guid.NewGuid()).AddTo(Disposables);
            this.InAcquisition = false;
            this.IsSelected = new ReactivePropertySlim<bool>(false).AddTo(Disposables);
            this.ThumbUrl = thumbUrl;
            this._Type = type;
            this._parentType = parentType;
            this.StrageType = strageType;
            this._StorageSubFolder = storageSubFolder;
            this._StorageFolder = storageFolder;
            // This must come after _StorageFolder is assigned, because StorageFolder parses that
            // field.
            this.IsSyncFolder = StorageFolder == StorageFolderType.SyncFolder;
            this.IsAutoBackupFolder = StorageFolder == StorageFolderType.AutoBackupFolder;
            if (this.ObjectType == EnumObjectType.Folder)
            {
                // Type parses _Type, which was assigned above. A root folder gets a fixed display
                // name and a virtual type chosen by storage kind: online storage, or the security
                // area for any other storage type.
                if (this.Type == FolderType.RootFolder)
                {
                    if (this.StrageType == StrageType.Online)
                    {
                        virtualType = VirtualFolderType.OnlineRootFolder;
                        folderText = "オンラインストレージ";
                    }
                    else
                    {
                        virtualType = VirtualFolderType.SecurityRootFolder;
                        folderText = "セキュリティ領域(フォルダ)";
                    }
                }
                else if (this.Type == FolderType.Unknown && virtualType != VirtualFolderType.ManualBackupRootFolder && virtualType != VirtualFolderType.ManualBackupUserRootFolder)
                {
                    virtualType = VirtualFolderType.Other;
                }
                else if (this.Type == FolderType.Unknown && strageType == StrageType.Online)
                {
                    virtualType = VirtualFolderType.AutoBackupRootFolder;
                }
                else if (parent != null && parent.VirtualFolderType == VirtualFolderType.AutoBackupRootFolder && folderText == "セキュリティフォルダ")
                {
                    virtualType = VirtualFolderType.AutoBackupUserRootFolder;
                    if (this.InjectionModel.IsAdmin)
                    {
                        if (this.InjectionModel.AccountId == accountId)
                        {
                            folderText = $"管理者フォルダ({this.InjectionModel.LoginId})";
                            adminFolder = true;
                        }
                        else
                        {
                            folderText = $"利用者フォルダ({loginId})";
                            adminFolder = false;
                        }
                    }
                }
                else if (parent != null && parent.VirtualFolderType == VirtualFolderType.ManualBackupRootFolder)
                {
                    isManualBackupFolder = true;
                    virtualType = VirtualFolderType.ManualBackupUserRootFolder;
                    if (this.InjectionModel.IsAdmin)
                    {
                        if (this.InjectionModel.AccountId == accountId)
                        {
                            folderText = $"管理者フォルダ({this.InjectionModel.LoginId})";
                            adminFolder = true;
                        }
                        else
                        {
                            folderText = $"利用者フォルダ({loginId})";
                            adminFolder = false;
                        }
                    }
                    else
                    {
                        folderText = $"利用者フォルダ({this.InjectionModel.LoginId})";
                    }
                }
                else if (parent != null && parent.Type == FolderType.SyncFolder)
                {
                    // A direct child of a sync folder uses its own object ID as the root sync
                    // folder ID, and deeper folders inherit that ID below.
                    RootSyncFolderId = objectId;
                }
                else if (virtualType == VirtualFolderType.ManualBackupRootFolder)
                {
                    this.IsManualBackupFolder = true;
                }
                else
                {
                    // Only a normal folder whose virtual type is still Other is promoted to
                    // UserFolder. Other kinds keep the virtual type passed in.
                    if (this.Type == FolderType.NormalFolderOrFile && virtualType == VirtualFolderType.Other)
                    {
                        virtualType = VirtualFolderType.UserFolder;
                    }
                }

                if (parent != null)
                {
                    // Flags not decided above are inherited from the parent, so admin and manual
                    // backup status carry down the tree.
                    this.IsAdminFolder = adminFolder ?? parent.IsAdminFolder;
                    this.IsManualBackupFolder = isManualBackupFolder ?? parent.IsManualBackupFolder;

                    // A sync folder that is not a direct child of a sync folder takes the root
                    // sync folder ID from its parent.
                    if (this.IsSyncFolder && string.IsNullOrEmpty(RootSyncFolderId))
                    {
                        RootSyncFolderId = parent.RootSyncFolderId;
                    }
                }
                else
                {
                    // With no parent, admin status comes from comparing accounts, and manual
                    // backup status comes from the path prefix. objectPath must not be null here.
                    this.IsAdminFolder = this.InjectionModel.IsAdmin && this.InjectionModel.AccountId == accountId;
                    this.IsManualBackupFolder = objectPath.StartsWith(ManualBackupFolderPath);

                    if (this.IsSyncFolder && string.IsNullOrEmpty(RootSyncFolderId))
                    {
                        // Example: "/a/b/c/d" splits into "", "a", "b", "c", "d", so array[3] is
                        // "c". Paths with fewer than four segments leave the ID unset.
                        string[] array = objectIdPath.Split("/");
                        if (array.Length >= 4)
                        {
                            RootSyncFolderId = array[3];
                        }
                    }
                }
            }
            else
            {
                // Non-folder objects always get virtual type Other, whatever the caller passed.
                virtualType = VirtualFolderType.Other;
            }

            // Text gets the display name that may have been replaced above, not necessarily the
            // folderText argument.
            this.Text = new ReactivePropertySlim<string>(folderText).AddTo(Disposables);
            this.VirtualFolderType = virtualType;
            this.IsAttached = isAttached;
            this.IsShare = isShare;
            this.IsAutoDelete = isAutoDelete;
            this.AutoDeleteDate = autoDeleteDate;
            this.AutoDeleteState = autoDeleteState;
            this.IsViewOnly = isViewOnly;
            this.IsUpdate = isUpdate;
            this.IsSyncFolderCreator = false;
            // The creator flag passed in is kept only for sync folders when the current user is an
            // admin. Otherwise it stays false.
            if (this.IsSyncFolder && this.InjectionModel.IsAdmin)
            {
                this.IsSyncFolderCreator = IsSyncFolderCreator;
            }
            this.Size = size;
            this.LastUpdate = lastUpdate;
            this.SaveTime = saveTime;
            this.ObjectId = objectId;
            this.ObjectIdPath = objectIdPath;
            // PathLayer counts the split segments, including an empty first one when the path
            // starts with "/". For example, "/a/b" gives 3. objectIdPath must not be null.
            string[] nodePaths = objectIdPath.Split("/");
            this.PathLayer = nodePaths.Length;
            this.AccountId = accountId;
            this.LoginId = loginId;
            this.ObjectType = objectType;
            this.Parent = parent;
            this.ObjectPath = objectPath;
            this.IsSystemFolder = false;
            // Any entry whose parsed type is not NormalFolderOrFile, including Unknown, counts as
            // a system folder.
            if (Type != FolderType.NormalFolderOrFile) this.IsSystemFolder = true;
            if (this.IsManualBackupFolder)
            {
                // The manual backup flag takes priority, so an entry never ends up flagged as both
                // manual and auto backup.
                this.IsAutoBackupFolder = false;
            }
            this.CanDownload = canDownload;
            // IconBitmapImage and IconSource start empty. IconSource must exist before
            // InAcquisition is set to true or InnerIconSource is assigned, because both setters
            // write to it.
            this.IconBitmapImage = new ReactivePropertySlim<BitmapImage>().AddTo(Disposables);
            this.IconSource = new ReactivePropertySlim<string>().AddTo(Disposables);

            if (this.ParentType == FolderType.Unknown)
            {
                // An unparsable parent type can only be fixed from a parent item. Without one,
                // construction fails with a message that includes the display name.
                if (this.Parent == null) throw new Exception($"親フォルダタイプが不明です。{folderText}");
                // The parent's raw string is copied, so ParentType now parses whatever the
                // parent's own _Type holds.
                this._parentType = Parent._Type;
            }


        }



        /// <summary>
        /// アイコン画像設定
        /// </summary>
        /// <param name="iconBitmapImage"></param>
        /// <param name="isFolderListIconMode"></param>
        /// <param name="isInitialize"></param>
        public void SetIconImage(BitmapImage iconBitmapImage, bool isFolderListIconMode, bool isInitialize = false)
        {
            // The work is handed to the shared ObjectImageManager instance, which receives this
            // model and all the flags.
            ObjectImageManager.Instance.SetIconImage(this, iconBitmapImage, isFolderListIconMode, isInitialize);
        }


        #region IDisposable
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue guard makes a second Dispose call do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Managed resources are released only on the explicit Dispose path, not during
                    // finalization.
                    Disposables.Dispose();
                }

                disposedValue = true;
            }
        }


        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを 'Dispose(bool disposing)' メソッドに記述します
            Dispose(disposing: true);
            // Stops a finalizer from running for an object that has already been cleaned up.
            GC.SuppressFinalize(this);
        }
        #endregion


        /// <summary>
        /// FolderListItemViewModelへの変換処理
        /// </summary>
        /// <param name="isFolderListIconMode"></param>
        /// <returns></returns>
        public FolderListItemViewModel ToFolderListItemViewModel(bool isFolderListIconMode)
        {
            // The enums are turned back into strings with GetStringValue because the target
            // constructor takes raw strings. The already resolved display name and virtual type
            // are passed on, along with the current bitmap, or null if there is none.
            var result = new FolderListItemViewModel(InjectionModel, this.Text.Value, ObjectPath, Size, LastUpdate, SaveTime,
                ObjectId, ObjectIdPath, AccountId, LoginId, Type.GetStringValue(), ParentType.GetStringValue(),
                ObjectType, VirtualFolderType, StrageType, StorageFolder.GetStringValue(), StorageSubFolder.GetStringValue(), ThumbUrl,
                IsShare, IsAttached, IsAutoDelete, IsViewOnly, IsUpdate, isFolderListIconMode, IsSyncFolderCreator, AutoDeleteDate, AutoDeleteState, CanDownload, Parent, IconBitmapImage?.Value
                );

            return result;
        }

        /// <summary>
        /// FolderTreeItemViewModelへの変換処理
        /// </summary>
        /// <param name="isExpand"></param>
        /// <returns></returns>
        public FolderTreeItemViewModel ToFolderTreeItemViewModel(bool isExpand)
        {
            // Builds the tree version from the same resolved values. Unlike the list conversion it
            // takes no Size or icon mode flag, and it takes the expand state instead.
            var result = new FolderTreeItemViewModel(InjectionModel, this.Text.Value, ObjectPath, SaveTime,
                ObjectId, ObjectIdPath, AccountId, LoginId, Type.GetStringValue(), ParentType.GetStringValue(),
                ObjectType, VirtualFolderType, StrageType, StorageFolder.GetStringValue(), StorageSubFolder.GetStringValue(), ThumbUrl,
                IsShare, IsAttached, IsAutoDelete, IsViewOnly, IsUpdate, IsSyncFolderCreator, AutoDeleteDate, AutoDeleteState, CanDownload, Parent, IconBitmapImage?.Value, isExpand
                );

            return result;
        }
    }
}
