/*
 * Holds the reply to an automatic-backup start: the autobackup_id from an XML element named
 * response, plus the HTTP response headers. XmlIgnore keeps the headers out of the XML, so they
 * are set apart from deserialization through IHttpResponseHeaders.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Timers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Upload;
// XML
[Serializable]
[XmlRoot("response")]
public record AutoBackupStartResponseModel : IHttpResponseHeaders
{
    #region 型プロパティ

    /// <summary>自動バックアップ時に使用する ID</summary>
    [XmlElement("autobackup_id")]
    public string? AutoBackupId { get; set; }

    /// <summary>HTTP 応答ヘッダ</summary>
    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; }

    #endregion 型プロパティ

    #region プロトコル処理

    public override string ToString()
    {
        StringBuilder s = new StringBuilder();

        s.Append("AutoBackupStartResponseModel");

        s.Append(" { ");
        if (this.PrintMembers(s)) { s.Append(' '); }
        s.Append('}');

        return s.ToString();
    }

    protected virtual bool PrintMembers(StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append("AutoBackupId = ");
        builder.Append(this.AutoBackupId);
        builder.Append(", ResponseHeaders = ");
        // StringBuilder.Append(object) writes the headers' own ToString text, and writes nothing
        // when ResponseHeaders is null.
        builder.Append(this.ResponseHeaders);

        return true;
    }

    #endregion プロトコル処理
}
