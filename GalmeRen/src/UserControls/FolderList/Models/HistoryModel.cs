/*
 * Keeps a back/forward navigation history of visited object IDs, capped at ten entries. Enqueue
 * records a visit: it drops any entries ahead of the current position, appends the new one, trims
 * the oldest overflow and moves the position to the newest. IndexBack and IndexForward move the
 * position, which the HistoryIndex setter clamps to the list, and IsCanBack and IsCanForward tell
 * callers whether a move would change it. Deleted items stay in the list and are only flagged, so
 * positions do not shift.
 */
using GalmeRen.UserControls.FolderList.InterFace;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalmeRen.UserControls.FolderList.Models
{
    public class HistoryModel
    {
        /// <summary>
        /// 保持できる最大の履歴数
        /// </summary>
        const int MAX_HISTORIES = 10;

        /// <summary>
        /// 履歴
        /// </summary>
        private readonly List<IndivisualInfo> Histories = new List<IndivisualInfo>();
        /// <summary>
        /// 現在の履歴位置
        /// </summary>
        private int historyIndex = 0;
        /// <summary>
        /// Clamps every write to the list bounds: on a 3-entry list, setting 5 gives 2 and setting
        /// -1 gives 0. On an empty list the upper check runs first and leaves -1, which
        /// CurrentHistory and the IsCan properties avoid by checking the count.
        /// </summary>
        private int HistoryIndex
        {
            get => historyIndex;
            set
            {
                // セッタで制限を掛けておく
                historyIndex = value;
                if (historyIndex >= Histories.Count())
                {
                    historyIndex = Histories.Count() - 1;
                }
                else if (historyIndex < 0)
                {
                    historyIndex = 0;
                }
            }
        }

        /// <summary>
        /// 履歴を追加する（通常操作の場合）
        /// </summary>
        /// <param name="target">参照対象</param>
        public void Enqueue(IObjectItemModel target)
        {
            // Visiting the item that is already current adds no entry; it only clears that entry's
            // deleted flag.
            var current = CurrentHistory();
            if (current != null && current.ObjectId == target.ObjectId)
            {
                current.isDeleted = false;
                return;
            }

            // Example: 5 entries at index 2 give itemsInQueue 4, so the 2 entries at indexes 3 and
            // 4 are removed, the new visit lands at index 3, and the old forward path is lost.
            int itemsInQueue = Histories.Count() - 1;
            if (HistoryIndex < itemsInQueue)
            {
                Histories.RemoveRange(HistoryIndex + 1, itemsInQueue - HistoryIndex);
            }
            Histories.Add(new IndivisualInfo(target.ObjectId));
            // With 11 entries after the add, the oldest one is removed to keep ten.
            if (Histories.Count() > MAX_HISTORIES)
            {
                // 履歴に最大数を設ける
                Histories.RemoveRange(0, Histories.Count() - MAX_HISTORIES);
            }
            // Goes through the setter, which keeps the index within the trimmed list.
            HistoryIndex = Histories.Count() - 1;
        }

        /// <summary>
        /// 現在の履歴情報を取得する
        /// </summary>
        /// <returns></returns>
        public IndivisualInfo CurrentHistory()
        {
            if (Histories.Count > 0)
            {
                return Histories[HistoryIndex];
            }
            return null;
        }

        /// <summary>
        /// 進む
        /// </summary>
        public void IndexForward()
        {
            HistoryIndex++;
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public void IndexBack()
        {
            HistoryIndex--;
        }

        /// <summary>
        /// 進めるか？
        /// </summary>
        public bool IsCanForward
        {
            get { return Histories.Count() > 0 && HistoryIndex < (Histories.Count() - 1); }
        }

        /// <summary>
        /// 戻れるか？
        /// </summary>
        public bool IsCanBack
        {
            get { return Histories.Count() > 0 && HistoryIndex > 0; }
        }

        /// <summary>
        /// 履歴をすべて除去する
        /// </summary>
        public void Reset()
        {
            // すべての履歴を解除する
            Histories.Clear();
            // Writes the field directly, because the setter would turn 0 into -1 on the now empty
            // list.
            historyIndex = 0;
        }

        /// <summary>
        /// アイテム削除が行われた場合
        /// </summary>
        /// <param name="deletedItemId"></param>
        public void ItemDeleted(string deletedItemId)
        {
            // Flags every entry with that ID instead of removing it, so HistoryIndex keeps
            // pointing at the same entry.
            Histories.Where(item => item.ObjectId == deletedItemId).ToList().ForEach(item => item.isDeleted = true);
        }

        /// <summary>
        /// 個別情報
        /// </summary>
        public class IndivisualInfo
        {
            /// <summary>
            /// 情報を扱うアイテムのID
            /// </summary>
            public readonly string ObjectId;
            /// <summary>
            /// 削除済みのアイテムであるか
            /// </summary>
            public bool isDeleted;

            public IndivisualInfo(string objectId)
            {
                ObjectId = objectId;
                isDeleted = false;
            }
        }
    }
}
