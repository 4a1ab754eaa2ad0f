using System.Net.Http.Headers;
using System.Xml.Serialization;
using GalmeRen.API.Const;
using GalmeRen.API.Utils;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
///     ファイルオブジェクト情報取得 API (新) のレスポンスのモデル
/// </summary>
[XmlRoot("response")]
[Serializable]
public record FetchObjectInfoResponseModelNew : IHttpResponseHeaders
{
    /// <summary>
    ///     HTTP のレスポンスヘッダー情報
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; }

    /// <summary>
    ///     取得したオブジェクト数
    /// </summary>
    [XmlIgnore]
    public int ResultCount => int.Parse(ResponseHeaders.GetValues(ApiConstFactory.Const.HEADER_X_FBS_RESULT_COUNT).FirstOrDefault());

    /// <summary>
    ///     オブジェクトの総数
    /// </summary>
    [XmlIgnore]
    public int ResultAllCount => int.Parse(ResponseHeaders.GetValues(ApiConstFactory.Const.HEADER_X_FBS_RESULT_ALL_COUNT).FirstOrDefault());

    /// <summary>
    ///     親ディレクトリが閲覧のみ可能であるかどうか
    /// </summary>
    [XmlElement("parent_view_only")]
    public int ParentViewOnly { get; set; }

    /// <summary>
    ///     親ディレクトリが閲覧のみ可能であるかどうか
    /// </summary>
    [XmlIgnore]
    public bool IsParentViewOnly => ParentViewOnly.ToString().ToBool(1, 0);

    /// <summary>
    ///     取得したフォルダ情報
    /// </summary>
    [XmlArray("folders")]
    [XmlArrayItem("folder", typeof(FetchFolderObjectInfoInnerModel))]
    public List<FetchFolderObjectInfoInnerModel> FolderObjects { get; set; }

    /// <summary>
    ///     取得したファイル情報
    /// </summary>
    [XmlArray("files")]
    [XmlArrayItem("file", typeof(FetchFileObjectInfoInnerModel))]
    public List<FetchFileObjectInfoInnerModel> FileObjects { get; set; }
}
