using System.Net.Http.Headers;
using System.Xml.Serialization;


namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// Azukereから削除したオブジェクトの情報を取得するレスポンスモデル
/// </summary>
[Serializable]
[XmlRoot("response")]
public record FetchSyncFolderDeleteResponseModel : IHttpResponseHeaders
{
    /// <inheritdoc cref="IHttpResponseHeaders.ResponseHeaders" />
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }

    /// <summary>
    /// オブジェクト一覧
    /// </summary>
    [XmlElement("file")]
    public List<DeleteSyncFolderInfo>? File { get; set; }
}
