using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// 退会時のフォルダ情報
/// </summary>
[Serializable]
[XmlRoot("response")]
public record FetchSyncFolderWithdrawalResponseModel : IHttpResponseHeaders
{
    /// <inheritdoc/>
    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; } = default!;

    /// <summary>
    /// ファイル情報
    /// </summary>
    [XmlElement("file")]
    public List<WithdrawalSyncFolderInfo> File { get; set; } = default!;
}
