/*
 * Response to a move, read by XmlSerializer from a <response> root whose file_id element fills
 * FileId; HTTP headers are held alongside the XML data.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

#pragma warning disable CS1591

[Serializable]
[XmlRoot("response")]
public record MoveObjectResponseModel : IHttpResponseHeaders
{
    #region Properties

    /// <summary>
    /// XmlIgnore stops the serializer from touching the headers, so their value must come from
    /// outside the XML body.
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; }

    [XmlElement("file_id")]
    public string FileId { get; set; }

    #endregion
}

#pragma warning restore CS1591
