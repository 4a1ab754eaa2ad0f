/*
 * Describes a multipart request that creates a folder on the server. It carries the folder name
 * (limited to 255 characters by StringLength), the name-clash rule, tags, the source folder's Unix
 * access and modify times, and a hidden flag. Body keys are indexed 0 to 5 in declaration order.
 * ToString prints these fields after the base record's members.
 */
using GalmeRen.API.Attributes;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Timers;

namespace GalmeRen.API.Models.Upload;
/// <summary>フォルダ新規作成リクエストモデル</summary>
public record CreateFolderToServerRequestModel : RequestModelBase<CreateFolderToServerRequestModel>
{
    #region 型プロパティ

    // マルチパートフォームデータ

    /// <summary>新規作成フォルダ名</summary>
    [RequestBodyParameterKey(0, "folder_name"), StringLength(255)]
    public string? FolderName { get; set; }

    /// <summary>フォルダ名が重複していた場合の処理("0"は失敗でエラー表示(停止)、"1"はサーバー側で自動リネームし同一フォルダ内に作成)</summary>
    [RequestBodyParameterKey(1, "exists_flg")]
    public int ExistsFlg { get; set; }

    /// <summary>タグ情報(ポストのJSONの"tag[]"に含める)</summary>
    [RequestBodyParameterKey(2, "tag[]", isList: true)]
    public string? Tags { get; set; }

    /// <summary>バックアップ対象フォルダ情報の最終アクセス時刻</summary>
    [RequestBodyParameterKey(3, "atime")]
    public long LastAccessUnixTime { get; set; }

    /// <summary>バックアップ対象フォルダ情報の最終更新時刻</summary>
    [RequestBodyParameterKey(4, "mtime")]
    public long LastUpdateUnixTime { get; set; }

    /// <summary>
    /// Last body parameter, sent as hidden_flg; it is an int like ExistsFlg.
    /// </summary>
    [RequestBodyParameterKey(5, "hidden_flg")]
    public int HiddenFlg { get; set; }

    #endregion 型プロパティ

    #region プロトコル処理

    public override string ToString()
    {
        StringBuilder s = new StringBuilder();

        s.Append("CreateFolderToServerRequestModel");

        s.Append(" { ");
        if (this.PrintMembers(s)) { s.Append(' '); }
        s.Append('}');

        return s.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        // Adds the comma only when the base record printed members.
        if (base.PrintMembers(builder)) builder.Append(", ");

        builder.Append("FolderName = ");
        builder.Append(this.FolderName);
        builder.Append(", ExistsFlg = ");
        // ExistsFlg prints as its number: 1 when the server should rename a clashing folder, 0
        // when the request should fail.
        builder.Append(this.ExistsFlg.ToString());
        // Tags is a single string even though it is sent under the array key "tag[]"; the isList
        // flag marks how it is placed in the body.
        builder.Append(", Tags = ");
        builder.Append(this.Tags);
        builder.Append(", LastAccessUnixTime = ");
        // Both times print as raw Unix-time longs and are not converted to dates.
        builder.Append(this.LastAccessUnixTime.ToString());
        builder.Append(", LastUpdateUnixTime = ");
        builder.Append(this.LastUpdateUnixTime.ToString());
        builder.Append(", HiddenFlg = ");
        builder.Append(this.HiddenFlg.ToString());

        return true;
    }

    #endregion プロトコル処理
}
