using GalmeRen.Core.Const;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// バックアップする内容のCSV書き込み用モデル
    /// </summary>
    [MessagePackObject]
    public class BackupFileSystemObjectModel
    {
        /// <summary>
        /// オブジェクト(バックアップ先フォルダ情報) のID
        /// </summary>
        [Key("ObjectId")]
        public string ObjectId { get; set; } = string.Empty;
        /// <summary>
        /// オブジェクト(バックアップ元フォルダ情報) の絶対パス
        /// </summary>
        [Key("ObjectFullPath")]
        public string ObjectFullPath { get; set; } = string.Empty;
        /// <summary>
        /// ファイルサイズ
        /// </summary>
        [Key("FileSize")]
        public long FileSize { get; set; } = 0;
        /// <summary>
        /// フォルダである場合、Trueそうでない場合、Falseである。
        /// </summary>
        [Key("IsFolder")]
        public bool IsFolder { get; set; } = false;
        /// <summary>
        /// 最終更新日付
        /// </summary>
        [Key("LastUpdatedAt")]
        public System.DateTime LastUpdatedAt { get; set; } = System.DateTime.MinValue;

        /// <summary>
        /// 隠しファイルである場合、Trueそうでない場合、Falseである。
        /// </summary>
        [Key("IsHidden")]
        public bool IsHidden { get; set; } = false;

        /// <summary>
        /// 対象ファイルである場合、Trueそうでない場合、Falseである。
        /// </summary>
        [Key("IsTarget")]
        public bool IsTarget { get; set; } = false;

        /// <summary>
        /// 権限がないファイルである場合、Trueそうでない場合、Falseである。
        /// </summary>
        [Key("IsNoAuthority")]
        public bool IsNoAuthority { get; set; } = false;
        /// <summary>
        /// 禁止文字が含まれているファイルである場合、Trueそうでない場合、Falseである。
        /// </summary>
        [Key("IsProhibitedCharacters")]
        public bool IsProhibitedCharacters { get; set; } = false;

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
