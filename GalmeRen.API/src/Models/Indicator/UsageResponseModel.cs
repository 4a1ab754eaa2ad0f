using System.Net.Http.Headers;
using System.Xml.Serialization;
namespace GalmeRen.API.Models.Indicator;

/// <summary>
/// 使用容量表示のレスポンスモデル。
/// </summary>
[Serializable]
[XmlRoot("response")]
public class UsageResponseModel : IHttpResponseHeaders
{
    #region XMLプロパティ

    /// <summary>
    /// プラン名。
    /// </summary>
    [XmlElement("plan_name")]
    public string? PlanName { get; set; }

    /// <summary>
    /// プラン変更URL。
    /// </summary>
    [XmlElement("plan_change_url")]
    public string? PlanChangeUrl { get; set; }

    /// <summary>
    /// 契約容量。
    /// </summary>
    [XmlElement("capacity")]
    public string? Capacity { get; set; }

    /// <summary>
    /// 使用容量。
    /// </summary>
    [XmlElement("used_capacity")]
    public string? UsedCapacity { get; set; }

    /// <summary>
    /// 空き容量。
    /// </summary>
    [XmlElement("free_space")]
    public string? FreeSpace { get; set; }

    /// <summary>
    /// 使用率。
    /// </summary>
    [XmlElement("used_rate")]
    public string? UsedRate { get; set; }

    /// <summary>
    /// 閾値。
    /// </summary>
    [XmlElement("threshold")]
    public string? Threshold { get; set; }

    /// <summary>
    /// 操作中ユーザーファイル使用容量。
    /// </summary>
    [XmlElement("my_used_capacity")]
    public string? MyUsedCapacity { get; set; }

    /// <summary>
    /// 操作中ユーザーファイル使用率。
    /// </summary>
    [XmlElement("my_used_rate")]
    public string? MyUsedRate { get; set; }

    /// <summary>
    /// 操作中ユーザーファイル以外使用容量。
    /// </summary>
    [XmlElement("other_used_capacity")]
    public string? OtherUsedCapacity { get; set; }

    /// <summary>
    /// 操作中ユーザーファイル以外使用率。
    /// </summary>
    [XmlElement("other_used_rate")]
    public string? OtherUsedRate { get; set; }

    #endregion
    #region 強制XMLプロパティ (IHttpResponseHeaders)

    /// <summary>
    /// レスポンスのHTTPヘッダー。
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; } = null!;

    #endregion
}
