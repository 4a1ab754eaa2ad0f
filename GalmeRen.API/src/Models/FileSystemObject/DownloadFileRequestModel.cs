/*
 * Holds the query parameters of a file download request: the ImageSize enum is sent as a converted
 * string under "image_size", and the generation number under "generation_number".
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Xml.Serialization;
using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models.FileSystemObject;

public record DownloadFileRequestModel
    : RequestModelBase<DownloadFileRequestModel>, IDownloadRestoreFileRequestModel
{
    /// <summary>
    /// Computed from ImageSize on every read, so callers set ImageSize rather than this string.
    /// </summary>
    [QueryStringKey(0, "image_size")]
    public string ImageSizeStr
        => Const.QueryConverter.GetQueryValue(ImageSize);

    public Const.ImageSize ImageSize { get; set; } = Const.ImageSize.None;
    
    [QueryStringKey(1, "generation_number")]
    public string GenerationNumber { get; set; } = "";

    /// <summary>
    /// Collects the properties marked with QueryStringKey as key/value pairs.
    /// </summary>
    public IDictionary<string, string?> GetDictionary()
    {
        return this.GetDictionary<QueryStringKeyAttribute>();
    }
}
