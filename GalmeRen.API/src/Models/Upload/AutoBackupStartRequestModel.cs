/*
 * Carries the parameters that open an automatic backup: client-side ID, source folder, destination
 * folder ID, file count and total size. Each is bound to a body key with indexes 0 to 4 in
 * declaration order. ToString prints these fields after whatever the base record prints.
 */
using GalmeRen.API.Attributes;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Timers;

namespace GalmeRen.API.Models.Upload;
/// <summary>自動バックアップ開始リクエストモデル</summary>
public record AutoBackupStartRequestModel : RequestModelBase<AutoBackupStartRequestModel>
{
    #region 型プロパティ

    /// <summary>クライアント側が付与する自動バックアップID</summary>
    [RequestBodyParameterKey(0, "client_autobackup_id")]
    public string? ClientAutoBackupId { get; set; }

    /// <summary>バックアップ対象フォルダパス</summary>
    [RequestBodyParameterKey(1, "from_folder")]
    public string? BackupSourceFolderPath { get; set; }

    /// <summary>サーバー保存先フォルダ ID ("0" でルートのフォルダを対象とする)</summary>
    [RequestBodyParameterKey(2, "to_folder_id")]
    public string? ObjectIdForServer { get; set; }

    /// <summary>アップロードファイル数</summary>
    [RequestBodyParameterKey(3, "backup_file_count")]
    public long BackupObjectCount { get; set; }

    /// <summary>アップロードファイルの合計サイズ</summary>
    [RequestBodyParameterKey(4, "backup_file_size")]
    public long BackupFileSize { get; set; }

    #endregion 型プロパティ

    #region プロトコル処理

    /// <summary>
    /// Produces "AutoBackupStartRequestModel { &lt;base members&gt;, ClientAutoBackupId = ...,
    /// BackupFileSize = ... }".
    /// </summary>
    public override string ToString()
    {
        StringBuilder s = new StringBuilder();

        s.Append("AutoBackupStartRequestModel");

        s.Append(" { ");
        if (this.PrintMembers(s)) { s.Append(' '); }
        s.Append('}');

        return s.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        // The comma goes in only when the base record wrote members; otherwise the list starts
        // directly with ClientAutoBackupId.
        if (base.PrintMembers(builder)) builder.Append(", ");

        builder.Append("ClientAutoBackupId = ");
        builder.Append(this.ClientAutoBackupId);
        builder.Append(", BackupSourceFolderPath = ");
        builder.Append(this.BackupSourceFolderPath);
        builder.Append(", ObjectIdForServer = ");
        builder.Append(this.ObjectIdForServer);
        builder.Append(", BackupObjectCount = ");
        // BackupObjectCount is printed under its property name, although its body key is
        // backup_file_count.
        builder.Append(this.BackupObjectCount.ToString());
        builder.Append(", BackupFileSize = ");
        builder.Append(this.BackupFileSize.ToString());

        return true;
    }

    #endregion プロトコル処理
}
