/*
 * Maps an XML response that holds a list of preview pages, each with a page number and a Base64
 * image string, plus a next-page number. The HTTP headers are kept beside the parsed body.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

[Serializable]
[XmlRoot("response")]
public record FetchPreviewImageResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// Excluded from XML, so only the caller fills it, with the raw HTTP headers.
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }

    [XmlArray("pages")]
    [XmlArrayItem("page", typeof(PreviewPage))]
    public List<PreviewPage>? PreviewPages { get; set; }

    [XmlElement("next_page")]
    public int NextPage { get; set; }
}

[Serializable]
[XmlRoot("page")]
public record PreviewPage
{
    /// <summary>
    /// ページ番号
    /// </summary>
    [XmlElement("page_no")]
    public string PageNo { set; get; } = null!;

    /// <summary>
    /// プレビュー画像（Base64）
    /// </summary>
    [XmlElement("preview")]
    public string? Preview_base64 { set; get; } = null;
}
