using System.Collections.Generic;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// The Key text uses a different case from the property name, and the stored key follows the
    /// Key text.
    /// </summary>
    [MessagePackObject]
    public class SyncFolderUpdateNoticeModel
    {
        /// <summary>
        /// 更新があった同期フォルダIdの一覧
        /// </summary>
        [Key("UpdateSyncFolderIDList")]
        public HashSet<string> UpdateSyncFolderIdList { get; set; } = new HashSet<string>();
    }
}
