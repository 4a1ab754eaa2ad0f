/*
 * Models one automatic-backup history entry read from or written to an XML element named history.
 * Start and end times are stored as text, and BackupStartAt and BackupEndAt parse that text to
 * DateTime on every read. ToString and PrintMembers build a one-line, record-style dump of every
 * field. Because PrintMembers reads the parsed times, both time strings must hold text that
 * DateTime.Parse accepts before the entry is printed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Timers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Upload;
/// <summary>自動バックアップ ファイル別アップロード履歴リクエストモデル</summary>
[Serializable]
[XmlRoot("history")]
public record AutoBackupFileUploadHistoryModel
{
    #region 型プロパティ

    /// <summary>自動バックアップ ID</summary>
    [XmlElement("autobackup_id")]
    public string? AutoBackupId { get; set; }

    /// <summary>クライアント側が付与する自動バックアップ ID</summary>
    [XmlElement("client_autobackup_id")]
    public string? ClientAutoBackupId { get; set; }

    /// <summary>自動バックアップ開始時刻 ("YYYY-mm-dd HH:MM:SS.NNNNNNNNN")</summary>
    [XmlElement("backup_start_at")]
    public string? BackupStartAtStr { get; set; }

    /// <summary>自動バックアップ開始時刻</summary>
    [XmlIgnore]
    public DateTime BackupStartAt => DateTime.Parse(BackupStartAtStr!);

    /// <summary>自動バックアップ終了時刻 ("YYYY-mm-dd HH:MM:SS.NNNNNNNNN")</summary>
    [XmlElement("backup_end_at")]
    public string? BackupEndAtStr { get; set; }

    /// <summary>自動バックアップ終了時刻</summary>
    [XmlIgnore]
    public DateTime BackupEndAt => DateTime.Parse(BackupEndAtStr!);

    /// <summary>バックアップ対象フォルダパス</summary>
    [XmlElement("from_folder")]
    public string? BackupSourceFolderPath { get; set; }

    /// <summary>サーバー保存先フォルダ ID</summary>
    [XmlElement("to_folder")]
    public string? ObjectIdForServer { get; set; }

    /// <summary>アップロード ファイル数</summary>
    [XmlElement("backup_file_count")]
    public long BackupFileCount { get; set; }

    /// <summary>アップロード ファイルサイズ</summary>
    [XmlElement("backup_file_size")]
    public long BackupFileSize { get; set; }

    /// <summary>アップロード ファイルサイズ ("XXX GB" / "YYY MB" / "ZZZ KB" / "AAA Byte")</summary>
    [XmlElement("backup_file_size_text")]
    public string? BackupFileSizeText { get; set; }

    /// <summary>自動バックアップ ステータス</summary>
    [XmlElement("status")]
    public int Status { get; set; }

    /// <summary>ファイルアップロード エラー ステータス</summary>
    [XmlElement("error_status")]
    public int ErrorStatus { get; set; }

    #endregion 型プロパティ

    #region プロトコル処理

    /// <summary>
    /// Returns text such as "AutoBackupFileUploadHistoryModel { AutoBackupId = a1, ... ErrorStatus
    /// = 0 }", with the type name written literally.
    /// </summary>
    public override string ToString()
    {
        StringBuilder s = new StringBuilder();

        s.Append("AutoBackupFileUploadHistoryModel");

        s.Append(" { ");
        // The space before the closing brace is added only when PrintMembers reports that it wrote
        // members, which it always does here.
        if (this.PrintMembers(s)) { s.Append(' '); }
        s.Append('}');

        return s.ToString();
    }

    protected virtual bool PrintMembers(StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException instead of overflowing the stack if printing
        // recurses too deeply.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append("AutoBackupId = ");
        builder.Append(this.AutoBackupId);
        builder.Append(", ClientAutoBackupId = ");
        builder.Append(this.ClientAutoBackupId);
        builder.Append(", BackupStartAtStr = ");
        builder.Append(this.BackupStartAtStr);
        builder.Append(", BackupStartAt = ");
        // Reading BackupStartAt parses BackupStartAtStr with the current culture, so a null or
        // unparseable string throws here and ends the whole ToString call.
        builder.Append(this.BackupStartAt.ToString());
        builder.Append(", BackupEndAtStr = ");
        builder.Append(this.BackupEndAtStr);
        builder.Append(", BackupEndAt = ");
        // Same parse for BackupEndAtStr; the printed DateTime follows current-culture formatting,
        // not the stored string's format.
        builder.Append(this.BackupEndAt.ToString());
        builder.Append(", BackupSourceFolderPath = ");
        builder.Append(this.BackupSourceFolderPath);
        builder.Append(", ObjectIdForServer = ");
        builder.Append(this.ObjectIdForServer);
        builder.Append(", BackupFileCount = ");
        builder.Append(this.BackupFileCount.ToString());
        builder.Append(", BackupFileSize = ");
        // The raw byte count is printed next to the preformatted BackupFileSizeText.
        builder.Append(this.BackupFileSize.ToString());
        builder.Append(", BackupFileSizeText = ");
        builder.Append(this.BackupFileSizeText);
        builder.Append(", Status = ");
        builder.Append(this.Status.ToString());
        builder.Append(", ErrorStatus = ");
        builder.Append(this.ErrorStatus.ToString());

        // Returning true tells ToString that members were written, so it adds the trailing space.
        return true;
    }

    #endregion プロトコル処理
}
