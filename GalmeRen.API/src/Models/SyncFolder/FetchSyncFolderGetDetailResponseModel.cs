using System.Net.Http.Headers;
using System.Xml.Serialization;


namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// Azukere上の同期対象フォルダ情報を取得するレスポンスモデル
/// </summary>
[Serializable]
[XmlRoot("response")]
public record FetchSyncFolderGetDetailResponseModel : IHttpResponseHeaders
{
    /// <inheritdoc cref="IHttpResponseHeaders.ResponseHeaders" />
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }

    /// <summary>
    /// オブジェクト一覧
    /// </summary>
    [XmlElement("file")]
    public List<SyncFolderInfo>? File { get; set; }
}
