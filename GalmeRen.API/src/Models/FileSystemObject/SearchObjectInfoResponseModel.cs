/*
 * Holds a search response made of two parts: folder and file lists read from the XML "response"
 * element, and result counts taken from the HTTP response headers. Each count is parsed again on
 * every access from the first value of its named header, so ResponseHeaders must be set before
 * either count is read.
 */
using System.Linq;
using GalmeRen.API.Const;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject
{
  /// <summary>
  /// Members marked XmlIgnore are skipped by XML deserialization. Only the "folders" and "files"
  /// arrays come from the body, and each "folder" or "file" element maps to its inner model type.
  /// </summary>
  [XmlRoot("response")]
  [System.Serializable]
  public record SearchObjectInfoResponseModel : IHttpResponseHeaders
  {
    /// <summary>
    /// レスポンスヘッダーオブジェクト.
    /// </summary>
    [XmlIgnore()]
    public System.Net.Http.Headers.HttpResponseHeaders? ResponseHeaders { get; set; }

    /// <summary>
    /// 取得件数を表す.
    /// </summary>
    [XmlIgnore()]
    public int ResultCount =>
      int.Parse(this.ResponseHeaders.GetValues(ApiConstFactory.Const.HEADER_X_FBS_RESULT_COUNT)
        .FirstOrDefault()
      );

    /// <summary>
    /// 可能な限りすべて取得する場合の件数.
    /// </summary>
    [XmlIgnore()]
    public int ResultAllCount =>
      int.Parse(this.ResponseHeaders.GetValues(ApiConstFactory.Const.HEADER_X_FBS_RESULT_ALL_COUNT)
        .FirstOrDefault()
      );

    /// <summary>
    /// フォルダ情報のリストです.
    /// </summary>
    [XmlArray("folders")]
    [XmlArrayItem("folder", typeof(SearchFolderObjectInfoInnerModel))]
    public System.Collections.Generic.List<SearchFolderObjectInfoInnerModel>? FolderObjects { get; set; }

    /// <summary>
    /// ファイル情報のリストです.
    /// </summary>
    [XmlArray("files")]
    [XmlArrayItem("file", typeof(SearchFileObjectInfoInnerModel))]
    public System.Collections.Generic.List<SearchFileObjectInfoInnerModel>? FileObjects { get; set; }
  }
}
