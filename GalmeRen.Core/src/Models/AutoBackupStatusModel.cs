using GalmeRen.Core.Const;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// Defaults mark a missing entry as NotExecuted with UnexpectedError. LastUpdatedUnixTime is a
    /// plain int64 with 0 as its default.
    /// </summary>
    [MessagePackObject]
    public class AutoBackupStatusModel
    {
        /// <summary>
        /// バックアップ元フォルダ情報の絶対パス
        /// </summary>
        [Key("FullPath")]
        public string FullPath { get; set; } = string.Empty;
        /// <summary>
        /// オブジェクト(バックアップ先フォルダ情報)のID
        /// </summary>
        [Key("ObjectId")]
        public string ObjectId { get; set; } = string.Empty;
        /// <summary>
        /// バックアップによってアップロードしたファイルサイズ
        /// </summary>
        [Key("FileSize")]
        public long FileSize { get; set; } = 0;
        /// <summary>
        /// バックアップ元情報の最終更新日時
        /// </summary>
        [Key("LastUpdatedUnixTime")]
        public long LastUpdatedUnixTime { get; set; } = 0;

        /// <summary>
        /// バックアップ状態
        /// </summary>
        [Key("Status")]
        public BackupDetailStatus Status { get; set; } = BackupDetailStatus.NotExecuted;
        /// <summary>
        /// エラーバックアップ状態
        /// </summary>
        [Key("ErrorStatus")]
        public BackupDetailErrorStatus ErrorStatus { get; set; } = BackupDetailErrorStatus.UnexpectedError;
    }
}
