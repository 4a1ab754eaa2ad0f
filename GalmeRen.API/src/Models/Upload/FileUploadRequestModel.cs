/*
 * Names the file for an upload request under the body key filename. ToString prints it after the
 * base record's members.
 */
using GalmeRen.API.Attributes;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Timers;

namespace GalmeRen.API.Models.Upload;
/// <summary>ファイルアップロード リクエストモデル</summary>
public record FileUploadRequestModel : RequestModelBase<FileUploadRequestModel>
{
    #region 型プロパティ

    /// <summary>アップロード対象ファイルの名前</summary>
    [RequestBodyParameterKey(0, "filename")]
    public string? FileName { get; set; }

    #endregion 型プロパティ

    #region プロトコル処理

    public override string ToString()
    {
        StringBuilder s = new StringBuilder();

        s.Append("FileUploadRequestModel");

        s.Append(" { ");
        if (this.PrintMembers(s)) { s.Append(' '); }
        s.Append('}');

        return s.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        // If the base record prints nothing, the output reads "FileUploadRequestModel { FileName =
        // x }" with no leading comma.
        if (base.PrintMembers(builder)) builder.Append(", ");

        builder.Append("FileName = ");
        builder.Append(this.FileName);

        return true;
    }

    #endregion プロトコル処理
}
