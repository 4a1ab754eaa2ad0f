/*
 * Holds the set of sync folder IDs reported as updated, serialized by MessagePack under the key
 * "UpdateSyncFolderIDList". Copy(object) throws InvalidCastException for null or any other type.
 */
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// 同期フォルダの更新通知モデル
    /// </summary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class SyncFolderUpdateNoticeModel : GalmeRen.Core.Models.ICopyable<SyncFolderUpdateNoticeModel>
    {
        /// <summary>
        /// 更新された同期フォルダのIDリスト
        /// </summary>
        [Key("UpdateSyncFolderIDList")]
        public HashSet<string> UpdateSyncFolderIdList { get; set; } = new();

        public void Copy(SyncFolderUpdateNoticeModel from)
        {
            // Assigns the same HashSet instance instead of copying its items, so later changes
            // made through either model show in both.
            this.UpdateSyncFolderIdList = from.UpdateSyncFolderIdList;
        }

        public void Copy(object from)
        {
            if (from is not SyncFolderUpdateNoticeModel castedFrom)
            {
                throw new InvalidCastException();
            }
            this.Copy(castedFrom);
        }
    }
}
