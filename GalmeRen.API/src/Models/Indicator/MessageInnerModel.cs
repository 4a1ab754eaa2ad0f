using System.Xml.Serialization;
namespace GalmeRen.API.Models.Indicator;

/// <summary>
/// メッセージ表示に関するモデル。
/// </summary>
[Serializable]
[XmlRoot("message")]
public record MessageInnerModel
{
    #region XMLプロパティ

    /// <summary>
    /// メッセージID。
    /// </summary>
    [XmlElement("message_id")]
    public string? MessageId { get; set; }

    /// <summary>
    /// タイトル。
    /// </summary>
    [XmlElement("title")]
    public string? Title { get; set; }

    /// <summary>
    /// 本文。
    /// </summary>
    [XmlElement("contents")]
    public string? Contents { get; set; }

    /// <summary>
    /// 画像URL。
    /// </summary>
    [XmlElement("image")]
    public string? ImageUrl { get; set; }

    /// <summary>
    /// 画像リンクURL。
    /// </summary>
    [XmlElement("url")]
    public string? ImageLinkUrl { get; set; }

    /// <summary>
    /// 画像の幅。
    /// </summary>
    [XmlElement("image_width")]
    public string? ImageWidth { get; set; }

    /// <summary>
    /// 画像の高さ。
    /// </summary>
    [XmlElement("image_height")]
    public string? ImageHeight { get; set; }

    /// <summary>
    /// 次回表示するかどうか。
    /// "true": 表示する、 "false": 表示しない
    /// </summary>
    [XmlElement("next")]
    public string? IsEnableShowNextTime { get; set; }

    /// <summary>
    /// 表示期間の開始日時。
    /// </summary>
    [XmlElement("start_date_time")]
    public string? StartDateTime { get; set; }

    /// <summary>
    /// 表示期間の終了日時。
    /// </summary>
    [XmlElement("end_date_time")]
    public string? EndDateTime { get; set; }

    /// <summary>
    /// 表示するエリアの大きさ。
    /// </summary>
    [XmlElement("area")]
    public string? Area { get; set; }

    /// <summary>
    /// 表示する枠のサイズ。
    /// </summary>
    [XmlIgnore]
    public NotifyAreaSize AreaSize => !string.IsNullOrWhiteSpace(Area) ? Area == "Large" ? NotifyAreaSize.Large : NotifyAreaSize.Small : NotifyAreaSize.None;

    /// <summary>
    /// Unlike the other elements here, file_placement has no doc comment; like them it is kept as
    /// the raw element text with no parsing. A missing element leaves it null, and the class adds
    /// no rule for its values or for how it is used.
    /// </summary>
    [XmlElement("file_placement")]
    public string? FilePlacement { get; set; }

    #endregion
}
