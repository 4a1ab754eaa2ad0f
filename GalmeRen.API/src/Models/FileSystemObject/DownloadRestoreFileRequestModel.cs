/*
 * Holds the query parameters of a restore-file download request. It shares an interface with
 * DownloadFileRequestModel but sends "target_date" where that model sends "generation_number".
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using GalmeRen.API.Attributes;


namespace GalmeRen.API.Models.FileSystemObject;

public record DownloadRestoreFileRequestModel
    : RequestModelBase<DownloadRestoreFileRequestModel>, IDownloadRestoreFileRequestModel
{
    /// <summary>
    /// Computed from ImageSize on every read, so callers set ImageSize rather than this string.
    /// </summary>
    [QueryStringKey(0, "image_size")]
    public string ImageSizeStr => Const.QueryConverter.GetQueryValue(ImageSize);
    
    public Const.ImageSize ImageSize { get; set; } = Const.ImageSize.None;

    [QueryStringKey(1, "target_date")]
    public string TargetDate { get; set; } = "";
    public IDictionary<string, string?> GetDictionary()
    {
        return this.GetDictionary<QueryStringKeyAttribute>();
    }
}
