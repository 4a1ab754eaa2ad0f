using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// オブジェクト情報(詳細)取得レスポンスモデル
/// </summary>
[Serializable]
[XmlRoot("response")]
public class FetchFileDetailInfoResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// オブジェクト情報
    /// </summary>
    [XmlElement("file")]
    public FileDetailInfoResponseInnerModel ObjectInfo { get; set; }

    /// <inheritdoc/>
    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; }
}

/// <summary>
/// オブジェクト情報のXML変換中継クラス
/// </summary>
[Serializable]
[XmlRoot("file")]
public class FileDetailInfoResponseInnerModel : FileDetailResponseInnerModel
{
    /// <summary>
    /// プレビュー
    /// </summary>
    [XmlElement("preview")]
    public PreviewInnerModel Preview_base64 { get; set; }
}

/// <summary>
/// プレビューのXML変換中継クラス
/// </summary>
[Serializable]
[XmlRoot("preview")]
public class PreviewInnerModel
{
    /// <summary>
    /// プレビューデータ
    /// </summary>
    [XmlElement("preview")]
    public string PreviewData { get; set; }
}
