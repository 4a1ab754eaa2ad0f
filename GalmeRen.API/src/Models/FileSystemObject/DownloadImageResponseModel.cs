/*
 * Maps an XML image preview response rooted at "response" onto records. Each "page" element inside
 * the "pages" wrapper becomes an ImagePage carrying its page number, base64 image data and a
 * next-page flag. Response headers are held beside the parsed pages.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// 画像プレビューレスポンスモデルクラス
/// </summary>
[Serializable]
[XmlRoot("response")]
public record DownloadImageResponseModel
    : IHttpResponseHeaders
{
    /// <summary>
    /// XmlIgnore keeps the serializer from reading or writing this, so it stays null unless code
    /// sets it.
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }

    /// <summary>
    /// 画像プレビューレスポンスの各ページにあたる要素を取得または設定します。
    /// </summary>
    [XmlArray("pages")]
    [XmlArrayItem("page", typeof(ImagePage))]
    public List<ImagePage>? ImagePages { get; set; }
}

/// <summary>
/// 画像プレビューレスポンスの
/// 各ページにあたるモデルクラス
/// </summary>
[Serializable]
[XmlRoot("page")]
public record ImagePage
{
    /// <summary>
    /// 取得した画像ファイルのページ数を取得または設定します。
    /// (※イメージファイル(jpg等)の場合のみ設定される)
    /// </summary>
    [XmlElement("page_no")]
    public string? PageNo { get; set; }
    /// <summary>
    /// 取得した画像ファイルのデータをbase64エンコードした情報を取得または設定します。
    /// </summary>
    [XmlElement("preview")]
    public string? Preview_base64 { get; set; }

    /// <summary>
    /// 次ページの有無、1:次ページあり、0:次ページなしを
    /// 取得または設定します。
    /// </summary>
    [XmlElement("next_page")]
    public int NextPage { get; set; }
}
