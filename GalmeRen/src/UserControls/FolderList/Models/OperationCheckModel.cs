/*
 * Works out which context-menu items to show and enable for the folder tree, the folder list and
 * drag operations. Inputs are the clicked folder, the selected items and whatever is waiting to be
 * pasted. Each public entry point first turns its inputs into a ConditionFlgs value through
 * GetConditionFlg, which reads the selection count, item kinds and permissions, and picks a paste
 * source: clipboard data, dragged paths, the shared FolderModel's paste model, or the items being
 * acted on. CheckState then starts from an all-hidden FolderListContextMenuStateModel and
 * dispatches on the parent folder's type to a folder-specific method. That method resets its items
 * and turns on the allowed ones for the admin or user role, after which system-folder, sync-folder
 * and upload overrides are applied. IsPasteMenuEnable is the shared rule that gates each Paste.On
 * in the folder-specific methods.
 */
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.UserControls.FolderList.InterFace;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace GalmeRen.UserControls.FolderList.Models
{
    /// <summary>
    /// 操作可否チェッククラス
    /// </summary>
    public class OperationCheckModel
    {
        /// <summary>
        /// FolderModel
        /// </summary>
        private FolderModel folderModel;

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pfolderModel">FolderModel</param>
        public OperationCheckModel(FolderModel pfolderModel)
        {

            // The FolderModel is the only shared state. Later checks read its
            // IsSearchResultDisplayed flag, InjectionModel.IsAdmin role, SelectedFolder and
            // PasteModel at the moment of each call, so a result always reflects the model's
            // current values rather than anything captured when this object was built.
            folderModel = pfolderModel;
        }
        #endregion

        #region フォルダーツリーのメニュー状態管理

        /// <summary>
        /// フォルダーツリーのメニューの状態を返却します
        /// </summary>
        /// <param name="parentFolder">右クリックしたフォルダー</param>
        /// <param name="dropTarget">貼り付ける場所</param>
        /// <param name="targetItems">コピー・カットの対象</param>
        /// <param name="clipboardData">ペースト可不可判定用のクリップボード</param>
        /// <returns>コンテキストメニューの状態</returns>
        public FolderListContextMenuStateModel CheckStateFolderTreeMenu(IObjectItemModel parentFolder, IObjectItemModel dropTarget, List<IObjectItemModel> targetItems, OperationCheckModel.ClipboradParam clipboardData)
        {
            #region バックアップのルートフォルダーは親フォルダーとして扱わない
            // Backup root folders are treated as having no parent. CheckState then receives null
            // and returns an all-hidden state for the non-paste items, and the paste section below
            // takes the branch meant for a missing parent, judging Paste from the dropTarget
            // alone.
            if (parentFolder != null && (parentFolder.VirtualFolderType == Core.Const.VirtualFolderType.ManualBackupRootFolder ||
                parentFolder.VirtualFolderType == Core.Const.VirtualFolderType.AutoBackupRootFolder))
            {
                parentFolder = null;
            }
            #endregion

            #region ペースト以外のメニュー
            // The single-item overload wraps dropTarget in a one-element list, so these flags
            // describe a single selection under parentFolder; a null parentFolder yields
            // all-default flags and an all-hidden state.
            var flgs = GetConditionFlg(parentFolder, dropTarget, targetItems, null, clipboardData, TargetType.Tree);

            // Everything except Paste comes from this state; the Paste item is computed separately
            // below with the clicked folder as the destination.
            var menuState = this.CheckState(parentFolder, flgs);

            // Copy and Cut are forced visible after CheckState, whatever the folder-specific logic
            // decided about their visibility; only IsVisible is touched, so their enabled state
            // stays as computed.
            menuState.Copy.IsVisible.Value = true;
            menuState.Cut.IsVisible.Value = true;
            #endregion

            #region ペースト
            // Paste is judged with the clicked folder itself as the destination. Without a parent,
            // dropTarget becomes the parent and the empty list makes the flags a no-selection
            // case, so the no-selection paste rules apply. With a parent, dropTarget is both
            // parent and sole selection, giving a single-selection case.
            OperationCheckModel.ConditionFlgs pasteFlgs;
            var paste = new List<IObjectItemModel>();
            if (parentFolder == null)
            {
                pasteFlgs = GetConditionFlg(dropTarget, paste, targetItems, null, clipboardData, TargetType.Tree);
            }
            else
            {
                pasteFlgs = GetConditionFlg(dropTarget, dropTarget, targetItems, null, clipboardData, TargetType.Tree);
            }

            // CheckState dispatches on dropTarget's own folder type here, so the Paste rules come
            // from the folder being pasted into, not from the folder that contains it.
            FolderListContextMenuStateModel pasteState = this.CheckState(dropTarget, pasteFlgs);
            pasteState.Paste.IsVisible.Value = true;

            // Only the Paste item of the second evaluation is kept; all other items come from the
            // first state, so the two CheckState calls never conflict.
            menuState.Paste = pasteState.Paste;
            #endregion

            #region セパレーター非表示対応
            //規約削除対応になるフォルダでセパレーター１つ表示になる不具合対応
            menuState.SeparatorHide();
            #endregion

            return menuState;
        }

        /// <summary>
        /// フォルダーリストのメニューの状態を返却します
        /// </summary>
        /// <param name="parentFolder">右クリックしたフォルダー</param>
        /// <param name="dropTargets">右クリック対象</param>
        /// <param name="targetItems">コピー・カットの対象</param>
        /// <param name="clipboardData">ペースト可不可判定用のクリップボード</param>
        /// <returns>コンテキストメニューの状態</returns>
        public FolderListContextMenuStateModel CheckStateFolderListMenu(IObjectItemModel parentFolder, List<IObjectItemModel> dropTargets, List<IObjectItemModel> targetItems, OperationCheckModel.ClipboradParam clipboardData)
        {
            // Search results can mix items from different folders, so each selected item is judged
            // against its own Parent instead of the parentFolder argument, which this branch
            // ignores.
            if (this.folderModel.IsSearchResultDisplayed.Value)
            {
                #region 検索結果画面の場合
                OperationCheckModel.ConditionFlgs flgs;
                FolderListContextMenuStateModel menuState = new FolderListContextMenuStateModel();

                // The first item's state becomes the base and each later item's state is folded
                // into it with MargeState, so the order of dropTargets decides which state object
                // is returned. An empty dropTargets list skips the loop and returns a freshly
                // constructed state that no check has touched.
                bool isFirst = true;
                foreach (IObjectItemModel dropTarget in dropTargets)
                {
                    // Each call passes exactly one item, so every per-item flag set is a single
                    // selection. A null Parent makes CheckState return an all-hidden state for
                    // that item, which is still merged.
                    flgs = this.GetConditionFlg(dropTarget.Parent, dropTarget, targetItems, null, clipboardData, TargetType.List);

                    if (isFirst)
                    {
                        menuState = this.CheckState(dropTarget.Parent, flgs);
                        isFirst = false;
                    }
                    else
                    {
                        menuState.MargeState(this.CheckState(dropTarget.Parent, flgs));
                    }

                }

                // Items that only make sense for one target are disabled once more than one item
                // is selected, regardless of what the merged state said; their visibility is not
                // changed, so they appear greyed out rather than vanishing.
                if (dropTargets.Count > 1)
                {
                    menuState.Paste.IsEnabled.Value = false;
                    menuState.GenerationDownload.IsEnabled.Value = false;
                    menuState.SyncFolderNewCreate.IsEnabled.Value = false;
                    menuState.SyncFolderSettingChange.IsEnabled.Value = false;
                    menuState.SyncFolderDelete.IsEnabled.Value = false;
                    menuState.SyncFolderShowDetail.IsEnabled.Value = false;
                    menuState.ChangeName.IsEnabled.Value = false;
                    menuState.CreateFolder.IsEnabled.Value = false;
                    menuState.Restore.IsEnabled.Value = false;
                }
                return menuState;
                #endregion
            }
            else
            {
                #region 検索結果画面-以外
                // The caller's list object is handed straight to GetConditionFlg. When that list
                // is empty, GetConditionFlg appends the folder model's SelectedFolder to it, so
                // the caller's list holds that item afterwards.
                var flgs = GetConditionFlg(parentFolder, dropTargets, targetItems, null, clipboardData, TargetType.List);
                return this.CheckState(parentFolder, flgs);
                #endregion
            }
        }
        /// <summary>
        /// フォルダーリスト（アイテムドラッグを伴う場合）のコンテキストメニューの状態を返却します
        /// </summary>
        /// <param name="parentFolder">右クリックしたフォルダー</param>
        /// <param name="dropTarget">ドロップ対象アイテム</param>
        /// <param name="targetItems">ドラッグ中のアイテム</param>
        /// <param name="dragItems">ドラッグ中のアイテムのパス</param>
        /// <param name="clipboardData">ペースト可不可判定用のクリップボード</param>
        /// <returns>コンテキストメニューの状態（判定に失敗した場合はnull）</returns>
        public FolderListContextMenuStateModel CheckStateDraging(IObjectItemModel parentFolder, IObjectItemModel dropTarget, List<IObjectItemModel> targetItems, List<string> dragItems, OperationCheckModel.ClipboradParam clipboardData)
        {
            // Any exception while building the flags or the state makes this return null instead
            // of a state, so callers must handle null. That includes a null parentFolder, which
            // throws at the first property read.
            try
            {
                // A backup root is replaced by null, so CheckState yields the all-hidden state;
                // unlike the tree method, this line reads parentFolder without a prior null check.
                if (parentFolder.VirtualFolderType == Core.Const.VirtualFolderType.ManualBackupRootFolder || parentFolder.VirtualFolderType == Core.Const.VirtualFolderType.AutoBackupRootFolder)
                {
                    parentFolder = null;
                }

                // Dragging mode skips the clipboard entirely and treats a non-empty dragItems list
                // as a copy-upload paste source.
                OperationCheckModel.ConditionFlgs flgs = GetConditionFlg(parentFolder, dropTarget, targetItems, dragItems, clipboardData, TargetType.Dragging);
                return this.CheckState(parentFolder, flgs);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// コンテキストメニューの状態を返却します
        /// </summary>
        /// <param name="parentFolder">右クリックされたフォルダー（ドロップ対象アイテムの親）</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckState(IObjectItemModel parentFolder, OperationCheckModel.ConditionFlgs flgs)
        {
            // Every evaluation starts from all items hidden. Folder-specific methods only change
            // the items they reset, so anything they leave untouched stays hidden.
            FolderListContextMenuStateModel menuState = new FolderListContextMenuStateModel();
            menuState.SetAllHide();

            // A null parent returns the all-hidden state with none of the overrides below applied;
            // this includes the backup roots that the public methods clear to null.
            if (parentFolder == null)
                return menuState;

            // Folder types not listed in this switch keep the all-hidden state but still pass
            // through the sync, system-folder and upload overrides after it.
            switch (parentFolder.Type)
            {
                // Top-level folder types map one-to-one to their handlers; MailUploadFolder reuses
                // the smartphone rules through CheckStateMailUploadFolder.
                case Core.Const.FolderType.MyFolder:
                    menuState = this.CheckStateMyFolder(menuState, flgs);
                    break;
                case Core.Const.FolderType.GroupFolder:
                    menuState = this.CheckStateGroupRootFolder(menuState, flgs);
                    break;
                case Core.Const.FolderType.FTPFolder:
                    menuState = this.CheckStateFTPRootFolder(menuState, flgs);
                    break;
                case Core.Const.FolderType.SmartPhoneFolder:
                    menuState = this.CheckStateSmartPhoneFolder(menuState, flgs);
                    break;
                case Core.Const.FolderType.MailUploadFolder:
                    menuState = this.CheckStateMailUploadFolder(menuState, flgs);
                    break;
                case Core.Const.FolderType.SyncFolder:
                    menuState = this.CheckStateSyncFolder(menuState, flgs);
                    break;
                case Core.Const.FolderType.AzukeruInfo:
                    menuState = this.CheckStateAzukeruInfoRootFolder(menuState, flgs);
                    break;
                case Core.Const.FolderType.RootFolder:
                case Core.Const.FolderType.AutoBackUpFolder:
                case Core.Const.FolderType.DeviceFolder:
                    // These three types share one branch. Backup flags come from
                    // parentFolder.VirtualFolderType and are tested in a fixed order: manual root,
                    // manual user root, auto root, then auto user root. Only when none matches
                    // does the parent's storage subfolder decide.
                    if (flgs.IsManualBackupRootFolder)
                    {
                        menuState = CheckStateManualBackupRootFolder(menuState, flgs);
                    }
                    else if (flgs.IsManualBackupUserRootFolder)
                    {
                        menuState = CheckStateManualBackupUserFolder(menuState, flgs);
                    }
                    else if (flgs.IsAutoBackupRootFolder)
                    {
                        menuState = CheckStateAutoBackupRootFolder(menuState, flgs);
                    }
                    else if (flgs.IsAutoBackupUserRootFolder)
                    {
                        menuState = CheckStateAutoBackupUserRootFolder(menuState, flgs);
                    }
                    else
                    {
                        // Inside the device storage area, a manual backup folder takes priority
                        // over a device root, and any other folder there is handled as a device
                        // subfolder.
                        if (parentFolder.StorageSubFolder == Core.Const.StorageSubFolderType.DeviceFolder)
                        {
                            if (parentFolder.IsManualBackupFolder)
                            {
                                menuState = CheckStateManualBackupUserFolder(menuState, flgs);
                            }
                            else if (parentFolder.Type == Core.Const.FolderType.DeviceFolder)
                            {
                                menuState = CheckStateDeviceRootFolder(menuState, flgs);
                            }
                            else
                            {
                                menuState = CheckStateDeviceUserFolder(menuState, flgs);
                            }
                        }
                        else if (parentFolder.StorageSubFolder == Core.Const.StorageSubFolderType.AzukeruInfo)
                        {
                            // Any folder under the Azukeru info storage area uses one rule set
                            // with no admin or user split.
                            menuState = this.CheckStateAzukeruInfoFolder(menuState, flgs);
                        }
                        else if (parentFolder.StorageSubFolder == Core.Const.StorageSubFolderType.FTPFolder)
                        {
                            // A folder whose parent is the FTP root gets the save-root rules;
                            // deeper FTP folders get the save-folder rules, which differ mainly
                            // for an empty selection.
                            if (parentFolder.ParentType == Core.Const.FolderType.FTPFolder)
                            {
                                menuState = this.CheckStateFTPSaveRootFolder(menuState, flgs);
                            }
                            else
                            {
                                menuState = this.CheckStateFTPSaveFolder(menuState, flgs);
                            }
                        }
                        else
                        {
                            // Any other storage subfolder falls back to the my-folder rules.
                            menuState = this.CheckStateMyFolder(menuState, flgs);
                        }
                    }
                    break;
            }

            //送受信場では世代ダウンロードを非表示
            if (flgs.IsSyncFolder) menuState.GenerationDownload.Hide();

            //システムフォルダーは動作しないように
            if (flgs.IsSystemFolder && !flgs.IsNormalFolder && !flgs.IsPastableSystemFolder)
            {
                // This block runs only when every selected item is a system folder and the
                // examined item is not a pastable my-folder system folder. If the selection's
                // folders are all device folders, Delete and ShowProperty keep the state the
                // folder logic gave them, and Restore is kept for a single selection only; any
                // other all-system selection is fully disabled.
                if (flgs.IsDeviceFolderOnly)
                {//BUを選択した時
                    menuState.Copy.IsEnabled.Value = false;
                    menuState.Cut.IsEnabled.Value = false;
                    menuState.Paste.IsEnabled.Value = false;
                    menuState.ShowPreview.IsEnabled.Value = false;
                    menuState.ChangeName.IsEnabled.Value = false;
                    menuState.Download.IsEnabled.Value = false;
                    menuState.GenerationDownload.IsEnabled.Value = false;
                    menuState.CreateFolder.IsEnabled.Value = false;
                    if (!flgs.IsSingleSelect)
                    {
                        menuState.Restore.IsEnabled.Value = false;
                    }
                }
                else
                {
                    menuState.SetAllDesabled();
                }
            }
            else if (flgs.IsSystemFolder && flgs.IsNormalFolder)
            {
                // A mix of system and normal items disables every editing item, including Delete
                // and ShowProperty, but leaves Download, GenerationDownload and the sync items as
                // the folder logic set them.
                menuState.Copy.IsEnabled.Value = false;
                menuState.Cut.IsEnabled.Value = false;
                menuState.Paste.IsEnabled.Value = false;
                menuState.ShowPreview.IsEnabled.Value = false;
                menuState.ChangeName.IsEnabled.Value = false;
                menuState.Delete.IsEnabled.Value = false;
                menuState.ShowProperty.IsEnabled.Value = false;
                menuState.CreateFolder.IsEnabled.Value = false;
                menuState.Restore.IsEnabled.Value = false;
            }


            // アップロードフォルダには貼り付け不可
            //アップロードフォルダは下位フォルダを作ることを想定していないので、下位フォルダが存在することも考慮して
            //StorageSubFolderType.OtherFolderをもつフォルダのみPasteできるように制御する必要があった（追加機能）。
            if (flgs.IsOperationUpload)
            {
                // IsOperationUpload is set for clipboard file drops and for dragged paths. For
                // those sources, Paste is disabled when the parent's storage subfolder is
                // NotSetFolder or OtherFolder, even if the folder logic enabled it.
                if (parentFolder.StorageSubFolder == Core.Const.StorageSubFolderType.NotSetFolder || parentFolder.StorageSubFolder == Core.Const.StorageSubFolderType.OtherFolder)
                    menuState.Paste.IsEnabled.Value = false;
            }

            #region セパレーター非表示対応
            //規約削除対応になるフォルダでセパレーター１つ表示になる不具合対応
            menuState.SeparatorHide();
            #endregion

            return menuState;
        }

        #region フォルダー別の制御ロジック

        /// <summary>
        /// BU権限者のみ追加される、フォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateManualBackupUserFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // Together with the ShowPreview reset above, these ten items are reset here, and only
            // they can be turned back on by the two role helpers; Restore and the sync items keep
            // the all-hidden start from CheckState.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateManualBackupUserFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateManualBackupUserFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// BUメニューのメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateManualBackupUserFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            //管理者フォルダーの場合
            if (flgs.IsAdminFolder)
            {
                //何も選択していない場合
                if (flgs.IsNoSelect)
                {
                    // フォルダー作成
                    menuState.CreateFolder.On();

                    // 貼り付け
                    if (this.IsPasteMenuEnable(flgs))
                    {
                        menuState.Paste.On();
                    }
                }
                else if (flgs.IsSingleSelect)
                {
                    // In an admin-owned folder a single file gets the full file set: ShowPreview,
                    // Download, GenerationDownload, Copy, Cut, Delete, ChangeName and
                    // ShowProperty.
                    if (flgs.IsFileOnly)
                    {
                        // ファイルのみを右クリックした場合（フォルダー以外）で、選択しているのが管理者フォルダか共有フォルダーの場合
                        menuState.ShowPreview.On();
                        menuState.Download.On();
                        menuState.GenerationDownload.On();
                        menuState.Copy.On();
                        menuState.Cut.On();
                        menuState.Delete.On();
                        menuState.ChangeName.On();
                        menuState.ShowProperty.On();
                    }
                    // A single folder gets the file set minus ShowPreview and GenerationDownload,
                    // plus Paste when IsPasteMenuEnable allows. The file and folder checks are
                    // separate ifs, but IsFileOnly and IsFolderOnly cannot both be true for one
                    // selection.
                    if (flgs.IsFolderOnly)
                    {

                        // フォルダーのみを右クリックした場合（ファイル以外）で、選択しているのが管理者フォルダか共有フォルダーの場合
                        menuState.Download.On();
                        menuState.Copy.On();
                        menuState.Cut.On();
                        menuState.Delete.On();
                        menuState.ChangeName.On();
                        menuState.ShowProperty.On();

                        // 貼り付け
                        if (this.IsPasteMenuEnable(flgs))
                        {
                            menuState.Paste.On();
                        }
                    }
                }
                else
                {
                    // ファイルのみを右クリックした場合（フォルダー以外）で、選択しているのが管理者フォルダか共有フォルダーの場合
                    if (flgs.IsFileOnly)
                    {
                        // For several items ChangeName, GenerationDownload and Paste are never
                        // turned on. A selection mixing files and folders takes the folder set,
                        // which drops ShowPreview.
                        menuState.ShowPreview.On();
                        menuState.Download.On();
                        menuState.Copy.On();
                        menuState.Cut.On();
                        menuState.Delete.On();
                        menuState.ShowProperty.On();
                    }
                    // フォルダーのみを右クリックした場合（ファイル以外）で、選択しているのが管理者フォルダか共有フォルダーの場合
                    if (flgs.IsFolderOnly || flgs.IsFolderAndFile)
                    {
                        menuState.Download.On();
                        menuState.Copy.On();
                        menuState.Cut.On();
                        menuState.Delete.On();
                        menuState.ShowProperty.On();
                    }
                }
            }
            else
            {
                //何も選択していない場合
                if (flgs.IsNoSelect)
                {
                    // 作成、貼付けが行えないため、変更無し
                }
                else if (flgs.IsSingleSelect)
                {
                    // Outside admin-owned folders, no Copy, Cut, Paste, ChangeName or CreateFolder
                    // is offered, and an empty selection leaves everything off. A single file gets
                    // Download, GenerationDownload, Delete and ShowProperty; a single folder loses
                    // GenerationDownload; several items get Download, Delete and ShowProperty
                    // whatever their kinds.
                    if (flgs.IsFileOnly)
                    {
                        // ファイルのみを右クリックした場合（フォルダー以外）で、選択しているのが管理者フォルダか共有フォルダーでない場合
                        menuState.Download.On();
                        menuState.GenerationDownload.On();
                        menuState.Delete.On();
                        menuState.ShowProperty.On();
                    }
                    // フォルダーのみを右クリックした場合（ファイル以外）で、選択しているのが管理者フォルダか共有フォルダーでない場合
                    else if (flgs.IsFolderOnly)
                    {
                        menuState.Download.On();
                        menuState.Delete.On();
                        menuState.ShowProperty.On();
                    }
                }
                else
                {
                    // 複数選択した場合で、選択しているのが管理者フォルダーか共有フォルダーでない場合
                    menuState.Download.On();
                    menuState.Delete.On();
                    menuState.ShowProperty.On();
                }
            }

            return menuState;
        }

        /// <summary>
        /// BUメニューのメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateManualBackupUserFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            //何も選択していない場合
            if (flgs.IsNoSelect)
            {
                // フォルダー作成
                menuState.CreateFolder.On();

                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }
            }
            else if (flgs.IsSingleSelect)
            {
                // The user role applies the admin-folder rules without checking IsAdminFolder. A
                // single file gets the full file set, and a single folder gets the folder set with
                // Paste when IsPasteMenuEnable allows.
                if (flgs.IsFileOnly)
                {
                    // ユーザー権限場合、ファイルのみを右クリックした場合（フォルダー以外）で、選択しているのが管理者フォルダか共有フォルダーでない場合
                    menuState.ShowPreview.On();
                    menuState.Download.On();
                    menuState.GenerationDownload.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ChangeName.On();
                    menuState.ShowProperty.On();
                }
                // フォルダーのみを右クリックした場合（ファイル以外）で、選択しているのが管理者フォルダか共有フォルダーでない場合
                else if (flgs.IsFolderOnly)
                {
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();

                    // 貼り付け
                    if (this.IsPasteMenuEnable(flgs))
                    {
                        menuState.Paste.On();
                    }

                    menuState.Delete.On();
                    menuState.ChangeName.On();
                    menuState.ShowProperty.On();
                }
            }
            else
            {
                // ファイルのみを右クリックした場合（フォルダー以外）で、選択しているのが管理者フォルダか共有フォルダーでない場合
                if (flgs.IsFileOnly)
                {
                    // Several files keep ShowPreview, while any multiple selection containing a
                    // folder drops it; neither case gets ChangeName, GenerationDownload or Paste.
                    menuState.ShowPreview.On();
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ShowProperty.On();
                }
                // フォルダーのみを右クリックした場合（ファイル以外）で、選択しているのが管理者フォルダか共有フォルダーでない場合
                else if (flgs.IsFolderOnly || flgs.IsFolderAndFile)
                {
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ShowProperty.On();
                }
            }

            return menuState;
        }

        /// <summary>
        /// BUルートフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateManualBackupUserRootFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // Same ten-item reset as the manual backup user folder; the helpers below differ in
            // how IsAdminFolder gates the copy and paste items.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateManualBackupUserRootFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateManualBackupUserRootFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// BUルートメニューのメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateManualBackupUserRootFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // For the admin role, an empty selection offers Paste and CreateFolder only in an
            // admin-owned folder; in any other folder it offers nothing.
            if (flgs.IsNoSelect)
            {
                // 管理者フォルダーの場合
                if (flgs.IsAdminFolder)
                {
                    // 貼り付け
                    if (this.IsPasteMenuEnable(flgs))
                    {
                        menuState.Paste.On();
                    }

                    // フォルダー作成
                    menuState.CreateFolder.On();
                }
            }
            else if (flgs.IsSingleSelect)
            {
                // Download, Delete and ShowProperty are offered for any single item here, while
                // Copy, Cut, Paste and ChangeName need an admin-owned folder. File and folder
                // kinds are not distinguished at this level.
                menuState.Download.On();

                // 管理者フォルダーの場合
                if (flgs.IsAdminFolder)
                {
                    menuState.Copy.On();
                    menuState.Cut.On();

                    // 貼り付け
                    if (this.IsPasteMenuEnable(flgs))
                    {
                        menuState.Paste.On();
                    }

                    menuState.ChangeName.On();
                }

                menuState.Delete.On();
                menuState.ShowProperty.On();
            }
            else
            {
                // Several items never get Paste or ChangeName; Copy and Cut still require an
                // admin-owned folder.
                menuState.Download.On();

                // 管理者フォルダーの場合
                if (flgs.IsAdminFolder)
                {
                    menuState.Copy.On();
                    menuState.Cut.On();
                }

                menuState.Delete.On();
                menuState.ShowProperty.On();

            }
            return menuState;
        }

        /// <summary>
        /// BUルートメニューのメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateManualBackupUserRootFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // The user role ignores IsAdminFolder and receives the admin-folder outcome: an empty
            // selection offers CreateFolder and conditional Paste, a single item gets every item,
            // and several items lose Paste and ChangeName.
            if (flgs.IsNoSelect)
            {
                if (this.IsPasteMenuEnable(flgs))
                {
                    // 貼り付けを付与
                    menuState.Paste.On();
                }

                // フォルダを作成を付与
                menuState.CreateFolder.On();
            }
            else if (flgs.IsSingleSelect)
            {
                // ダウンロード
                menuState.Download.On();

                //　コピー
                menuState.Copy.On();
                //　切り取り
                menuState.Cut.On();

                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }

                // 削除
                menuState.Delete.On();

                // フォルダ変更
                menuState.ChangeName.On();

                // プロパティ付与
                menuState.ShowProperty.On();
            }
            else
            {
                // ダウンロード
                menuState.Download.On();

                //　コピー
                menuState.Copy.On();
                //　切り取り
                menuState.Cut.On();

                // 削除
                menuState.Delete.On();

                // プロパティを付与
                menuState.ShowProperty.On();

            }
            return menuState;
        }

        /// <summary>
        /// BUのルートフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateManualBackupRootFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // Only six items are reset here. Copy, Cut, ChangeName and CreateFolder keep whatever
            // state they had on entry, which when called from CheckState is the all-hidden start.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateManualBackupRootFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateManualBackupRootFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// BUのルートフォルダーのメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateManualBackupRootFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // 単一選択した場合
            if (flgs.IsSingleSelect)
            {
                // 管理者フォルダーで貼付け可能な状態の場合はメニューを表示
                if ((this.IsPasteMenuEnable(flgs) && flgs.IsAdminFolder))
                {
                    // An admin sees Paste only with a single selection in an admin-owned folder
                    // when IsPasteMenuEnable agrees; no other item is turned on for the manual
                    // backup root.
                    menuState.Paste.On();
                }
            }

            return menuState;
        }

        /// <summary>
        /// BUのルートフォルダーのメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateManualBackupRootFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // 単一選択した場合で、貼付け可能状態の場合はメニューを表示
            if (flgs.IsSingleSelect)
            {
                // The user role drops the IsAdminFolder condition but still needs a single
                // selection; an empty or multiple selection leaves every item off.
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }
            }

            return menuState;
        }

        /// <summary>
        /// デバイスのルートフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateDeviceRootFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // The device root resets only ShowPreview, Restore, Delete and ShowProperty. Neither
            // role helper turns ShowPreview back on, and both give the same result.
            menuState.Restore.Off();
            menuState.Delete.Off();
            menuState.ShowProperty.Off();
            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateDeviceRootFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateDeviceRootFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// デバイスフォルダーメニューのメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateDeviceRootFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // Restore needs exactly one selected item. Several items get Delete and ShowProperty
            // only, and an empty selection offers nothing.
            if (flgs.IsNoSelect)
            {
                // 何もメニューを付与しない
            }
            else if (flgs.IsSingleSelect)
            {
                // １つ選択した場合は、復元と削除とプロパティを表示
                menuState.Restore.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();

            }
            else
            {
                // 複数選択してる場合は、削除とプロパティを表示
                menuState.Delete.On();
                menuState.ShowProperty.On();

            }
            return menuState;
        }

        /// <summary>
        /// デバイスフォルダーメニューのメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateDeviceRootFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {

            // Same outcome as the admin variant for every selection state: Restore, Delete and
            // ShowProperty for one item, Delete and ShowProperty for several.
            if (flgs.IsNoSelect)
            {
                // 何もメニューを付与しない
            }
            else if (flgs.IsSingleSelect)
            {
                // １つ選択した場合は、復元と削除とプロパティを表示
                menuState.Restore.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();
            }
            else
            {
                // 複数選択してる場合は、削除とプロパティを表示
                menuState.Delete.On();
                menuState.ShowProperty.On();

            }
            return menuState;
        }

        /// <summary>
        /// デバイス下位フォルダのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateDeviceUserFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // Device subfolders differ from the device root only in offering ShowPreview when
            // every selected item is a file.
            menuState.Restore.Off();
            menuState.Delete.Off();
            menuState.ShowProperty.Off();
            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateDeviceUserFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateDeviceUserFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// デバイス下位フォルダーメニューのメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateDeviceUserFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // ShowPreview is added only for file-only selections. Restore still requires a single
            // selection, and Delete and ShowProperty are offered for any non-empty selection.
            if (flgs.IsNoSelect)
            {
                // 何もメニューを付与しない
            }
            else if (flgs.IsSingleSelect)
            {
                //  １つ選択した場合は、復元を表示
                if (flgs.IsFileOnly)
                {
                    menuState.ShowPreview.On();
                }
                menuState.Restore.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();

            }
            else
            {
                // 複数選択してる場合は、削除とプロパティを表示
                if (flgs.IsFileOnly)
                {
                    menuState.ShowPreview.On();
                }
                menuState.Delete.On();
                menuState.ShowProperty.On();
            }
            return menuState;
        }

        /// <summary>
        /// デバイス下位フォルダーメニューのメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateDeviceUserFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // Identical to the admin rules for device subfolders, including the file-only
            // ShowPreview.
            if (flgs.IsNoSelect)
            {
                // 何もメニューを付与しない
            }
            else if (flgs.IsSingleSelect)
            {
                //  １つ選択した場合は、復元を表示
                if (flgs.IsFileOnly)
                {
                    menuState.ShowPreview.On();
                }
                menuState.Restore.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();

            }
            else
            {
                // 複数選択してる場合は、削除とプロパティを表示
                if (flgs.IsFileOnly)
                {
                    menuState.ShowPreview.On();
                }
                menuState.Delete.On();
                menuState.ShowProperty.On();
            }
            return menuState;
        }
        /// <summary>
        /// 自動バックアップフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateAutoBackupRootFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // The automatic backup root uses the same four-item reset and the same single and
            // multiple outcomes as the device root.
            menuState.Restore.Off();
            menuState.Delete.Off();
            menuState.ShowProperty.Off();
            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateAutoBackupRootFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateAutoBackupRootFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// 自動バックアップフォルダーメニューのメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateAutoBackupRootFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // One item gets Restore, Delete and ShowProperty; several lose Restore; nothing is
            // offered for an empty selection.
            if (flgs.IsNoSelect)
            {
                // 何もメニューを付与しない
            }
            else if (flgs.IsSingleSelect)
            {
                // １つ選択した場合は、復元と削除とプロパティを表示
                menuState.Restore.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();

            }
            else
            {
                // 複数選択してる場合は、削除とプロパティを表示
                menuState.Delete.On();
                menuState.ShowProperty.On();

            }
            return menuState;
        }

        /// <summary>
        /// 自動バックアップフォルダーメニューのメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateAutoBackupRootFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {

            // Same result as the admin variant for every selection state.
            if (flgs.IsNoSelect)
            {
                // 何もメニューを付与しない
            }
            else if (flgs.IsSingleSelect)
            {
                // １つ選択した場合は、復元と削除とプロパティを表示
                menuState.Restore.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();
            }
            else
            {
                // 複数選択してる場合は、削除とプロパティを表示
                menuState.Delete.On();
                menuState.ShowProperty.On();

            }
            return menuState;
        }

        /// <summary>
        /// 自動バックアップのユーザーフォルダー配下のメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateAutoBackupUserRootFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // Both roles use the admin helper, so the role does not change this folder's menu.
            menuState.Restore.Off();
            menuState.Delete.Off();
            menuState.ShowProperty.Off();

            // 権限に関わらず同じ動作
            menuState = CheckStateAutoBackupUserRootFolderIsAdmin(menuState, flgs);

            return menuState;
        }

        /// <summary>
        /// 自動バックアップ(管理者権限)のメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateAutoBackupUserRootFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // Restore needs a single item; Delete and ShowProperty need any selection.
            if (flgs.IsNoSelect)
            {
                // 何もメニューを付与しない
            }
            else if (flgs.IsSingleSelect)
            {
                // １つ選択した場合は、復元と削除とプロパティを表示
                menuState.Restore.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();

            }
            else
            {
                // 複数選択してる場合は、削除とプロパティを表示
                menuState.Delete.On();
                menuState.ShowProperty.On();

            }

            return menuState;
        }

        /// <summary>
        /// 送受信場フォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateSyncFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.SyncFolderShowDetail.Off();
            // Together with the detail reset just above, this resets Download, Copy, Paste and
            // ShowProperty. Only the admin path also resets the three sync management items, so
            // for the user role those keep the all-hidden start.
            menuState.Download.Off();
            menuState.Copy.Off();
            menuState.Paste.Off();
            menuState.ShowProperty.Off();
            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState.SyncFolderNewCreate.Off();
                menuState.SyncFolderSettingChange.Off();
                menuState.SyncFolderDelete.Off();
                menuState = CheckStateSyncFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateSyncFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// 送受信場のメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateSyncFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // An admin with nothing selected may create a new sync folder. A single selection
            // offers details, Download, Copy, conditional Paste and ShowProperty, plus settings
            // change and delete when the item reports IsSyncFolderCreator. Cut is never offered,
            // and CheckState later hides GenerationDownload for sync folders.
            if (flgs.IsNoSelect)
            {
                // 新規送受信場の作成
                menuState.SyncFolderNewCreate.On();
            }
            else if (flgs.IsSingleSelect)
            {
                // 選択しているのが送受信場の作成者の場合
                if (flgs.IsSyncFolderCreator)
                {
                    // 送受信場の設定変更
                    menuState.SyncFolderSettingChange.On();
                    // 送受信場の削除
                    menuState.SyncFolderDelete.On();
                }
                // 送受信場の詳細
                menuState.SyncFolderShowDetail.On();
                // ダウンロード
                menuState.Download.On();
                //　コピー
                menuState.Copy.On();

                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }
                // 送受信アイテムのプロパティ
                menuState.ShowProperty.On();
            }
            else
            {
                // ダウンロード
                menuState.Download.On();
                //　コピー
                menuState.Copy.On();

                // 送受信アイテムのプロパティ
                menuState.ShowProperty.On();
            }
            return menuState;
        }

        /// <summary>
        /// 送受信場のメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateSyncFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // For the user role, a single item gets its items only when the user is not its
            // creator, so a creator sees nothing for a single selection. Several items get
            // Download, Copy and ShowProperty, and an empty selection offers nothing.
            if (flgs.IsNoSelect)
            {
                //新規送受信場の作成 等は出来ません
            }
            else if (flgs.IsSingleSelect)
            {
                // 選択しているのが送受信場の作成者でない場合
                if (!flgs.IsSyncFolderCreator)
                {
                    // 送受信場の詳細
                    menuState.SyncFolderShowDetail.On();
                    // ダウンロード
                    menuState.Download.On();
                    //　コピー
                    menuState.Copy.On();
                    // 送受信アイテムのプロパティ
                    menuState.ShowProperty.On();

                    // 貼り付け
                    if (this.IsPasteMenuEnable(flgs))
                    {
                        menuState.Paste.On();
                    }
                }
                //新規送受信場の作成 等は出来ません
            }
            else
            {
                // ダウンロード
                menuState.Download.On();
                //　コピー
                menuState.Copy.On();

                // 送受信アイテムのプロパティ
                menuState.ShowProperty.On();
            }
            return menuState;
        }
        /// <summary>
        /// FTP一時ダウンロード保管場所のフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateFTPRootFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // The FTP root resets the same ten items as the other storage roots.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateFTPRootFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateFTPRootFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// FTP一時ダウンロード保管場所のメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateFTPRootFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // For an admin in the FTP root, an empty selection allows CreateFolder only. A single
            // item gets Download, Copy, conditional Paste, Delete, ChangeName and ShowProperty;
            // several items lose Paste and ChangeName. Cut is never offered.
            if (flgs.IsNoSelect)
            {
                // 作成は可能
                menuState.CreateFolder.On();
            }
            else if (flgs.IsSingleSelect)
            {
                // １つ選択した場合
                menuState.Download.On();
                menuState.Copy.On();

                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }

                menuState.Delete.On();
                menuState.ChangeName.On();
                menuState.ShowProperty.On();
            }
            else
            {
                // 複数選択した場合
                menuState.Download.On();
                menuState.Copy.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();
            }
            return menuState;
        }

        /// <summary>
        /// FTP一時ダウンロード保管場所のメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateFTPRootFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // グループ配下のフォルダーの場合
            if (flgs.IsUnderGroupFolder)
            {
                // The user role gets items only when the examined item lies under the group
                // storage folder, and then only Download, Copy and ShowProperty for any non-empty
                // selection; CreateFolder and Paste are never offered.
                if (flgs.IsNoSelect)
                {
                    // 作成は不可
                }
                else if (flgs.IsSingleSelect)
                {
                    //　ダウンロード、コピー
                    menuState.Download.On();
                    menuState.Copy.On();

                    menuState.ShowProperty.On();
                }
                else
                {
                    //　ダウンロード、コピー
                    menuState.Download.On();
                    menuState.Copy.On();

                    menuState.ShowProperty.On();
                }
            }
            return menuState;
        }

        /// <summary>
        /// FTP一時ダウンロード保管場所のフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateFTPSaveRootFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // The FTP save root resets the same ten items as the FTP root.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateFTPSaveRootFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateFTPSaveRootFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// FTP一時ダウンロード保管場所のメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateFTPSaveRootFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {

            //何も選択していない場合
            if (flgs.IsNoSelect)
            {
                // フォルダー作成
                menuState.CreateFolder.On();

                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }
            }
            else if (flgs.IsSingleSelect)
            {
                // A single file gets GenerationDownload only when the examined item is not a sync
                // folder; CheckState also hides it afterwards for sync folders.
                if (flgs.IsFileOnly)
                {
                    // ファイルのみを右クリックした場合（フォルダー以外）
                    menuState.ShowPreview.On();
                    menuState.Download.On();
                    if (!flgs.IsSyncFolder) menuState.GenerationDownload.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ChangeName.On();
                    menuState.ShowProperty.On();
                }
                // フォルダーのみを右クリックした場合（ファイル以外）
                else if (flgs.IsFolderOnly)
                {
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ChangeName.On();
                    menuState.ShowProperty.On();

                    // 貼り付け
                    if (this.IsPasteMenuEnable(flgs))
                    {
                        menuState.Paste.On();
                    }
                }
            }
            else
            {
                // ファイルのみを右クリックした場合（フォルダー以外）
                if (flgs.IsFileOnly)
                {
                    // Several files keep ShowPreview, a selection containing a folder does not,
                    // and neither gets ChangeName or Paste.
                    menuState.ShowPreview.On();
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ShowProperty.On();
                }
                // フォルダーを含めて右クリックした場合
                if (flgs.IsFolderOnly || flgs.IsFolderAndFile)
                {
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ShowProperty.On();
                }
            }

            return menuState;
        }

        /// <summary>
        /// FTP一時ダウンロード保管場所のメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateFTPSaveRootFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {

            // For the user role in an FTP save root, items appear only under the group storage
            // folder and are limited to viewing and copying. CreateFolder is not offered even for
            // an empty selection.
            if (flgs.IsUnderGroupFolder)
            {
                if (flgs.IsNoSelect)
                {
                    //新規フォルダ
                }
                else if (flgs.IsSingleSelect)
                {
                    if (flgs.IsFileOnly)
                    {
                        menuState.ShowPreview.On();
                        menuState.Download.On();
                        if (!flgs.IsSyncFolder) menuState.GenerationDownload.On();
                        menuState.Copy.On();
                        menuState.ShowProperty.On();
                    }
                    else if (flgs.IsFolderOnly)
                    {
                        menuState.Download.On();
                        menuState.Copy.On();
                        menuState.ShowProperty.On();
                    }
                }
                else
                {
                    if (flgs.IsFileOnly)
                    {
                        menuState.ShowPreview.On();
                        menuState.Download.On();
                        menuState.Copy.On();
                        menuState.ShowProperty.On();
                    }
                    else if (flgs.IsFolderOnly || flgs.IsFolderAndFile)
                    {
                        //フォルダのみ、フォルダとファイル複数
                        menuState.Download.On();
                        menuState.Copy.On();
                        menuState.ShowProperty.On();
                    }
                }
            }

            return menuState;
        }

        /// <summary>
        /// FTP一時ダウンロード保管場所の下位フォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateFTPSaveFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // The deeper FTP folder resets the same ten items as the FTP save root.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateFTPSaveFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateFTPSaveFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// FTP一時ダウンロード保管場所の下位フォルダーのメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateFTPSaveFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            //何も選択していない場合
            if (flgs.IsNoSelect)
            {
                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    // An empty selection in a deeper FTP folder offers Paste only. Unlike the save
                    // root, CreateFolder is not turned on here.
                    menuState.Paste.On();
                }
            }
            else if (flgs.IsSingleSelect)
            {
                // ファイルのみを右クリックした場合（フォルダー以外）
                if (flgs.IsFileOnly)
                {
                    menuState.ShowPreview.On();
                    menuState.Download.On();
                    if (!flgs.IsSyncFolder) menuState.GenerationDownload.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ChangeName.On();
                    menuState.ShowProperty.On();
                }
                // フォルダーのみを右クリックした場合（ファイル以外）
                if (flgs.IsFolderOnly)
                {

                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ChangeName.On();
                    menuState.ShowProperty.On();

                    // 貼り付け
                    if(this.IsPasteMenuEnable(flgs))
                    {
                        menuState.Paste.On();
                    }
                }
            }
            else
            {
                // ファイルのみを右クリックした場合（フォルダー以外）
                if (flgs.IsFileOnly)
                {
                    menuState.ShowPreview.On();
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ShowProperty.On();
                }
                // フォルダーを含めて右クリックした場合
                if (flgs.IsFolderOnly || flgs.IsFolderAndFile)
                {
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ShowProperty.On();
                }
            }
            return menuState;
        }

        /// <summary>
        /// FTP一時ダウンロード保管場所の下位フォルダーのメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateFTPSaveFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // グループ配下フォルダー場合
            if (flgs.IsUnderGroupFolder)
            {
                //何も選択していない場合
                if (flgs.IsNoSelect)
                {
                    //新規フォルダ
                }
                else if (flgs.IsSingleSelect)
                {
                    // ファイルのみを右クリックした場合（フォルダー以外）
                    if (flgs.IsFileOnly)
                    {
                        // The user rules match the save-root user rules. The file and folder
                        // checks are separate ifs, but they cannot both hold for one selection.
                        menuState.ShowPreview.On();	
                        menuState.Download.On();
                        if (!flgs.IsSyncFolder) menuState.GenerationDownload.On();
                        menuState.Copy.On();
                        menuState.ShowProperty.On();
                    }
                    // フォルダーのみを右クリックした場合（ファイル以外）
                    if (flgs.IsFolderOnly)
                    {
                        menuState.Download.On();
                        menuState.Copy.On();
                        menuState.ShowProperty.On();
                    }
                }
                else
                {
                    // ファイルのみを右クリックした場合（フォルダー以外）
                    if (flgs.IsFileOnly)
                    {
                        menuState.ShowPreview.On();
                        menuState.Download.On();
                        menuState.Copy.On();
                        menuState.ShowProperty.On();
                    }
                    // フォルダーを含めて右クリックした場合
                    if (flgs.IsFolderOnly || flgs.IsFolderAndFile)
                    {
                        menuState.Download.On();
                        menuState.Copy.On();
                        menuState.ShowProperty.On();
                    }
                }
            }

            return menuState;
        }

        /// <summary>
        /// L3認証情報ファイル保管場所（ルート）のフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateAzukeruInfoRootFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // The Azukeru info root resets the same ten items as the other storage roots before
            // the role split.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateAzukeruInfoRootFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザ権限
                menuState = CheckStateAzukeruInfoRootFolderIsUser(menuState, flgs);
            }
            return menuState;

        }

        /// <summary>
        /// L3認証情報ファイル保管場所（ルート）のメニュー状態を返却する(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateAzukeruInfoRootFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // Any selection gets Delete and ShowProperty, and Download only when every selected
            // item reports CanDownload through IsPlacementLimitDownloadOnly. For example, one item
            // with CanDownload false leaves Download off, and a mix of true and false also leaves
            // it off.
            if (flgs.IsNoSelect)
            {
                // 何もメニューを付与しない
            }
            else if (flgs.IsSingleSelect)
            {
                // １つ選択した場合は、削除とプロパティを表示
                menuState.Delete.On();
                menuState.ShowProperty.On();
                if (flgs.IsPlacementLimitDownloadOnly)
                {
                    //選択しているのがダウンロード可のフォルダー場合
                    menuState.Download.On();
                }
            }
            else
            {
                // 複数選択してる場合は、削除とプロパティを表示
                menuState.Delete.On();
                menuState.ShowProperty.On();
                if (flgs.IsPlacementLimitDownloadOnly)
                {
                    //選択しているのがダウンロード可のフォルダー場合
                    menuState.Download.On();
                }
            }
            return menuState;
        }

        /// <summary>
        /// L3認証情報ファイル保管場所（ルート）のメニュー状態を返却する(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateAzukeruInfoRootFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {

            // Gives the same outcome as the admin variant for every selection state.
            if (flgs.IsNoSelect)
            {
                // 何もメニューを付与しない
            }
            else if (flgs.IsSingleSelect)
            {
                // １つ選択した場合は、削除とプロパティを表示
                menuState.Delete.On();
                menuState.ShowProperty.On();
                if (flgs.IsPlacementLimitDownloadOnly)
                {
                    //選択しているのがダウンロード可のフォルダー場合
                    menuState.Download.On();
                }
            }
            else
            {
                // 複数選択してる場合は、削除とプロパティを表示
                menuState.Delete.On();
                menuState.ShowProperty.On();
                if (flgs.IsPlacementLimitDownloadOnly)
                {
                    //選択しているのがダウンロード可のフォルダー場合
                    menuState.Download.On();
                }
            }
            return menuState;
        }

        /// <summary>
        /// L3認証情報ファイル保管場所（フォルダ）のメニュー状態を返却する
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateAzukeruInfoFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {

            // メニューを非表示
            menuState.ShowPreview.Off();
            // No role split here. Any non-empty selection gets ShowPreview, Delete and
            // ShowProperty regardless of item kind. Download depends on the parent folder's
            // CanDownload, not on the selected items.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            if (flgs.IsNoSelect)
            {
                // 何もメニューを付与しない
            }
            else
            {
                menuState.ShowPreview.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();
                if (flgs.IsParentPlacementLimitDownload)
                {
                    //親フォルダーがダウンロード可の場合
                    menuState.Download.On();
                }
            }
            return menuState;
        }

        /// <summary>
        /// スマートフォン・タブレット・メール転送のフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateSmartPhoneFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // メニューを非表示
            menuState.ShowPreview.Off();
            // The smartphone folder resets the same ten items; the admin and user helpers below
            // turn on the same items.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateSmartPhoneFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateSmartPhoneFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// スマートフォン・タブレット・メール転送のフォルダーのメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateSmartPhoneFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // An empty selection allows CreateFolder. A single item gets Download, Copy,
            // conditional Paste, Delete, ChangeName and ShowProperty; several items lose Paste and
            // ChangeName. Cut and ShowPreview are never offered.
            if (flgs.IsNoSelect)
            {
                // 作成は可能
                menuState.CreateFolder.On();
            }
            else if (flgs.IsSingleSelect)
            {
                // １つ選択した場合
                menuState.Download.On();
                menuState.Copy.On();

                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }

                menuState.Delete.On();
                menuState.ChangeName.On();
                menuState.ShowProperty.On();
            }
            else
            {
                // 複数選択した場合
                menuState.Download.On();
                menuState.Copy.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();
            }
            return menuState;
        }

        /// <summary>
        /// スマートフォン・タブレット・メール転送のフォルダーのメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateSmartPhoneFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // Identical to the admin rules for every selection state.
            if (flgs.IsNoSelect)
            {
                // 作成は可能
                menuState.CreateFolder.On();
            }
            else if (flgs.IsSingleSelect)
            {
                // １つ選択した場合
                menuState.Download.On();
                menuState.Copy.On();
                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }
                menuState.Delete.On();
                menuState.ChangeName.On();
                menuState.ShowProperty.On();
            }
            else
            {
                // 複数選択した場合
                menuState.Download.On();
                menuState.Copy.On();
                menuState.Delete.On();
                menuState.ShowProperty.On();
            }
            return menuState;
        }

        /// <summary>
        /// メール転送フォルダのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateMailUploadFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            //スマートフォン、タブレットのコンテキストメニューを表示するように変更日10/31
            return CheckStateSmartPhoneFolder(menuState, flgs);
        }

        /// <summary>
        /// ユーザーフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateUserFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {

            // メニューを非表示
            menuState.ShowPreview.Off();
            // GenerationDownload is hidden here for sync folders before the role helpers run, and
            // the admin helper's own IsSyncFolder check keeps it from being turned back on.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            if (flgs.IsSyncFolder) menuState.GenerationDownload.Hide();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateUserFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateUserFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// ユーザーフォルダーのメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateUserFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // The admin helper has no empty-selection branch, so an empty selection or a
            // file-and-folder mix turns nothing on. A file-only selection gets the full file set,
            // including ChangeName, whatever the count.
            if (flgs.IsFileOnly)
            {
                // ファイルのみの場合
                menuState.ShowPreview.On();
                menuState.Download.On();
                if (!flgs.IsSyncFolder) menuState.GenerationDownload.On();
                menuState.Copy.On();
                menuState.Cut.On();
                menuState.Delete.On();
                menuState.ChangeName.On();
                menuState.ShowProperty.On();
            }

            // フォルダーのみの場合
            // 貼り付け可能なシステムフォルダー以外
            if (flgs.IsFolderOnly
                && !flgs.IsPastableSystemFolder)
            {
                // A folder-only selection gets the folder set and conditional Paste, unless the
                // examined item is a pastable my-folder system folder.
                menuState.Download.On();
                menuState.Copy.On();
                menuState.Cut.On();
                menuState.Delete.On();
                menuState.ChangeName.On();
                menuState.ShowProperty.On();

                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }

            }

            return menuState;
        }

        /// <summary>
        /// ユーザーフォルダーのメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateUserFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            // The user variant starts from the my-folder user result and then overrides it
            // according to the full-control flag.
            menuState = CheckStateMyFolderIsUser(menuState, flgs);
            if (flgs.IsShowFolderFullControl)
            {
                // -----フルコントロールフォルダーの動作-----
                if (flgs.IsViewOnlyFolderOnly)
                {//閲覧のみのフォルダーのみの場合はメニューはプロパティのみ表示
                    // When every selected folder is view-only, everything except ShowProperty is
                    // switched off, overriding whatever the my-folder rules enabled.
                    menuState.ShowPreview.Off();
                    menuState.Download.Off();
                    menuState.GenerationDownload.Off();
                    menuState.Copy.Off();
                    menuState.Cut.Off();
                    menuState.Paste.Off();
                    menuState.Delete.Off();
                    menuState.ChangeName.Off();
                    menuState.CreateFolder.Off();
                    menuState.ShowProperty.On();
                }
                else if (!flgs.IsSingleSelect && flgs.IsFolderAndFile)
                {//複数選択でフォルダが含まれる場合の動作
                    // Several items mixing files and folders get a fixed set: Download, Copy, Cut,
                    // Delete and ShowProperty on, everything else off.
                    menuState.ShowPreview.Off();
                    menuState.Download.On();
                    menuState.GenerationDownload.Off();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Paste.Off();
                    menuState.Delete.On();
                    menuState.ChangeName.Off();
                    menuState.CreateFolder.Off();
                    menuState.ShowProperty.On();
                }
                // -----フルコントロールフォルダーの動作ここまで-----
            }
            else
            {//フルコントロール権限なしの動作
                // Without full control on the examined item, all items are cleared first.
                // ShowPreview then comes back for file-only selections and ShowProperty for any
                // non-empty selection.
                menuState.SetAllOff();
                if (flgs.IsFileOnly)
                {
                    menuState.ShowPreview.On();
                }
                if (!flgs.IsNoSelect)
                {
                    menuState.ShowProperty.On();
                }
            }
            return menuState;
        }

        /// <summary>
        /// グループルートフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateGroupRootFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {

            // メニューを非表示
            menuState.ShowPreview.Off();
            // The group root resets the same ten items before the role split.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateGroupRootFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateGroupRootFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// グループルートフォルダーメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateGroupRootFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            //何も選択していない場合
            if (flgs.IsNoSelect)
            {
                // フォルダー作成 
                menuState.CreateFolder.On();
            }
            else if (flgs.IsSingleSelect)
            {
                // ダウンロード、プロパティメニューを表示
                menuState.Download.On();
                // For an admin, a single item gets Download, Copy, Cut, conditional Paste, Delete,
                // ChangeName and ShowProperty. Kinds are not distinguished, and ShowPreview is
                // never offered in the group root.
                menuState.Copy.On();
                menuState.Cut.On();

                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }

                menuState.Delete.On();
                menuState.ChangeName.On();
                menuState.ShowProperty.On();
            }
            else
            {
                // 複数選択した場合
                menuState.Download.On();
                menuState.Delete.On();
                menuState.Copy.On();
                menuState.Cut.On();
                menuState.ShowProperty.On();
            }
            return menuState;
        }

        /// <summary>
        /// グループルートフォルダーメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateGroupRootFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {

            //何も選択していない場合
            if (flgs.IsNoSelect)
            {
                //フォルダー生成不可
            }
            else if (flgs.IsSingleSelect)
            {
                // ダウンロード、プロパティメニューを表示
                menuState.ShowProperty.On();

                // 閲覧のみのフォルダーのみの場合はダウンロードはブロック
                if (!flgs.IsViewOnlyFolderOnly)
                {
                    // Download and Paste are blocked when every selected folder is view-only. A
                    // selection with no folders leaves IsViewOnlyFolderOnly false, so a single
                    // file still gets Download.
                    menuState.Download.On();
                    // 貼り付け
                    if (this.IsPasteMenuEnable(flgs))
                    {
                        menuState.Paste.On();
                    }
                }
            }
            else
            {
                // ダウンロード、プロパティメニューを表示
                menuState.ShowProperty.On();

                // 閲覧のみのフォルダーのみの場合はダウンロードはブロック
                if (!flgs.IsViewOnlyFolderOnly)
                {
                    // Several items get ShowProperty, plus Download unless every selected folder
                    // is view-only; Paste is never offered here.
                    menuState.Download.On();
                }
            }
            return menuState;
        }

        /// <summary>
        /// 私のフォルダーのメニュー状態を返却します
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateMyFolder(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {

            //--みんなで使う項目を非表示
            menuState.ShowPreview.Off();
            // The my-folder rules reset the same ten items; Restore and the sync items keep the
            // all-hidden start.
            menuState.Download.Off();
            menuState.GenerationDownload.Off();
            menuState.Copy.Off();
            menuState.Cut.Off();
            menuState.Paste.Off();
            menuState.Delete.Off();
            menuState.ChangeName.Off();
            menuState.CreateFolder.Off();
            menuState.ShowProperty.Off();

            // 管理者・ユーザー権限で動作を変更
            if (this.folderModel.InjectionModel.IsAdmin)
            {
                // 管理者権限
                menuState = CheckStateMyFolderIsAdmin(menuState, flgs);
            }
            else
            {
                // ユーザー権限
                menuState = CheckStateMyFolderIsUser(menuState, flgs);
            }
            return menuState;
        }

        /// <summary>
        /// 私のフォルダーメニュー状態を返却します(管理者権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateMyFolderIsAdmin(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            //何も選択していない場合
            if (flgs.IsNoSelect)
            {
                // フォルダー作成
                menuState.CreateFolder.On();

                // 貼り付け
                if (this.IsPasteMenuEnable(flgs))
                {
                    menuState.Paste.On();
                }
            }
            else if (flgs.IsSingleSelect)
            {
                // ファイルのみを右クリックした場合（フォルダー以外） プロパティメニューを表示
                if (flgs.IsFileOnly)
                {
                    // For an admin, a single file gets the full file set. GenerationDownload is
                    // skipped for sync folders.
                    menuState.ShowPreview.On();
                    menuState.Download.On();
                    if (!flgs.IsSyncFolder) menuState.GenerationDownload.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ChangeName.On();
                    menuState.ShowProperty.On();
                }
                // フォルダーのみを右クリックした場合（ファイル以外） プロパティメニューを表示
                if (flgs.IsFolderOnly)
                {
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ChangeName.On();
                    menuState.ShowProperty.On();

                    // 貼り付け
                    if (this.IsPasteMenuEnable(flgs))
                    {
                        menuState.Paste.On();
                    }
                }
            }
            else
            {
                // ファイルのみを右クリックした場合（フォルダー以外） プロパティメニューを表示
                if (flgs.IsFileOnly)
                {
                    // Several files keep ShowPreview, and any selection containing a folder drops
                    // it. ChangeName, GenerationDownload and Paste are never offered for multiple
                    // items.
                    menuState.ShowPreview.On();
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ShowProperty.On();
                }
                // フォルダーを含めて右クリックした場合 プロパティメニューを表示
                if (flgs.IsFolderOnly || flgs.IsFolderAndFile)
                {
                    menuState.Download.On();
                    menuState.Copy.On();
                    menuState.Cut.On();
                    menuState.Delete.On();
                    menuState.ShowProperty.On();
                }
            }
            return menuState;
        }

        /// <summary>
        /// 私のフォルダーメニュー状態を返却します(ユーザー権限)
        /// </summary>
        /// <param name="menuState">メニュー状態</param>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>コンテキストメニューの状態</returns>
        private FolderListContextMenuStateModel CheckStateMyFolderIsUser(FolderListContextMenuStateModel menuState, OperationCheckModel.ConditionFlgs flgs)
        {
            //何も選択していない場合
            if (flgs.IsNoSelect)
            {
                //フォルダー生成権限有りの場合
                if (flgs.IsShowFolderFullControl)
                {
                    // For an empty selection, IsShowFolderFullControl reflects the parent folder
                    // itself, because GetConditionFlg keeps the parent as the examined item when
                    // nothing is selected.
                    menuState.CreateFolder.On();

                    // 貼り付け
                    if (this.IsPasteMenuEnable(flgs))
                    {
                        menuState.Paste.On();
                    }
                }
                else
                {
                    //フォルダー生成権限なしの場合
                }
            }
            else if (flgs.IsSingleSelect)
            {
                // プロパティメニューを表示
                menuState.ShowProperty.On();
                //フルコントロール権限付与されている場合
                if (flgs.IsShowFolderFullControl)
                {
                    // -----フルコントロールフォルダーの動作-----
                    if (!flgs.IsViewOnlyFileOnly && !flgs.IsViewOnlyFolderOnly)
                    {//閲覧のみの場合はメニューはプロパティのみ表示
                        // ファイルのみを右クリックした場合（フォルダー以外）
                        if (flgs.IsFileOnly)
                        {
                            // With one item selected, the full-control flag reflects that item. A
                            // view-only file or folder keeps only ShowProperty, which was turned
                            // on before this check.
                            menuState.ShowPreview.On();
                            menuState.Download.On();
                            if (!flgs.IsSyncFolder) menuState.GenerationDownload.On();
                            menuState.Copy.On();
                            menuState.Cut.On();
                            menuState.Delete.On();
                            menuState.ChangeName.On();
                        }
                        // フォルダーのみを右クリックした場合（ファイル以外）
                        if (flgs.IsFolderOnly)
                        {
                            menuState.Download.On();
                            menuState.Copy.On();
                            menuState.Cut.On();
                            menuState.Delete.On();
                            menuState.ChangeName.On();

                            // 貼り付け
                            if (this.IsPasteMenuEnable(flgs))
                            {
                                menuState.Paste.On();
                            }
                        }
                    }
                    // -----フルコントロールフォルダーの動作ここまで-----
                }
                else
                {//フルコントロール権限なしの動作
                    // ファイルのみを右クリックした場合（フォルダー以外） プレビューを表示
                    if (flgs.IsFileOnly)
                    {
                        // Without full control, a single file gets ShowPreview in addition to
                        // ShowProperty.
                        menuState.ShowPreview.On();
                    }
                }
            }
            else
            {
                // プロパティメニューを表示
                menuState.ShowProperty.On();

                //フルコントロール権限付与されている場合
                if (flgs.IsShowFolderFullControl)
                {
                    if (flgs.IsFolderAndFile)
                    {//複数選択でフォルダが含まれる場合の動作
                        // With several items, the full-control flag reflects the parent folder,
                        // because GetConditionFlg replaces the examined item only on a single
                        // selection. A mix of files and folders then gets Download, Copy, Cut and
                        // Delete without any view-only check.
                        menuState.Download.On();
                        menuState.Copy.On();
                        menuState.Cut.On();
                        menuState.Delete.On();
                    }
                    else
                    {
                        if (!flgs.IsViewOnlyFileOnly && !flgs.IsViewOnlyFolderOnly)
                        {//-----フルコントロールフォルダーの動作-----
                         //フルコントロールフォルダの場合のダウンロード・コピー・切り取り・削除
                         // ファイルのみを右クリックした場合（フォルダー以外）
                            if (flgs.IsFileOnly)
                            {
                                // Several files under a full-control parent also get ShowPreview,
                                // while folder selections do not; both are skipped when the
                                // selection is view-only.
                                menuState.ShowPreview.On();
                                menuState.Download.On();
                                menuState.Copy.On();
                                menuState.Cut.On();
                                menuState.Delete.On();
                            }
                            // フォルダーを含めて右クリックした場合
                            if (flgs.IsFolderOnly || flgs.IsFolderAndFile)
                            {
                                menuState.Download.On();
                                menuState.Copy.On();
                                menuState.Cut.On();
                                menuState.Delete.On();
                            }
                        }
                    }
                }
                else
                {//フルコントロール権限なしの動作
                    // ファイルのみを右クリックした場合（フォルダー以外） プレビューを表示
                    if (flgs.IsFileOnly)
                    {
                        menuState.ShowPreview.On();
                    }
                }
            }
            return menuState;
        }

        /// <summary>
        /// 貼り付けメニューを提供できるかどうかを返却します
        /// </summary>
        /// <param name="flgs">状態判定フラグ</param>
        /// <returns>提供可能な場合true</returns>
        private bool IsPasteMenuEnable(OperationCheckModel.ConditionFlgs flgs)
        {
            // Paste needs a source, and the destination must not be one of the paste items or lie
            // beneath one. The checks below run in order, and the first return decides.
            if (flgs.IsHavePasteItem && !flgs.IsPasteTargetChildFolder)
            {
                // 閲覧のみのアイテムは貼り付け不可
                if (flgs.IsPasteViewOnly)
                {
                    return false;
                }

                // 切り取り対象自身への貼り付けは不可
                if (flgs.IsOperationCut && flgs.IsPasteTargetFolder)
                {
                    return false;
                }

                // 同じフォルダーへの切り取り貼り付けは不可
                if (flgs.IsOperationCut && flgs.IsSameFolder)
                {
                    return false;
                }

                // For a sync destination, a copy is allowed once the earlier checks pass. A cut
                // needs sync-folder paste items from the same root sync folder and a different
                // folder. A cut of ordinary items returns false, and a sync cut that fails the
                // root or folder test falls through to the final false.
                if (flgs.IsSyncFolder)
                {
                    // 送受信場へのコピーは可能
                    if (flgs.IsOperationCopy)
                    {
                        return true;
                    }

                    // 送受信場への切り取りは同じ送受信場内のみ可能
                    if (flgs.IsOperationCut)
                    {
                        if (flgs.IsPasteItemSyncFolder)
                        {
                            if (flgs.IsSameRootSyncFolder && !flgs.IsSameFolder)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // バックアップフォルダーは貼り付け不可
                    if (!flgs.IsPasteItemAutoBackupFolder && !flgs.IsPasteItemManualBackupUserRootFolder)
                    {
                        // Outside sync folders, paste items from automatic backups or a manual
                        // backup user root block paste. Because && binds tighter than ||, the
                        // condition reads copy OR (cut AND not sync items AND not the same
                        // folder). So a copy passes, while a cut of sync items does not.
                        if (flgs.IsOperationCopy || flgs.IsOperationCut && !flgs.IsPasteItemSyncFolder && !flgs.IsSameFolder)
                        {
                            return true;
                        }
                    }
                }
            }
            // Reached when there is no paste source, the destination lies under a paste item, or
            // no branch above returned true. One example is a clipboard drop whose effect is
            // neither Copy|Link nor Move.
            return false;
        }
        #endregion

        #region クリップボードの情報を取得
        /// <summary>
        /// クリップボードの情報を取得します
        /// </summary>
        /// <param name="clipboradData"></param>
        /// <returns></returns>
        public static ClipboradParam ConvClipboradParam(IDataObject clipboradData)
        {
            // Snapshots the clipboard into a plain struct so the flag logic does not touch
            // IDataObject again. GetFormats, GetDataPresent and GetData are called on the argument
            // directly, so it must not be null. GetData returns null when no file drop is present,
            // leaving ClipboardFileDropGetDatas null.
            return new OperationCheckModel.ClipboradParam
            {
                ClipboardGetFormats = clipboradData.GetFormats(),
                IsFileDrop = clipboradData.GetDataPresent(DataFormats.FileDrop),
                ClipboardFileDropGetDatas = (string[])clipboradData.GetData(DataFormats.FileDrop),
                PreferredDropEffect = OperationCheckModel.GetPreferredDropEffect(clipboradData)
            };

        }

        /// <summary>
        /// 状態判定フラグを作る
        /// </summary>
        /// <param name="parentFodler"></param>
        /// <param name="dropTarget"></param>
        /// <param name="targetItems"></param>
        /// <param name="dragItems"></param>
        /// <param name="clipboardData"></param>
        /// <param name="targetType"></param>
        /// <returns></returns>
        private OperationCheckModel.ConditionFlgs GetConditionFlg(IObjectItemModel parentFodler, IObjectItemModel dropTarget, List<IObjectItemModel> targetItems, List<string> dragItems, OperationCheckModel.ClipboradParam clipboardData, OperationCheckModel.TargetType targetType)
        {
            // Wraps a single dropTarget into a new list. A null dropTarget gives an empty list,
            // which the main overload treats as no selection.
            List<IObjectItemModel> dropTargets = new List<IObjectItemModel>();
            if (dropTarget != null) dropTargets.Add(dropTarget);

            return GetConditionFlg(parentFodler, dropTargets, targetItems, dragItems, clipboardData, targetType);
        }

        private OperationCheckModel.ConditionFlgs GetConditionFlg(IObjectItemModel parentFolder, List<IObjectItemModel> dropTargets, List<IObjectItemModel> targetItems, List<string> dragItems, OperationCheckModel.ClipboradParam clipboardData, OperationCheckModel.TargetType targetType)
        {
            // The parent folder is the item examined by default and is replaced by the sole
            // selected item only on a single selection. With no parent, every flag stays at its
            // default, including TargetType.
            IObjectItemModel dropTarget = parentFolder;
            OperationCheckModel.ConditionFlgs flgs = new OperationCheckModel.ConditionFlgs();

            if (dropTarget == null)
                return flgs;

            flgs.TargetType = targetType;
            // The backup-root flags describe the parent, never the selection, and drive the first
            // four branches of the shared switch case in CheckState.
            flgs.IsManualBackupRootFolder = parentFolder.VirtualFolderType == VirtualFolderType.ManualBackupRootFolder;
            flgs.IsManualBackupUserRootFolder = parentFolder.VirtualFolderType == VirtualFolderType.ManualBackupUserRootFolder;
            flgs.IsAutoBackupRootFolder = parentFolder.VirtualFolderType == VirtualFolderType.AutoBackupRootFolder;
            flgs.IsAutoBackupUserRootFolder = parentFolder.VirtualFolderType == VirtualFolderType.AutoBackupUserRootFolder;
            // Copied from the parent's CanDownload; among the folder rules, only the Azukeru info
            // folder reads it.
            flgs.IsParentPlacementLimitDownload = parentFolder.CanDownload;
            flgs.IsPastableSystemFolder = (dropTarget.IsSystemFolder && dropTarget.Type == Core.Const.FolderType.MyFolder);
            // An empty list means nothing was selected, as when the user right-clicks empty space
            // in a list.
            flgs.IsNoSelect = !dropTargets.Any();
            if (flgs.IsNoSelect)
            {
                // With nothing selected, the folder model's SelectedFolder is appended to the
                // list, but the examined item stays the parent. The kind flags below read this
                // appended item for tree and drag checks and skip it in List mode.
                dropTargets.Add(this.folderModel.SelectedFolder);
            }
            else
            {
                // IsSingleSelect stays false for an empty selection. So an empty selection sets
                // IsNoSelect, exactly one item sets IsSingleSelect, and several items leave both
                // false.
                flgs.IsSingleSelect = dropTargets.Count == 1;
                if (flgs.IsSingleSelect)
                {
                    // For example, right-clicking one file makes that file the examined item, so
                    // IsSyncFolder, IsAdminFolder and the full-control flag below describe the
                    // file. With two files selected, they describe the parent folder instead.
                    dropTarget = dropTargets.First();
                }
            }
            // This replaces the value set from the parent above with one computed from the
            // examined item, which is the selected item on a single selection.
            flgs.IsPastableSystemFolder = (dropTarget.IsSystemFolder && dropTarget.Type == Core.Const.FolderType.MyFolder);
            // The examined item counts as full control exactly when it is not view-only.
            flgs.IsShowFolderFullControl = !dropTarget.IsViewOnly;

            flgs.IsSyncFolder = dropTarget.IsSyncFolder;
            flgs.IsSyncFolderCreator = dropTarget.IsSyncFolderCreator;

            flgs.IsAdminFolder = dropTarget.IsAdminFolder;

            // True when the examined item's storage folder is the group storage folder; the FTP
            // user rules require it before turning anything on.
            flgs.IsUnderGroupFolder = dropTarget.StorageFolder == Core.Const.StorageFolderType.GroupFolder;

            // Kind and permission flags are always computed for tree and drag checks, but for the
            // list only when something is selected. An empty list selection leaves them all false,
            // which also keeps the system-folder overrides in CheckState from firing.
            if (targetType != TargetType.List || !flgs.IsNoSelect)
            {
                // IsSystemFolder and IsNormalFolder are each any-match tests, so both are true for
                // a mixed selection. CheckState uses the pair to tell all-system selections from
                // mixed ones.
                flgs.IsSystemFolder = dropTargets.Any(x => x.IsSystemFolder);
                flgs.IsNormalFolder = dropTargets.Any(x => !x.IsSystemFolder);
                // Each only-flag needs at least one matching item and no item of another kind. For
                // example, one folder plus one file gives IsFolderAndFile true and both
                // IsFolderOnly and IsFileOnly false.
                flgs.IsFolderOnly = dropTargets.Any(x => x.ObjectType == EnumObjectType.Folder)
                    && !dropTargets.Any(x => x.ObjectType != EnumObjectType.Folder);
                flgs.IsFileOnly = dropTargets.Any(x => x.ObjectType == EnumObjectType.File)
                    && !dropTargets.Any(x => x.ObjectType != EnumObjectType.File);
                flgs.IsFolderAndFile = dropTargets.Any(x => x.ObjectType == EnumObjectType.Folder)
                    && dropTargets.Any(x => x.ObjectType == EnumObjectType.File);
                // Files do not affect IsDeviceFolderOnly: it needs at least one device-type folder
                // and no folder of any other type.
                flgs.IsDeviceFolderOnly = dropTargets.Any(x => x.ObjectType == EnumObjectType.Folder && x.Type == Core.Const.FolderType.DeviceFolder)
                    && !dropTargets.Any(x => x.ObjectType == EnumObjectType.Folder && x.Type != Core.Const.FolderType.DeviceFolder);
                // The view-only and full-control flags treat folders and files separately, so a
                // selection of files only leaves both folder flags false, and vice versa.
                flgs.IsFullControlFolderOnly = dropTargets.Any(x => x.ObjectType == EnumObjectType.Folder && !x.IsViewOnly)
                        && !dropTargets.Any(x => x.ObjectType == EnumObjectType.Folder && x.IsViewOnly); //x.IsViewOnly：false==フルコントロール権限=TRUE
                flgs.IsViewOnlyFolderOnly = dropTargets.Any(x => x.ObjectType == EnumObjectType.Folder && x.IsViewOnly)
                                            && !dropTargets.Any(x => x.ObjectType == EnumObjectType.Folder && !x.IsViewOnly); //x.IsViewOnly：false==フルコントロール権限=TRUE
                flgs.IsFullControlFileOnly = dropTargets.Any(x => x.ObjectType == EnumObjectType.File && !x.IsViewOnly)
                                            && !dropTargets.Any(x => x.ObjectType == EnumObjectType.File && x.IsViewOnly); //x.IsViewOnly：false==フルコントロール権限=TRUE
                flgs.IsViewOnlyFileOnly = dropTargets.Any(x => x.ObjectType == EnumObjectType.File && x.IsViewOnly)
                                            && !dropTargets.Any(x => x.ObjectType == EnumObjectType.File && !x.IsViewOnly); //x.IsViewOnly：false==フルコントロール権限=TRUE

                //全て表示判定出来るように
                flgs.IsPlacementLimitViewOnly = dropTargets.Any(x => !x.CanDownload) && !dropTargets.Any(x => x.CanDownload);
                // For example, two items with CanDownload true and false give
                // IsPlacementLimitViewAndDownload true and both single-kind flags false. A single
                // downloadable item gives IsPlacementLimitDownloadOnly.
                flgs.IsPlacementLimitDownloadOnly = dropTargets.Any(x => x.CanDownload) && !dropTargets.Any(x => !x.CanDownload);
                flgs.IsPlacementLimitViewAndDownload = dropTargets.Any(x => x.CanDownload) && dropTargets.Any(x => !x.CanDownload);
            }

            // pasteItems stays null for clipboard drops and dragged paths, so the sync, backup,
            // view-only and position checks further down only run for paste-model or cut sources.
            List<IObjectItemModel> pasteItems = null;

            // ClipboardGetFormats is read and its Length taken directly, so the struct passed in
            // must carry a non-null array, as ConvClipboradParam produces.
            string[] clipboardGetFormats = clipboardData.ClipboardGetFormats;
            // クリップボードが保持している情報があるか（ドラッグ中以外）
            if (clipboardGetFormats.Length != 0 && targetType != OperationCheckModel.TargetType.Dragging)
            {
                // Outside dragging, clipboard data takes priority over the internal paste model
                // whenever the clipboard holds any format. If none of those formats is a file
                // drop, IsHavePasteItem stays false and the internal paste model is not consulted
                // at all.
                if ((dragItems == null || !dragItems.Any()) && clipboardData.IsFileDrop)
                {
                    flgs.IsHavePasteItem = true;

                    //クリップボードに保存されているドロップデータ
                    string[] fileDropGetData = clipboardData.ClipboardFileDropGetDatas;

                    //ドラッグ&ドロップ操作を定義
                    DragDropEffects dropEffects = clipboardData.PreferredDropEffect;
                    // Copy is recognised only when the preferred effect equals Copy combined with
                    // Link, and cut only when it equals Move. Any other value leaves both false,
                    // so IsPasteMenuEnable refuses the paste.
                    flgs.IsOperationCopy = dropEffects == (DragDropEffects.Copy | DragDropEffects.Link);
                    flgs.IsOperationCut = dropEffects == DragDropEffects.Move;
                    // Every clipboard file drop counts as an upload, which lets CheckState disable
                    // Paste for NotSetFolder and OtherFolder parents.
                    flgs.IsOperationUpload = true;
                }
            }
            else
            {
                //ドラッグ中のアイテムがある場合と無い場合とに分けて処理
                if (dragItems != null && dragItems.Any())
                {
                    // Dragged paths are always a copy-upload; their contents are not inspected
                    // beyond the list being non-empty.
                    flgs.IsHavePasteItem = true;
                    flgs.IsOperationCopy = true;
                    flgs.IsOperationCut = false;
                    // ドラッグ中のアイテムはアップロードとして扱う
                    flgs.IsOperationUpload = true;
                }
                else
                {
                    //貼り付け可不可を取得
                    flgs.IsHavePasteItem = this.folderModel.PasteModel.IsHavePasteItem;
                    // The shared paste model supplies the operation type and the source objects of
                    // an earlier copy or cut; a type other than Copy or Cut leaves both operation
                    // flags false.
                    if (flgs.IsHavePasteItem)
                    {
                        flgs.IsOperationCopy = this.folderModel.PasteModel.OperationType == Core.Const.OperationType.Copy;
                        flgs.IsOperationCut = this.folderModel.PasteModel.OperationType == Core.Const.OperationType.Cut;
                        pasteItems = PasteModel.SourceObjects;

                    }
                    else
                    {
                        // Without a pending paste, the items being acted on become a cut source,
                        // so the position checks below compare them with the examined item.
                        if (targetItems != null && targetItems.Any())
                        {
                            flgs.IsHavePasteItem = true;
                            flgs.IsOperationCopy = false;
                            flgs.IsOperationCut = true;
                            pasteItems = targetItems;
                        }
                    }
                }

                if (pasteItems != null && pasteItems.Any())
                {
                    // Each of these source flags is true if any single paste item matches.
                    flgs.IsPasteItemSyncFolder = pasteItems.Any(v => v.IsSyncFolder);
                    flgs.IsPasteItemAutoBackupFolder = pasteItems.Any(v => v.IsAutoBackupFolder);
                    flgs.IsPasteItemManualBackupUserRootFolder = pasteItems.Any(v => v.VirtualFolderType == VirtualFolderType.ManualBackupUserRootFolder);
                    flgs.IsPasteItemManualBackupFolder = pasteItems.Any(v => v.IsManualBackupFolder);

                    // IsPasteViewOnly needs every paste item to be view-only; one editable item
                    // among them leaves it false.
                    if (pasteItems.Any(x => x.IsViewOnly)
                        && !pasteItems.Any(x => !x.IsViewOnly)
                    )
                    {
                        flgs.IsPasteViewOnly = true;
                    }
                }

                // 貼り付け先と貼り付け対象の位置関係を判定
                if (dropTarget != null)
                {
                    if (pasteItems != null && pasteItems.Any())
                    {
                        // 貼付け対象が送受信場の場合は同じ送受信場かどうかを判定

                        if (flgs.IsPasteItemSyncFolder)
                        {
                            // True only when every paste item shares the examined item's
                            // RootSyncFolderId; one item from another sync folder makes it false.
                            flgs.IsSameRootSyncFolder = !pasteItems.Any(x => x.RootSyncFolderId != dropTarget.RootSyncFolderId);
                        }

                        // All three position checks compare the examined item's ObjectIdPath with
                        // the paste items' paths, so their results depend on which item was chosen
                        // as the examined one.
                        flgs.IsSameFolder = this.CheckParentSameFolder(dropTarget.ObjectIdPath, pasteItems);
                        flgs.IsPasteTargetChildFolder = CheckPasteTargetChildFolder(dropTarget.ObjectIdPath, pasteItems);
                        flgs.IsPasteTargetFolder = this.CheckPasteTargetSameFolder(dropTarget.ObjectIdPath, pasteItems);
                    }
                }
            }
            return flgs;
        }

        /// <summary>
        /// 親フォルダが同じかどうか
        /// 全てが同じ場合は、貼り付け出来ない
        /// </summary>
        /// <param name="parentFolderIdPath"></param>
        /// <param name="pasteItems"></param>
        /// <returns></returns>
        private bool CheckParentSameFolder(string parentFolderIdPath, List<IObjectItemModel> pasteItems)
        {
            bool IsSame = true;

            foreach (var pasteItem in pasteItems)
            {
                // Removing "/" plus the item's ObjectId from its path gives the parent path. For
                // example, path "/r/a/x" with id "x" gives "/r/a", which then matches a target of
                // "/r/a". Replace removes every occurrence of that segment, not only the last one.
                var p = pasteItem.ObjectIdPath.Replace("/" + pasteItem.ObjectId, "");
                // An item fails when it is neither the target itself nor directly inside it, and
                // the first failure ends the loop with false.
                if (parentFolderIdPath != pasteItem.ObjectIdPath && p != parentFolderIdPath)
                {
                    IsSame = false;
                    break;
                }
            }
            // An empty list gives false, so a same-folder result needs at least one item and every
            // item to pass.
            return (pasteItems.Count <= 0) ? false : IsSame;
        }

        /// <summary>
        /// 移動先が貼り付け対象フォルダーの配下かどうか
        /// </summary>
        /// <param name="parentFolderIdPath"></param>
        /// <param name="pasteItems"></param>
        /// <returns></returns>
        private bool CheckPasteTargetChildFolder(string parentFolderIdPath, List<IObjectItemModel> pasteItems)
        {
            bool IsSame = false;

            foreach (var pasteItem in pasteItems)
            {
                // This is a path-segment prefix test. A target "/r/a/b" starts with the item path
                // "/r/a" plus "/", so it is treated as lying under it. A target equal to the item path also
                // passes.
                if (parentFolderIdPath == pasteItem.ObjectIdPath || parentFolderIdPath.StartsWith(pasteItem.ObjectIdPath + "/"))
                {
                    IsSame = true;
                    break;
                }
            }
            // Any one paste item that the target lies under makes this true. An empty list
            // gives false.
            return (pasteItems.Count <= 0) ? false : IsSame;
        }

        /// <summary>
        /// 移動先が貼り付け対象フォルダー自身かどうか
        /// </summary>
        /// <param name="parentFolderIdPath"></param>
        /// <param name="pasteItems"></param>
        /// <returns></returns>
        private bool CheckPasteTargetSameFolder(string parentFolderIdPath, List<IObjectItemModel> pasteItems)
        {
            bool IsSame = false;

            foreach (var pasteItem in pasteItems)
            {
                // Exact path equality only: a target lying under a paste item does not count here,
                // unlike in the child-folder check. An empty list gives false.
                if (parentFolderIdPath == pasteItem.ObjectIdPath)
                {
                    IsSame = true;
                    break;
                }
            }
            return IsSame;
        }
        #endregion

        #region ドラッグ&ドロップ処理で使用するメソッド
        /// <summary>
        /// IDataObjectから選択中のドラッグ&ドロップ操作の種類を取得します
        /// </summary>
        /// <param name="data">IDataObject</param>
        /// <returns>選択中のドラッグ&ドロップ操作の種類</returns>
        public static DragDropEffects GetPreferredDropEffect(IDataObject data)
        {
            DragDropEffects effect = DragDropEffects.None;

            if (data != null)
            {
                // Reads the "Preferred DropEffect" format, which carries the effect as a stream. A
                // null data object or a missing format leaves the result at None.
                MemoryStream stream = (MemoryStream)data.GetData("Preferred DropEffect");

                if (stream != null)
                {
                    // Only the first byte is read and cast to DragDropEffects. An empty stream
                    // makes ReadByte return -1, whose cast matches neither Move nor Copy|Link in
                    // the checks that use it.
                    effect = (DragDropEffects)stream.ReadByte();
                }
            }

            return effect;
        }
        #endregion


        #region プロパティ
        /// <summary>
        /// A plain snapshot of clipboard contents, built by ConvClipboradParam. A default instance
        /// has a null format array, so callers must fill it before passing it to the menu checks.
        /// </summary>
        public struct ClipboradParam
        {
            /// <summary>
            /// Every format name the data object reported. An empty array means no clipboard data
            /// and sends GetConditionFlg to the drag and internal paste sources.
            /// </summary>
            public string[] ClipboardGetFormats;
            /// <summary>
            /// Whether a file-drop format is present; a clipboard paste source requires it.
            /// </summary>
            public bool IsFileDrop;
            /// <summary>
            /// The dropped file paths, or null when the data object held no file drop.
            /// </summary>
            public string[] ClipboardFileDropGetDatas;
            /// <summary>
            /// The effect read by GetPreferredDropEffect; it decides copy versus cut for clipboard
            /// pastes.
            /// </summary>
            public DragDropEffects PreferredDropEffect;
        }

        /// <summary>
        /// 状態判定フラグ
        /// </summary>
        private struct ConditionFlgs
        {

            #region システムフォルダ/通常フォルダ判定
            /// <summary>
            /// システムフォルダーかつ貼り付け可能なフォルダーか
            /// </summary>
            public bool IsPastableSystemFolder;

            /// <summary>
            /// システムフォルダーか
            /// </summary>
            public bool IsSystemFolder;

            /// <summary>
            /// 通常フォルダーか
            /// </summary>
            public bool IsNormalFolder;

            /// <summary>
            /// フォルダーのみか
            /// </summary>
            public bool IsFolderOnly;

            /// <summary>
            /// ファイルのみか
            /// </summary>
            public bool IsFileOnly;

            /// <summary>
            /// デバイスフォルダーのみか
            /// </summary>
            public bool IsDeviceFolderOnly;
            #endregion

            #region 選択可不可判定

            /// <summary>
            /// フォルダー・ファイル両方か
            /// </summary>
            public bool IsFolderAndFile;

            /// <summary>
            /// 何も選択していない状態か（右クリックを押した場合含）
            /// </summary>
            public bool IsNoSelect;

            /// <summary>
            /// １つのフォルダーのみ選択か
            /// </summary>
            public bool IsSingleSelect;

            #endregion

            #region 状態提供可不可判定

            /// <summary>
            ///ペースト対象が全て閲覧のみか
            /// </summary>
            public bool IsPasteViewOnly;

            /// <summary>
            /// 選択しているのがフルコントロール権限付与フォルダーのみか
            /// </summary>
            public bool IsFullControlFolderOnly;

            /// <summary>
            /// 選択しているのが閲覧のみのフォルダーのみか
            /// </summary>
            public bool IsViewOnlyFolderOnly;

            /// <summary>
            /// 選択しているのがフルコントロール権限付与ファイルのみか
            /// </summary>
            public bool IsFullControlFileOnly;

            /// <summary>
            /// 選択しているのが閲覧のみのファイルのみか
            /// </summary>
            public bool IsViewOnlyFileOnly;

            /// <summary>
            /// フルコントロール権限付与フォルダーかどうか
            /// </summary>
            public bool IsShowFolderFullControl;

            /// <summary>
            /// 送受信場か
            /// </summary>
            public bool IsSyncFolder;
            /// <summary>
            /// 送受信場の作成者か
            /// </summary>
            public bool IsSyncFolderCreator;
            /// <summary>
            /// 送受信場のルートIDが、コピー/切り取り中の送受信場のIDと一致するか
            /// </summary>
            public bool IsSameRootSyncFolder;
            #endregion

            #region ペーストの可不可判定

            /// <summary>
            /// ペースト可能なアイテムがあるかどうか
            /// </summary>
            public bool IsHavePasteItem;

            /// <summary>
            /// ペースト対象が送受信場かどうか
            /// </summary>
            public bool IsPasteItemSyncFolder;

            /// <summary>
            /// ペースト対象が自動バックアップフォルダ（本体内包含む）かどうか
            /// </summary>
            public bool IsPasteItemAutoBackupFolder;

            /// <summary>
            /// True when any internal paste item is a manual backup user root; IsPasteMenuEnable
            /// then refuses pastes into non-sync destinations.
            /// </summary>
            public bool IsPasteItemManualBackupUserRootFolder;

            /// <summary>
            /// True when any internal paste item reports IsManualBackupFolder; it is set only for
            /// paste-model or cut sources.
            /// </summary>
            public bool IsPasteItemManualBackupFolder;


            /// <summary>
            /// Copy処理かどうか
            /// </summary>
            public bool IsOperationCopy;

            /// <summary>
            /// Cut処理かどうか
            /// </summary>
            public bool IsOperationCut;

            /// <summary>
            /// アップロード操作かどうか
            /// </summary>
            public bool IsOperationUpload;
            #endregion

            #region BU判定

            /// <summary>
            /// BUのルートのフォルダーであるか
            /// </summary>
            public bool IsManualBackupRootFolder;

            /// <summary>
            /// BUのユーザールートのフォルダーであるか
            /// </summary>
            public bool IsManualBackupUserRootFolder;

            /// <summary>
            /// 自動バックアップのルートのフォルダーであるか
            /// </summary>
            public bool IsAutoBackupRootFolder;

            /// <summary>
            /// 自動バックアップのユーザールートのフォルダーであるか
            /// </summary>
            public bool IsAutoBackupUserRootFolder;

            /// <summary>
            /// 操作対象フォルダーが管理所有
            /// </summary>
            public bool IsAdminFolder;

            /// <summary>
            /// フォルダーリストの右クリック後、貼付け操作先が貼付け対象フォルダの場合貼付け不可
            /// </summary>
            public bool IsPasteTargetFolder;
            /// <summary>
            /// フォルダーリストの右クリック後、貼付け操作先が貼付け対象フォルダの子フォルダの場合貼付け不可
            /// </summary>
            public bool IsPasteTargetChildFolder;
            /// <summary>
            /// True when every paste item is the examined item or sits directly inside it; it
            /// blocks cut-paste in IsPasteMenuEnable.
            /// </summary>
            public bool IsSameFolder;
            #endregion

            #region 公開設定判定
            /// <summary>
            /// 全てダウンロード不可か
            /// </summary>
            public bool IsPlacementLimitViewOnly;
            /// <summary>
            /// 全てダウンロード可か
            /// </summary>
            public bool IsPlacementLimitDownloadOnly;
            /// <summary>
            /// ダウンロード可否が混ざっている場合(CanDownload)
            /// </summary>
            public bool IsPlacementLimitViewAndDownload;
            /// <summary>
            /// Holds the parent folder's CanDownload, kept apart from the placement flags above
            /// because those describe the selection.
            /// </summary>
            public bool IsParentPlacementLimitDownload;
            #endregion

            /// <summary>
            /// グループ配下のフォルダーか
            /// </summary>
            public bool IsUnderGroupFolder;

            /// <summary>
            /// Records which entry point built the flags. It stays at its default of List when the
            /// parent was null.
            /// </summary>
            public OperationCheckModel.TargetType TargetType;
        }

        /// <summary>
        /// どのような操作をするか：対象
        /// </summary>
        private enum TargetType
        {
            /// <summary>
            /// Folder list: with an empty selection, kind and permission flags are left false.
            /// </summary>
            List,
            /// <summary>
            /// Folder tree: kind flags are computed even when nothing is selected, using the folder
            /// model's SelectedFolder.
            /// </summary>
            Tree,
            /// <summary>
            /// Drag in progress: the clipboard is skipped, and dragged paths act as a copy-upload
            /// paste source.
            /// </summary>
            Dragging,
        }
        #endregion
    }
}
