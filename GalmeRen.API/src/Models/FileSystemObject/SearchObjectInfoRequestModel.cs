using GalmeRen.API.Attributes;
using GalmeRen.API.Const;

namespace GalmeRen.API.Models.FileSystemObject
{
  /// <summary>
  /// Search query for files and folders. Each QueryStringKey gives the parameter's position and
  /// name, so OrderBy, Kind and the two dates reach the query only through their string forms. The
  /// third argument marks tag[], keyword and nothing else. With null dates, from_date_time and
  /// to_date_time are sent as empty strings and carry only the day, in yyyy/MM/dd form, so the time
  /// of day is dropped. Kind is sent as its lowercase enum name. A value that is not a defined
  /// member has no name, so reading KindStr then throws. The *_disable flags exclude a category
  /// only when set to 1. With the default 0, those objects stay in the results.
  /// </summary>
  public record SearchObjectInfoRequestModel : RequestModelBase<SearchObjectInfoRequestModel>
  {
    /// <summary>
    /// ソート順です.
    /// </summary>
    [QueryStringKey(0, "order_by")]
    public string OrderByStr => (OrderBy == SortOrder.Ascending) ? "asc" : "desc";

    /// <summary>
    /// ソート順です.
    /// </summary>
    public SortOrder OrderBy { get; set; }

    /// <summary>
    /// ソートキーです.
    /// </summary>
    [QueryStringKey(1, "sort_by")]
    public string SortBy { get; set; }

    /// <summary>
    /// 取得件数の最大値です.
    /// </summary>
    [QueryStringKey(2, "limit")]
    public long Limit { get; set; }

    /// <summary>
    /// 取得位置です.
    /// </summary>
    [QueryStringKey(3, "offset")]
    public long Offset { get; set; }

    /// <summary>
    /// オブジェクトの種類を 文字列の Enum として設定します.
    /// </summary>
    [QueryStringKey(4, "kind")]
    public string KindStr => System.Enum.GetName(typeof(Kind), Kind).ToLower();

    /// <summary>
    /// オブジェクトの種類です.
    /// </summary>
    public Kind Kind { get; set; }

    /// <summary>
    /// タグです.
    /// </summary>
    [QueryStringKey(5, "tag[]", true)]
    public string[] Tag { get; set; }

    /// <summary>
    /// キーワードです.
    /// </summary>
    [QueryStringKey(6, "keyword", true)]
    public string Keyword { get; set; }

    /// <summary>
    /// 開始日付・開始日時です (Nullable)
    /// </summary>
    [QueryStringKey(7, "from_date_time")]
    public string FromDateTimeStr => FromDateTime?.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) ?? "";

    /// <summary>
    /// 開始日付・開始日時です (Nullable)
    /// </summary>
    public System.DateTime? FromDateTime { get; set; }

    /// <summary>
    /// 終了日付・終了時刻です (Nullable)
    /// </summary>
    [QueryStringKey(8, "to_date_time")]
    public string ToDateTimeStr => ToDateTime?.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) ?? "";

    /// <summary>
    /// 終了日付・終了時刻です (Nullable)
    /// </summary>
    public System.DateTime? ToDateTime { get; set; }

    /// <summary>
    /// フォルダパスです.
    /// </summary>
    [QueryStringKey(9, "target_folder[]")]
    public string[] TargetFolder { get; set; }

    /// <summary>
    /// フォルダ ID です.
    /// </summary>
    [QueryStringKey(10, "target_folder_id")]
    public string TargetFolderId { get; set; }

    /// <summary>
    /// 1 を指定で機密オブジェクト取得しないことができます.
    /// </summary>
    [QueryStringKey(11, "secret_disable")]
    public int SecretDisable { get; set; }

    /// <summary>
    /// 1 を指定で閲覧専用オブジェクト取得しないことができます.
    /// </summary>
    [QueryStringKey(12, "view_only_disable")]
    public int ViewOnlyDisable { get; set; }

    /// <summary>
    /// 1 を指定でファイル配置閲覧専用オブジェクト取得しないことができます.
    /// </summary>
    [QueryStringKey(13, "file_placement_view_only_disable")]
    public int FilePlacementViewOnlyDisable { get; set; }

    /// <summary>
    /// 1 を指定で FTP 公開切替不可オブジェクト取得しないことができます.
    /// </summary>
    [QueryStringKey(14, "ftp_disable")]
    public int FtpDisable { get; set; }

    /// <summary>
    /// 1 を指定で共有フォルダ外部公開不可オブジェクト取得しないことができます.
    /// </summary>
    [QueryStringKey(15, "sync_root_disable")]
    public int SyncRootDisable { get; set; }

    /// <summary>
    /// 検索対象を検索条件によってフィルターします.
    /// </summary>
    [QueryStringKey(16, "search_type")]
    public string SearchType { get; set; }

    /// <summary>
    /// 1 を指定で検索対象フォルダ取得しないことができます.
    /// </summary>
    [QueryStringKey(17, "target_folder_disable")]
    public int TargetFolderDisable { get; set; }
  }
}
