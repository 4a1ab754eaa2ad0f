/*
 * Maps an XML document with root element exif onto a flat set of nullable properties, one per
 * child element, so XmlSerializer can read or write image metadata. Most values are kept as raw
 * text. Strip offsets, strip byte counts, GPS coordinates and the GPS time stamp instead bind to
 * their own nested types.
 */
using System;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// An element missing from the XML leaves its property null instead of failing the read. Being a
/// record, two instances compare equal when each property compares equal.
/// </summary>
[Serializable]
[XmlRoot("exif")]
public record SecurityExifModel
{
    /// <summary>
    /// Numeric tags such as width stay strings, so callers must parse them and handle text that is
    /// not a number.
    /// </summary>
    [XmlElement("ImageWidth")] public string? ImageWidth { get; set; }

    [XmlElement("ImageLength")] public string? ImageLength { get; set; }

    [XmlElement("Compression")] public string? Compression { get; set; }

    [XmlElement("Orientation")] public string? Orientation { get; set; }

    [XmlElement("XResolution")] public string? XResolution { get; set; }

    [XmlElement("YResolution")] public string? YResolution { get; set; }

    [XmlElement("ResolutionDepartment")] public string? ResolutionDepartment { get; set; }

    /// <summary>
    /// The nested type, not this record, decides how the element's inner content is read.
    /// </summary>
    [XmlElement("StripOffsets")] public StripOffsets? StripOffsets { get; set; }

    [XmlElement("RowsPerStrip")] public string? RowsPerStrip { get; set; }

    [XmlElement("StripByteCounts")] public StripByteCounts? StripByteCounts { get; set; }

    [XmlElement("JPEGInterchangeFormat")] public string? JPEGInterchangeFormat { get; set; }

    [XmlElement("JPEGInterchangeFormatLength")] public string? JPEGInterchangeFormatLength { get; set; }

    [XmlElement("DateTime")] public string? DateTime { get; set; }

    [XmlElement("ImageDescription")] public string? ImageDescription { get; set; }

    [XmlElement("Make")] public string? Make { get; set; }

    [XmlElement("Model")] public string? Model { get; set; }

    [XmlElement("Software")] public string? Software { get; set; }

    [XmlElement("Artist")] public string? Artist { get; set; }

    [XmlElement("Copyright")] public string? Copyright { get; set; }

    /// <summary>
    /// The serializer matches the name given in the attribute, not the property name. A property
    /// can be renamed freely, but changing the attribute text stops existing XML from binding.
    /// </summary>
    [XmlElement("ExifVersion")] public string? ExifVersionBase64 { get; set; }

    [XmlElement("ComponentsConfiguration")]
    public string? ComponentsConfigurationBase64 { get; set; }

    [XmlElement("CompressedBitsPerPixel")] public string? CompressedBitsPerPixel { get; set; }

    [XmlElement("PixelXDimension")] public string? PixelXDimension { get; set; }

    [XmlElement("PixelYDimension")] public string? PixelYDimension { get; set; }

    [XmlElement("DateTimeOriginal")] public string? DateTimeOriginal { get; set; }

    [XmlElement("DateTimeDigitized")] public string? DateTimeDigitized { get; set; }

    [XmlElement("SubSecTime")] public string? SubSecTime { get; set; }

    [XmlElement("SubSecTimeOriginal")] public string? SubSecTimeOriginal { get; set; }

    [XmlElement("SubSecTimeDigitized")] public string? SubSecTimeDigitized { get; set; }

    [XmlElement("GPSVersionID")] public string? GPSVersionIDBase64 { get; set; }

    [XmlElement("GPSLatitudeRef")] public string? GPSLatitudeRef { get; set; }

    /// <summary>
    /// The latitude and its Ref element are separate properties, so a caller combining them must
    /// read both.
    /// </summary>
    [XmlElement("GPSLatitude")] public GPSLatitude? GPSLatitude { get; set; }

    [XmlElement("GPSLongitudeRef")] public string? GPSLongitudeRef { get; set; }

    [XmlElement("GPSLongitude")] public GPSLongitude? GPSLongitude { get; set; }

    [XmlElement("GPSAltitudeRef")] public string? GPSAltitudeRefBase64 { get; set; }

    [XmlElement("GPSAltitude")] public string? GPSAltitude { get; set; }

    /// <summary>
    /// Like the coordinates, the time stamp binds to its own type rather than to text.
    /// </summary>
    [XmlElement("GPSTimeStamp")] public GPSTimeStamp? GPSTimeStamp { get; set; }

    [XmlElement("GPSMapDatum")] public string? GPSMapDatum { get; set; }
}
