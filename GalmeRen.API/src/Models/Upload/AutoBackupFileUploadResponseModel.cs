/*
 * Holds the auto-backup file upload API's <response>, taking the new file's ID from its file_id
 * element. ResponseHeaders is XmlIgnore and is set through IHttpResponseHeaders rather than from
 * XML. ToString prints both members.
 */
using System;
using System.Text;
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Upload;
/// <summary>
/// 自動バックアップでファイルアップロード APIのレスポンスモデルです。
/// </summary>
[Serializable]
[XmlRoot("response")]
public record AutoBackupFileUploadResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// ファイルのID
    /// </summary>
    [XmlElement("file_id")]
    public string FileId { get; set; } = null!;

    /// <summary>
    /// HTTPレスポンスヘッダー
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }


    /// <inheritdoc/>
    public override string ToString()
    {
        var s = new StringBuilder();
        s.Append("AutoBackupFileUploadResponseModel");
        s.Append(" { ");
        // PrintMembers always returns true, so a space precedes the closing brace.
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
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("FileId = ");
        // If file_id was absent, FileId stays null and appending it adds nothing.
        builder.Append(FileId);
        builder.Append(", ResponseHeaders = ");
        // A null ResponseHeaders also appends nothing, leaving "ResponseHeaders = ".
        builder.Append(ResponseHeaders);
        return true;
    }
}
