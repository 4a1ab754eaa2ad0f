using System.Collections.Generic;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// Stored as two pairs. The client id pairs the list with its backup source.
    /// </summary>
    [MessagePackObject]
    public class AutoBackupStatusListModel
    {
        /// <summary>
        /// ファイルステータスの一覧
        /// </summary>
        [Key("AutoBackupStatusModels")]
        public IList<AutoBackupStatusModel> Models { get; set; } = new List<AutoBackupStatusModel>();
        /// <summary>
        /// バックアップ元フォルダ情報に生成されたユーザー唯一のid
        /// </summary>
        [Key("ClientAutoBackupId")]
        public string ClientAutoBackupId { get; set; } = string.Empty;
    }
}
