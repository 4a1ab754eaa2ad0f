/*
 * Wraps the auto-backup end API's <response> root, whose single <history> child is deserialized
 * into History. ResponseHeaders is XmlIgnore and is set through IHttpResponseHeaders after the
 * body is read.
 */
using System;
using System.Text;
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Upload;
/// <summary>
/// 自動バックアップ終了APIのレスポンスモデルです。
/// </summary>
[Serializable]
[XmlRoot("response")]
public record AutoBackupEndResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// 自動バックアップ終了の履歴情報
    /// </summary>
    [XmlElement("history")]
    public AutoBackupEndResponseHistoryModel History { get; set; } = null!;

    /// <summary>
    /// HTTPレスポンスヘッダー
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }


    /// <inheritdoc/>
    public override string ToString()
    {
        // History is never printed; only ResponseHeaders appears in the output.
        var s = new StringBuilder();
        s.Append("AutoBackupEndResponseModel");
        s.Append(" { ");
        // PrintMembers always returns true, so the text ends with " }".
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
        builder.Append("ResponseHeaders = ");
        // A non-null HttpResponseHeaders is appended through its ToString, which lists the
        // headers; when it is null, nothing is appended.
        builder.Append(ResponseHeaders);
        return true;
    }
}
