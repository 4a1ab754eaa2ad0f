using System.Collections.Generic;
using GalmeRen.Core.Const;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// バックアップの設定の情報。
    /// </summary>
    [MessagePackObject]
    public class BackupSettingModel
    {
        /// <summary>
        /// バックアップの初期化が完了しているかどうか
        /// </summary>
        [Key("IsInitialized")]
        public bool IsInitialized { get; set; } = false;
        /// <summary>
        /// バックアップの自動実行を実行するかどうか
        /// </summary>
        [Key("IsEnableAutoBackup")]
        public bool IsEnableAutoBackup { get; set; } = false;

        /// <summary>
        /// バックアップのタイミング(この時間帯のみに限らない)
        /// </summary>
        [Key("AutoBackupTiming")]
        public AutoBackupTiming AutoBackupTiming { get; set; } = AutoBackupTiming.NoExec;

        /// <summary>
        /// バックアップのタイミングの実行する曜日
        /// </summary>
        [Key("IsEnableBackupTimingOnWeekList")]
        public IList<bool> IsEnableBackupTimingOnWeekList { get; set; } = new List<bool>();
        /// <summary>
        /// バックアップのタイミングの一時停止するかどうか
        /// </summary>
        [Key("IsEnableBackupPause")]
        public bool IsEnableBackupPause { get; set; } = false;
        /// <summary>
        /// バックアップのタイミングの時間指定
        /// </summary>
        [Key("BackupTimingTime")]
        public System.TimeSpan BackupTimingTime { get; set; } = System.TimeSpan.Zero;
        /// <summary>
        /// バックアップのタイミングの時間指定の一時停止の時間開始
        /// </summary>
        [Key("BackupPauseTimingStartTime")]
        public System.TimeSpan BackupPauseTimingStartTime { get; set; } = System.TimeSpan.Zero;
        /// <summary>
        /// バックアップのタイミングの時間指定の一時停止の時間終了
        /// </summary>
        [Key("BackupPauseTimingEndTime")]
        public System.TimeSpan BackupPauseTimingEndTime { get; set; } = System.TimeSpan.Zero;
        /// <summary>
        /// 差分比較で上書き行うかどうか
        /// </summary>
        [Key("IsEnableDiffCompareUpload")]
        public bool IsEnableDiffCompareUpload { get; set; } = false;
        /// <summary>
        /// 差分比較で削除を行うかどうか
        /// </summary>
        [Key("IsEnableDiffCompareDelete")]
        public bool IsEnableDiffCompareDelete { get; set; } = false;
        /// <summary>
        /// 隠しファイルをバックアップするかどうか
        /// </summary>
        [Key("CanBackupHideFileSystemObject")]
        public bool CanBackupHideFileSystemObject { get; set; } = false;
        /// <summary>
        /// バックアップ先情報のID
        /// </summary>
        [Key("BackupDestObjectId")]
        public string BackupDestObjectId { get; set; } = string.Empty;

        /// <summary>
        /// バックアップ先情報の絶対パス
        /// </summary>
        [Key("BackupDestObjectPath")]
        public string BackupDestObjectPath { get; set; } = string.Empty;
        /// <summary>
        /// 同時実行処理ブロック単位(1~10の範囲)
        /// </summary>
        [Key("MaxFileSystemObjectBlockSize")]
        public int MaxFileSystemObjectBlockSize { get; set; } = 1;
        /// <summary>
        /// バックアップ対象フォルダの一覧
        /// </summary>
        [Key("BackupSourceList")]
        public IList<BackupSourceModel> BackupSourceList { get; set; } = new List<BackupSourceModel>();
        /// <summary>
        /// 除外拡張子の一覧
        /// </summary>
        [Key("ExcludeExtensionList")]
        public IList<string> ExcludeExtensionList { get; set; } = new List<string>();

        /// <summary>
        /// 差分比較時に削除を行うタイミング
        /// </summary>
        [Key("DiffDeleteTiming")]
        public DiffDeleteTimingMode DiffDeleteTiming { get; set; } = DiffDeleteTimingMode.Weekly;


        /// <summary>
        /// 古いバージョンからコンバートしたかを表す
        /// </summary>
        [Key("IsConvertedOldTool")]
        public bool IsConvertedOldTool { get; set; } = false;
    }
}
