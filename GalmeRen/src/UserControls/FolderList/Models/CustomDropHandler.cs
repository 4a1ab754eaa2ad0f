/*
 * Decides, while something is dragged over the folder list, whether a drop is allowed and where it
 * lands, and then carries out the drop. DragOver and Drop both go through GetDropTarget, which
 * maps the pointer either to a row item or to the folder currently shown. Drags that start outside
 * the application and carry a file list are checked and then uploaded. Drags of list items within
 * the application are checked and then moved. Both checks ask the folder model's operation checker
 * whether Paste would be enabled for the target, and the work itself goes to its operation action
 * model once the target is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;
using GalmeRen.Core.Commanders;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.Views;
using System.Linq.Expressions;
using System.Windows.Media;
using System.IO;
using System.ComponentModel;
using System.IO.Compression;
using System.ComponentModel.Design;

namespace GalmeRen.UserControls.FolderList.Models
{
    // カスタムドロップハンドラー（ドロップ先のデータモデルによって処理を分けたい場合に記載）
    public class CustomDropHandler : IDropTarget
    {
        /// <summary>
        /// Parent folder list; it supplies the selected folder, the search-result flag and the
        /// check and action models used below.
        /// </summary>
        protected FolderModel folderModel;
        public CustomDropHandler(FolderModel folderModel) {
            //親のフォルダリストを受け取る
            this.folderModel = folderModel;
        }

        /// <summary>
        /// Returns the target and isHigh, which is true when the drop falls on the folder being
        /// shown rather than on a row, so DragOver draws no row highlight. A null target means no
        /// drop, and Effects has already been set to None.
        /// </summary>
        private (IObjectItemModel? objTarget, bool isHigh) GetDropTarget(IDropInfo dropInfo) {
            IObjectItemModel? objTarget = (IObjectItemModel?)dropInfo.TargetItem;
            bool isHigh = false;
            bool isWindow = ((Control)dropInfo.VisualTarget).Name == "FolderListDetailView" ||
                            ((Control)dropInfo.VisualTarget).Name == "FolderListIconView";
            //ターゲットが端だった場合 その端が表示項目の端だった場合は
            //上位アイテムを取得 上位がなければドロップ無効
            //またフォルダリストコントローラの白い部分にドロップした場合は
            //カレントディレクトリをTargetにセットする
            if (objTarget == null) {
                // Outside the detail or icon view there is no blank area to fall back to, so a
                // drop on no item is refused.
                if (!isWindow) {
                    dropInfo.Effects = DragDropEffects.None;
                    return (objTarget : null, false);
                }
                // While search results are shown there is no single shown folder to drop into.
                if (folderModel.IsSearchResultDisplayed.Value){
                    dropInfo.Effects = DragDropEffects.None;
                    return (objTarget : null, false);
                }
                objTarget = folderModel.SelectedFolder;
                isHigh = true;
            } else {
                // Column display widths are summed to find where the columns end. For example,
                // columns of 120, 200 and 80 give 400, so a drop at X 450 lands right of the last
                // column and goes to the shown folder instead of the row under it.
                if(dropInfo.VisualTarget is DataGrid tmpGrid) {
                    double cWidth = 0;
                    foreach (var col in tmpGrid.Columns) {
                        cWidth += col.Width.DisplayValue;
                    }
                    //表示項目の端にドロップした場合は表示項目にドロップしても良いように処理を回す
                    if (dropInfo.DropPosition.X > cWidth) {
                        if (folderModel.IsSearchResultDisplayed.Value) {
                            dropInfo.Effects = DragDropEffects.None;
                            return (objTarget : null, false);
                        }
                        objTarget = folderModel.SelectedFolder;
                        isHigh = true;
                    }
                }
            }
            return (objTarget , isHigh);
        }

        public void DragOver(IDropInfo dropInfo)
        {
            var r = GetDropTarget(dropInfo);
            var objTarget = r.objTarget;
            var isHigh = r.isHigh;
            if (objTarget != null) {
                // A file cannot take a drop, so only non-file targets go on to the checks.
                if (objTarget.ObjectType == EnumObjectType.File) {
                    dropInfo.Effects = DragDropEffects.None;
                    return;
                }
                //アプリ内でドラッグが行われていない場合かつ、デスクトップからのドロップだった場合は委譲
                if (dropInfo.DragInfo == null) {
                    if (((DataObject)dropInfo.Data).GetDataPresent(DataFormats.FileDrop)) {
                        // The FileDrop data is a string array of paths, copied into a list for the
                        // checker.
                        var files = new List<string>((string[])((DataObject)dropInfo.Data).GetData(DataFormats.FileDrop, false));
                        var clipboardData = Clipboard.GetDataObject();
                        // The target is passed as both of the first two arguments, with no
                        // internal items and the dropped paths. Move is allowed only if the check
                        // would enable Paste.
                        var tmpModel = folderModel.OperationCheckModel.
                                            CheckStateDraging(objTarget, objTarget, null, files, OperationCheckModel.ConvClipboradParam(clipboardData));
                        var isCanPaste = tmpModel.Paste.IsEnabled.Value;
                        if (isCanPaste) {
                            dropInfo.Effects = DragDropEffects.Move;
                            if (isHigh == false) {
                                dropInfo.DropTargetAdorner = typeof(DropTargetHighlightAdorner);
                            }
                        } else {
                            dropInfo.Effects = DragDropEffects.None;
                            return;
                        }
                    } else {
                        dropInfo.Effects = DragDropEffects.None;
                    }
                    return;
                }

                //選択されているオブジェクト中にシステムフォルダがあるか確認
                //移動はやめておく
                var movingObjects = new List<IObjectItemModel>();
                // Every source item is cast to IObjectItemModel, so each dragged item must be one.
                foreach (var item in dropInfo.DragInfo.SourceItems) {
                    movingObjects.Add((IObjectItemModel)item);
                }
                if (movingObjects.Any(si => si.IsSystemFolder)) {
                    dropInfo.Effects = DragDropEffects.None;
                    return;
                }
                // The shared static source list is emptied before each check of an internal drag.
                PasteModel.SourceObjects.Clear();
                var objClipBoard = Clipboard.GetDataObject();
                // Same check as for outside drops, but with the dragged items and no paths.
                var tmpDModel = folderModel.OperationCheckModel.
                                    CheckStateDraging(objTarget, objTarget, movingObjects, null, OperationCheckModel.ConvClipboradParam(objClipBoard));
                var isCanPasteD = tmpDModel.Paste.IsEnabled.Value;
                if (isCanPasteD) {
                    dropInfo.Effects = DragDropEffects.Move;
                    if (isHigh == false) {
                        dropInfo.DropTargetAdorner = typeof(DropTargetHighlightAdorner);
                    }
                } else {
                    dropInfo.Effects = DragDropEffects.None;
                }
            }
        }
        public void Drop(IDropInfo dropInfo)
        {
            // The target is worked out again from the drop position rather than kept from
            // DragOver.
            var r = GetDropTarget(dropInfo);
            var objTarget = r.objTarget;
            var isHigh = r.isHigh;
            // A refused target ends the drop without any action.
            if (objTarget == null) {
                return;
            }
            //アプリ内でドラッグが行われていない場合かつ、デスクトップからのドロップだった場合は委譲
            if (dropInfo.DragInfo == null) {
                // Outside data without a file list is ignored.
                if (((DataObject)dropInfo.Data).GetDataPresent(DataFormats.FileDrop)) {
                    var files = new List<string>((string[])((DataObject)dropInfo.Data).GetData(DataFormats.FileDrop, false));
                    DropUpload(objTarget, files);
                }
                return;
            }
            // OfType skips any dragged data that is not an IObjectItemModel, so an empty list can
            // reach DropMove.
            var moveObjects = DefaultDropHandler.ExtractData(dropInfo.Data).OfType<IObjectItemModel>().ToList();
            DropMove(objTarget, moveObjects);

        }
        /// <summary>
        /// The target is set on the action model before the action runs, so the upload goes into
        /// this folder; the second argument to UploadAction is always false here.
        /// </summary>
        private void DropUpload(IObjectItemModel target, List<string> uploadTargets) {
            folderModel.OperationActionModel.SetTarget(target);
            folderModel.OperationActionModel.UploadAction(uploadTargets, false);
        }
        /// <summary>
        /// Same order as DropUpload: set the target first, then move the items into it.
        /// </summary>
        private void DropMove(IObjectItemModel target, List<IObjectItemModel> moveTargets) {
            folderModel.OperationActionModel.SetTarget(target);
            folderModel.OperationActionModel.MoveAction(moveTargets);
        }
    }
}
