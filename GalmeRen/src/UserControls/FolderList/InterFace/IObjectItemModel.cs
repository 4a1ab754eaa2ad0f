/*
 * Common contract for items shown in the folder list, both folders and files. It groups reactive
 * display state with object and storage metadata. Text, icon, selection and ID are
 * ReactivePropertySlim values so the UI can bind to them and see updates. The other members are
 * plain values that no change notification covers. Each implementation is IDisposable. It also
 * carries a CancellationTokenSource that callers can get and replace.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.UserControls.FolderList.ViewModels;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media.Imaging;
using Unity;

namespace GalmeRen.UserControls.FolderList.InterFace
{
    /// <summary>
    /// アイテム基底
    /// </summary>
    public interface IObjectItemModel : IDisposable
    {
        /// <summary>
        /// A Guid held in a reactive property, so bindings see when it is replaced.
        /// </summary>
        ReactivePropertySlim<Guid> InstanceID { get; }

        /// <summary>
        /// キャンセルトークン
        /// </summary>
        CancellationTokenSource cts { get; set; }

        /// <summary>
        /// 共通注入モデル
        /// </summary>
        [Dependency]
        CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// オブジェクトの表示名
        /// </summary>
        ReactivePropertySlim<string> Text { get; set; }

        /// <summary>
        /// Static, so all implementations share one dictionary through the interface itself, keyed
        /// by string.
        /// </summary>
        static Dictionary<string, bool> InAcquisitions { get; set; }

        /// <summary>
        /// 共有かどうか
        /// </summary>
        bool IsShare { get; set; }

        /// <summary>
        /// 閲覧かどうか
        /// </summary>
        bool IsViewOnly { get; set; }

        /// <summary>
        /// 自動削除かどうか
        /// </summary>
        bool IsAutoDelete { get; set; }

        /// <summary>
        /// 添付ファイルかどうか
        /// </summary>
        bool IsAttached { get; set; }

        /// <summary>
        /// 更新かどうか
        /// </summary>
        bool IsUpdate { get; set; }

        /// <summary>
        /// オブジェクトのサイズ
        /// </summary>
        long Size { get; set; }

        /// <summary>
        /// サイズ表示文字列
        /// </summary>
        string SizeStr { get; }

        string LastUpdate { get; set; }
        string SaveTime { get; set; }

        string ObjectId { get; set; }

        string ObjectIdPath { get; set; }

        string ObjectPath { get; set; }

        ReactivePropertySlim<string> IconSource { get; set; }

        ReactivePropertySlim<BitmapImage> IconBitmapImage { get; set; }

        ReactivePropertySlim<bool> IsSelected { get; set; }

        /// <summary>
        /// Read-only here; whoever implements the interface decides the value.
        /// </summary>
        FolderType Type { get; }

        /// <summary>
        /// オブジェクト種別
        /// </summary>
        EnumObjectType ObjectType { get; set; }

        VirtualFolderType VirtualFolderType { get; set; }

        string AccountId { get; set; }

        string LoginId { get; set; }

        FolderTreeItemViewModel Parent { get; set; }

        int PathLayer { get; set; }

        string ThumbUrl { get; set; }

        StrageType StrageType { get; set; }

        /// <summary>
        /// Read-only, like StorageSubFolder, so the implementation supplies the value rather than
        /// callers.
        /// </summary>
        StorageFolderType StorageFolder { get; }

        StorageSubFolderType StorageSubFolder { get; }

        bool IsSyncFolderCreator { get; set; }
        bool IsSystemFolder { get; set; }
        bool IsAdminFolder { get; set; }
        bool IsSyncFolder { get; set; }
        bool IsManualBackupFolder { get; set; }
        bool IsAutoBackupFolder { get; set; }
        string RootSyncFolderId { get; set; }

        /// <summary>
        /// 自動削除日時
        /// </summary>
        string AutoDeleteDate { get; set; }

        /// <summary>
        /// 自動削除状態
        /// </summary>
        string AutoDeleteState { get; set; }

        /// <summary>
        /// ダウンロード可能
        /// </summary>
        bool CanDownload { get; set; }

        /// <summary>
        /// Read-only here, unlike the settable Parent reference.
        /// </summary>
        FolderType ParentType { get; }

        /// <summary>
        /// Sets the item's icon image. The two flags are passed to the implementation, and
        /// isInitialize defaults to false when omitted.
        /// </summary>
        void SetIconImage(BitmapImage iconBitmapImage, bool isFolderListIconMode, bool isInitialize = false);
    }
}
