/*
 * Represents one folder node in the folder tree. On top of the list-item base class it adds
 * tree-only state: child nodes, expansion, a right-click flag, a load status, and a flag used to
 * skip reloads when collapsing. The new reactive members are registered with the base Disposables,
 * and disposing a node disposes its whole subtree before the base cleanup runs. GetViewModel looks
 * one level down by ObjectId, while ExistsObjectId searches every descendant.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.UserControls.FolderList.Models;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace GalmeRen.UserControls.FolderList.ViewModels
{
    public class FolderTreeItemViewModel : FolderListItemViewModel
    {
        public FolderTreeItemViewModel(
            CommonInjectionModel injectionModel,
            string folderText,
            string objectPath,
            string saveTime,
            string objectId,
            string objectIdPath,
            string accountId,
            string loginId,
            string type,
            string parentType,
            EnumObjectType objectType,
            VirtualFolderType virtualType,
            StrageType strageType,
            string storageFolder,
            string storageSubFolder,
            string thumbUrl,
            bool isShare,
            bool isAttached,
            bool isAutoDelete,
            bool isViewOnly,
            bool isUpdate,
            bool IsSyncFolderCreator,
            string autoDeleteDate,
            string autoDeleteState,
            bool canDownlaod,
            FolderTreeItemViewModel parentViewModel = null,
            BitmapImage iconBitmapImage = null,
            bool isExpand = false)
            : base(injectionModel, folderText, objectPath, 0,"", saveTime, objectId, objectIdPath, accountId, loginId, type, parentType, objectType, virtualType, strageType, storageFolder, storageSubFolder, thumbUrl, isShare, isAttached, isAutoDelete, isViewOnly, isUpdate, false, IsSyncFolderCreator, autoDeleteDate, autoDeleteState, canDownlaod,parentViewModel, iconBitmapImage)
        {
            // The base receives fixed values for the parameters this constructor does not take.
            // The members created here are tied to the base Disposables, so they are released
            // along with the node.
            this.IsExpanded = new ReactivePropertySlim<bool>(isExpand).AddTo(this.Disposables);
            this.Children = new ReactiveCollection<FolderTreeItemViewModel>().AddTo(this.Disposables);
            this.RightClicked = new ReactivePropertySlim<bool>(false).AddTo(this.Disposables);
            // A new node always starts unselected and with reloads allowed, whatever the base
            // constructor set.
            this.IsSelected.Value = false;
            this.PreventReload = false;
            this.SetIconImage(iconBitmapImage, false, true);
        }

        //子ケースのリスト
        public ReactiveCollection<FolderTreeItemViewModel> Children { get; set; }

        /// <summary>
        /// 未取得・取得中・取得済を表すStatus
        /// </summary>
        public FolderNodeStatus FolderNodeStatus { get; set; } = FolderNodeStatus.NoResult;

        /// <summary>
        /// IsExpandedをtrueからfalseにしたときにリロードが走らないようにするために使用するフラグ
        /// </summary>
        public bool PreventReload { get; set; } = false;

        /// <summary>
        /// IsExpandedの状態
        /// </summary>
        public ReactivePropertySlim<bool> IsExpanded { get; set; }

        /// <summary>
        /// 右クリックしたら立つフラグ
        /// </summary>
        public ReactivePropertySlim<bool> RightClicked { get; set; }

        public FolderTreeItemViewModel GetViewModel(string targetId)
        {
            // Only direct children are checked. If several children share targetId, the first one
            // in Children order is returned; if none match, the result is null.
            var objIds = Children.Select(x => x.ObjectId).ToList();
            if (objIds.Contains(targetId))
            {
                return Children.Where(x => x.ObjectId == targetId).First();
            }
            return null;
        }

        /// <summary>
        /// Recursive search; each item's own ObjectId is checked, then its children.
        /// </summary>
        public bool ExistsObjectId(string objectId)
        {
            // The node's own ObjectId is never compared, only its descendants, searched
            // depth-first in Children order. An empty Children yields false.
            foreach (var item in Children)
            {
                if (item.ObjectId == objectId) return true;
                if (item.Children.Count > 0)
                {
                    if (item.ExistsObjectId(objectId)) return true;
                }
                else
                {
                    if (item.ObjectId == objectId) return true;
                }
            }

            return false;
        }

        public void ClearSelection()
        {
            // Clearing the selection also re-enables reloads.
            this.PreventReload = false;
            this.IsSelected.Value = false;
        }

        #region IDisposable サポート
        private bool disposedValue = false; //重複する呼び出しを検出するには

        protected override  void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Children are disposed before the list is cleared, so each descendant
                    // releases its own resources recursively.
                    foreach (var item in this.Children)
                    {
                        item.Dispose(disposing);
                    }
                    this.Children.Clear();
                }
                this.disposedValue = true;
            }
            // Called outside the disposedValue guard, so it runs on every Dispose call.
            base.Dispose(disposing);
        }
        #endregion
    }
}
