using System;
using GalmeRen.Core.Const;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// Defaults apply to any key missing from stored data. Status defaults to Error and
    /// OldErrorStatus to UnexpectedError, so an empty entry reads as failed. Counters default to 0
    /// and strings to empty.
    /// </summary>
    [MessagePackObject]
    public class AutoBackupIndividualHistoryModel
    {
        /// <summary>
        /// 実行中の自動バックアップのグループID
        /// </summary>
        [Key("GroupId")]
        public Guid GroupId { get; set; }

        /// <summary>
        /// バックアップ元フォルダ情報に生成されたユーザー唯一のid
        /// </summary>
        [Key("ClientAutoBackupId")]
        public string ClientAutoBackupId { get; set; } = string.Empty;

        /// <summary>
        /// バックアップ元フォルダ情報に生成されたバックアップのid
        /// </summary>
        [Key("AutoBackupId")]
        public string AutoBackupId { get; set; } = string.Empty;

        /// <summary>
        /// バックアップ元フォルダ情報の絶対パス
        /// </summary>
        [Key("FullPath")]
        public string FullPath { get; set; } = string.Empty;

        /// <summary>
        /// バックアップ開始時間
        /// </summary>
        [Key("BeginTime")]
        public System.DateTime BeginTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// バックアップ終了時間
        /// </summary>
        [Key("EndTime")]
        public System.DateTime EndTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// バックアップ処理したオブジェクト数(もしバックアップ対象がフォルダだとフォルダを含む)
        /// </summary>
        [Key("TotalObjectCount")]
        public long TotalObjectCount { get; set; } = 0;

        /// <summary>
        /// バックアップ(アップロード)した合計ファイルサイズ
        /// </summary>
        [Key("TotalFileSize")]
        public long TotalFileSize { get; set; } = 0;

        /// <summary>
        /// バックアップ状態
        /// </summary>
        [Key("Status")]
        public BackupHistoryStatus Status { get; set; } = BackupHistoryStatus.Error;

        /// <summary>
        /// エラーバックアップ詳細
        /// </summary>
        [Key("OldErrorStatus")]
        public BackupHistoryErrorStatus OldErrorStatus { get; set; } = BackupHistoryErrorStatus.UnexpectedError;

        /// <summary>
        /// バックアップ先である情報の実際のパス(相対パスになる)
        /// </summary>
        [Key("BackupDestObjectPath")]
        public string BackupDestObjectPath { get; set; } = string.Empty;

        /// <summary>
        /// 正常完了数
        /// </summary>
        [Key("CompletedStatusCount")]
        public long CompletedStatusCount { get; set; } = 0;

        /// <summary>
        /// 差分なし完了数
        /// </summary>
        [Key("NoDifferenceStatusCount")]
        public long NoDifferenceStatusCount { get; set; } = 0;

        /// <summary>
        /// キャンセル完了数
        /// </summary>
        [Key("CancelledStatusCount")]
        public long CancelledStatusCount { get; set; } = 0;

        /// <summary>
        /// 容量不足により実行できない
        /// </summary>
        [Key("CapacityShortageStatusCount")]
        public long CapacityShortageStatusCount { get; set; } = 0;

        /// <summary>
        /// ファイルに禁止文字が含まれているため実行不可
        /// </summary>
        [Key("ProhibitedCharacterStatusCount")]
        public long ProhibitedCharacterStatusCount { get; set; } = 0;

        /// <summary>
        /// 権限がないため実行不可
        /// </summary>
        [Key("NoAuthorityStatusCount")]
        public long NoAuthorityStatusCount { get; set; } = 0;

        /// <summary>
        /// 通信エラー
        /// </summary>
        [Key("CommunicationErrorStatusCount")]
        public long CommunicationErrorStatusCount { get; set; } = 0;

        /// <summary>
        /// 端末のメモリが足りない
        /// </summary>
        [Key("MemoryShortageStatusCount")]
        public long MemoryShortageStatusCount { get; set; } = 0;

        /// <summary>
        /// ファイルがアクセス不可
        /// </summary>
        [Key("PreferenceFraudStatusCount")]
        public long PreferenceFraudStatusCount { get; set; } = 0;

        /// <summary>
        /// パスの長さが長すぎる
        /// </summary>
        [Key("PathLengthTooLongStatusCount")]
        public long PathLengthTooLongStatusCount { get; set; } = 0;

        /// <summary>
        /// ネットワークドライブへアクセス不可
        /// </summary>
        [Key("NetworkDriveInaccessibleStatusCount")]
        public long NetworkDriveInaccessibleStatusCount { get; set; } = 0;

        /// <summary>
        /// 電源断が起きたためセッション復元できない
        /// </summary>
        [Key("PowerOffInterruptionStatusCount")]
        public long PowerOffInterruptionStatusCount { get; set; } = 0;

        /// <summary>
        /// ファイルサイズ過剰
        /// </summary>
        [Key("FileSizeOverStatusCount")]
        public long FileSizeOverStatusCount { get; set; } = 0;

        /// <summary>
        /// ターミナル認証でアクセス不可
        /// </summary>
        [Key("TerminalAuthAccessRestrictStatusCount")]
        public long TerminalAuthAccessRestrictStatusCount { get; set; } = 0;

        /// <summary>
        /// フォルダ作成エラー
        /// </summary>
        [Key("FolderCreateErrorStatusCount")]
        public long FolderCreateErrorStatusCount { get; set; } = 0;

        /// <summary>
        /// 予期しないエラー
        /// </summary>
        [Key("UnexpectedErrorStatusCount")]
        public long UnexpectedErrorStatusCount { get; set; } = 0;

        /// <summary>
        /// 未実行数
        /// </summary>
        [Key("NotExecutedCount")]
        public long NotExecutedCount { get; set; } = 0;

        /// <summary>
        /// バックアップ先削除ファイル数
        /// </summary>
        [Key("DeletedFileCount")]
        public long DeletedFileCount { get; set; } = 0;

        /// <summary>
        /// 削除ファイルサイズ
        /// </summary>
        [Key("DeletedFileSize")]
        public long DeletedFileSize { get; set; } = 0;

        /// <summary>
        /// エラー詳細リスト(CSV)ファイルパス
        /// </summary>
        [Key("ErrorCSVPath")]
        public string ErrorCSVPath { get; set; } = string.Empty;

        /// <summary>
        /// 削除ファイルリスト(CSV)ファイルパス
        /// </summary>
        [Key("DeleteCSVPath")]
        public string DeleteCSVPath { get; set; } = string.Empty;

        /// <summary>
        /// 差分比較で削除の実行ユーザーキャンセル状態かどうか
        /// </summary>
        [Key("DiffCompareDeleteIsCancelled")]
        public bool DiffCompareDeleteIsCancelled { get; set; } = false;
    }
}
