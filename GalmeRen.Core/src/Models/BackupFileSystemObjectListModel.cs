using System.Collections.Generic;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// バックアップする内容のCSV書き込み用モデル
    /// </summary>
    [MessagePackObject]
    public class BackupFileSystemObjectListModel
    {
        /// <summary>
        /// ファイルステータスの一覧
        /// </summary>
        [Key("BackupFileSystemObjectModels")]
        public IList<BackupFileSystemObjectModel> models { get; set; } = new List<BackupFileSystemObjectModel>();
    }
}
