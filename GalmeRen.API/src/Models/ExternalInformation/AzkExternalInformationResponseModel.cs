namespace GalmeRen.API.Models.ExternalInformation;

using System;
using System.Xml.Serialization;
using System.Net.Http.Headers;

/// <summary>
/// 外部公開情報操作用CGIレスポンスモデル
/// </summary>
/// <remarks>各要素は null を許容します</remarks>
[Serializable()]
[XmlRoot("pc_oem")]
public record AzkExternalInformationResponseModel : IHttpResponseHeaders {
    /// <summary>
    /// リマインダサービス用URL v4
    /// </summary>
    [XmlElement("reminder_url_ipv4")]
    public string? ReminderUrlIpv4 { get; set; }

    /// <summary>
    /// リマインダサービス用URL v6
    /// </summary>
    [XmlElement("reminder_url_ipv6")]
    public string? ReminderUrlIpv6 { get; set; }

    /// <summary>
    /// ツールガイド用URL
    /// </summary>
    [XmlElement("tool_guide_url")]
    public string? ToolGuideUrl { get; set; }

    /// <summary>
    /// ツールガイド用サービス紹介URL
    /// </summary>
    [XmlElement("service_intro_url")]
    public string? ServiceIntroUrl { get; set; }

    /// <summary>
    /// ツールガイドPDF URL
    /// </summary>
    [XmlElement("tool_guide_pdf")]
    public string? ToolGuidePdf { get; set; }

    /// <summary>
    /// HTTPレスポンスヘッダ文字列
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }
}
