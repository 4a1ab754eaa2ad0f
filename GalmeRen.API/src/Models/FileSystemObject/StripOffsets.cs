/*
 * Five records, one per XML element name, each gathering the repeated <value> children into a list
 * of strings; they differ only in XmlRoot name, leaving values as unparsed text.
 */
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

#pragma warning disable CS1591

[Serializable]
[XmlRoot("StripOffsets")]
public record StripOffsets
{
    #region Properties

    /// <summary>
    /// XmlElement on a list means each &lt;value&gt; child becomes one item with no wrapping
    /// element, e.g. three children give three items.
    /// </summary>
    [XmlElement("value")]
    public List<string> Values { get; set; }

    #endregion
}

[Serializable]
[XmlRoot("StripByteCounts")]
public record StripByteCounts
{
    #region Properties

    [XmlElement("value")]
    public List<string> Values { get; set; }

    #endregion
}

[Serializable]
[XmlRoot("GPSLatitude")]
public record GPSLatitude
{
    #region Properties

    /// <summary>
    /// Coordinate parts stay separate strings in document order.
    /// </summary>
    [XmlElement("value")]
    public List<string> Values { get; set; }

    #endregion
}

[Serializable]
[XmlRoot("GPSLongitude")]
public record GPSLongitude
{
    #region Properties

    [XmlElement("value")]
    public List<string> Values { get; set; }

    #endregion
}

[Serializable]
[XmlRoot("GPSTimeStamp")]
public record GPSTimeStamp
{
    #region Properties

    [XmlElement("value")]
    public List<string> Values { get; set; }

    #endregion
}

#pragma warning restore CS1591
