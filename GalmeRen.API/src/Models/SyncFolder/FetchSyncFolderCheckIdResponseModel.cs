using System.Net.Http.Headers;
using System.Xml.Serialization;


namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// Azukere上の同期対象フォルダに登録されているアカウントIDを取得するレスポンスモデル
/// </summary>
[Serializable]
[XmlRoot("response")]
public record FetchSyncFolderCheckIdResponseModel : IHttpResponseHeaders
{
    /// <inheritdoc cref="IHttpResponseHeaders.ResponseHeaders" />
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }

    /// <summary>
    /// アカウントID
    /// </summary>
    [XmlElement("account_id")]
    public string? AccountId { get; set; }
}
