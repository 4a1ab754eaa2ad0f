/*
 * Holds the server's reply to a folder creation: the new folder's ID from the file_id element
 * under an XML response root, plus HTTP response headers. XmlIgnore excludes the headers from the
 * XML, so they are set separately through IHttpResponseHeaders.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Timers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Upload;
/// <summary>フォルダ新規作成応答モデル</summary>
[Serializable]
[XmlRoot("response")]
public record CreateFolderToServerResponseModel : IHttpResponseHeaders
{
    #region 型プロパティ

    /// <summary>フォルダ ID</summary>
    [XmlElement("file_id")]
    public string? FolderId { get; set; }

    /// <summary>HTTP 応答ヘッダ</summary>
    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; }

    #endregion 型プロパティ

    #region プロトコル処理

    public override string ToString()
    {
        StringBuilder s = new StringBuilder();

        s.Append("CreateFolderToServerResponseModel");

        s.Append(" { ");
        if (this.PrintMembers(s)) { s.Append(' '); }
        s.Append('}');

        return s.ToString();
    }

    protected virtual bool PrintMembers(StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append("FolderId = ");
        // FolderId is printed as read; a null ID appends nothing, giving "FolderId = ,
        // ResponseHeaders = ...".
        builder.Append(this.FolderId);
        builder.Append(", ResponseHeaders = ");
        builder.Append(this.ResponseHeaders);

        return true;
    }

    #endregion プロトコル処理
}
