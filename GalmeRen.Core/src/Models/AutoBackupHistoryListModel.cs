using System.Collections.Generic;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// The stored key is the one in the Key attribute, not the property name. Changing it breaks
    /// history that is already saved.
    /// </summary>
    [MessagePackObject]
    public class AutoBackupHistoryListModel
    {
        /// <summary>
        /// 履歴情報の一覧
        /// </summary>
        [Key("AutoBackupHistoryModels")]
        public IList<AutoBackupHistoryModel> Models { get; set; } = new List<AutoBackupHistoryModel>();
    }
}
