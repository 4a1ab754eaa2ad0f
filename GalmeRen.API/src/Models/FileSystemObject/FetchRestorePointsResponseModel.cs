/*
 * Maps an XML response that lists restore points, with the HTTP headers held outside the XML.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

[Serializable]
[XmlRoot("response")]
public record FetchRestorePointsResponseModel : IHttpResponseHeaders
{
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }

    /// <summary>
    /// Stays null if the restore_points element is missing.
    /// </summary>
    [XmlArray("restore_points")]
    [XmlArrayItem("restore_point", typeof(RestorePoint))]
    public List<RestorePoint>? RestorePointList { get; set; }
}
