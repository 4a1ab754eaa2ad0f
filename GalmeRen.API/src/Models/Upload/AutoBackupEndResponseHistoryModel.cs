/*
 * Holds the history entry of the auto-backup end response, read from a <history> element by
 * XmlSerializer. The two times arrive as strings, and BackupStartAt and BackupEndAt parse them
 * with DateTime.Parse on every read. Those two properties are XmlIgnore, so the serializer neither
 * fills nor writes them. ToString and PrintMembers print every member, including both parsed
 * times, in a "Name { Member = value, ... }" layout.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Upload;
/// <summary>
/// 自動バックアップ終了の履歴
/// </summary>
[Serializable]
[XmlRoot("history")]
public record AutoBackupEndResponseHistoryModel
{
    /// <summary>
    /// 自動バックアップ終了の履歴ID
    /// </summary>
    [XmlElement("autobackup_id")]
    public string AutoBackupId { get; set; } = null!;

    /// <summary>
    /// ローカルから指定したオリジナルID
    /// </summary>
    [XmlElement("client_autobackup_id")]
    public string? ClientAutoBackupId { get; set; } = null;

    /// <summary>
    /// バックアップ開始日時 (文字列)
    /// </summary>
    [XmlElement("backup_start_at")]
    public string BackupStartAtStr { get; set; } = null!;

    /// <summary>
    /// 実際のバックアップ開始日時
    /// </summary>
    [XmlIgnore]
    public DateTime BackupStartAt
        => DateTime.Parse(BackupStartAtStr);


    /// <summary>
    /// バックアップ終了日時 (文字列)
    /// </summary>
    [XmlElement("backup_end_at")]
    public string BackupEndAtStr { get; set; } = null!;

    /// <summary>
    /// 実際のバックアップ終了日時
    /// </summary>
    [XmlIgnore]
    public DateTime BackupEndAt
        => DateTime.Parse(BackupEndAtStr);


    /// <summary>
    /// バックアップしたフォルダ
    /// </summary>
    [XmlElement("from_folder")]
    public string BackupSourceFolderPath { get; set; } = null!;

    /// <summary>
    /// 自動バックアップしたフォルダを表すサーバー上で一位のオブジェクトID
    /// </summary>
    [XmlElement("to_folder")]
    public string ObjectIdForServer { get; set; } = null!;


    /// <summary>
    /// バックアップしたファイル数
    /// </summary>
    [XmlElement("backup_file_count")]
    public long BackupFileCount { get; set; }

    /// <summary>
    /// バックアップしたファイルの総サイズ
    /// </summary>
    [XmlElement("backup_file_size")]
    public long BackupFileSize { get; set; }

    /// <summary>
    /// バックアップしたファイルサイズをテキスト形式で表したもの
    /// </summary>
    [XmlElement("backup_file_size_text")]
    public string BackupFileSizeText { get; set; } = null!;

    /// <summary>
    /// バックアップの状態
    /// </summary>
    [XmlElement("status")]
    public int Status { get; set; }

    /// <summary>
    /// バックアップ時のエラーの状態
    /// </summary>
    [XmlElement("error_status")]
    public int ErrorStatus { get; set; }


    /// <inheritdoc/>
    public override string ToString()
    {
        var s = new StringBuilder();
        s.Append("AutoBackupEndResponseHistoryModel");
        s.Append(" { ");
        // PrintMembers always returns true, so a space is always added before the closing brace,
        // giving "AutoBackupEndResponseHistoryModel { AutoBackupId = ..., ErrorStatus = 0 }".
        if (PrintMembers(s))
        {
            s.Append(' ');
        }
        s.Append('}');
        return s.ToString();
    }

    /// <inheritdoc/>
    protected virtual bool PrintMembers(StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException when the stack is nearly exhausted, rather
        // than overflowing while appending members.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("AutoBackupId = ");
        builder.Append(AutoBackupId);
        builder.Append(", ClientAutoBackupId = ");
        // ClientAutoBackupId may be null, and appending a null string adds nothing, so the output
        // reads "ClientAutoBackupId = , ...".
        builder.Append(ClientAutoBackupId);
        builder.Append(", BackupStartAtStr = ");
        builder.Append(BackupStartAtStr);
        builder.Append(", BackupStartAt = ");
        // Reading BackupStartAt re-parses BackupStartAtStr with the current culture. A null string
        // throws ArgumentNullException and an unparsable one throws FormatException, so the whole
        // ToString call fails instead of printing the rest.
        builder.Append(BackupStartAt.ToString());
        builder.Append(", BackupEndAtStr = ");
        builder.Append(BackupEndAtStr);
        builder.Append(", BackupEndAt = ");
        // Same parse as the start time: a missing or malformed backup_end_at element makes
        // ToString throw here.
        builder.Append(BackupEndAt.ToString());
        builder.Append(", BackupSourceFolderPath = ");
        builder.Append(BackupSourceFolderPath);
        builder.Append(", ObjectIdForServer = ");
        builder.Append(ObjectIdForServer);
        builder.Append(", BackupFileCount = ");
        // Both counts print as plain digits, such as 1500 files and 1048576 bytes.
        // BackupFileSizeText is printed separately, exactly as the server sent it.
        builder.Append(BackupFileCount.ToString());
        builder.Append(", BackupFileSize = ");
        builder.Append(BackupFileSize.ToString());
        builder.Append(", BackupFileSizeText = ");
        builder.Append(BackupFileSizeText);
        builder.Append(", Status = ");
        // Status and ErrorStatus are printed as raw integers, because no meaning is mapped to them
        // in this record.
        builder.Append(Status.ToString());
        builder.Append(", ErrorStatus = ");
        builder.Append(ErrorStatus.ToString());
        return true;
    }
}
