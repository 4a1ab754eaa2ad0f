using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Text.Json;
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;
using GalmeRen.Exceptions;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
///     オブジェクト情報取得APIリクエストモデル(New)
/// </summary>
public record FetchObjectInfoRequestModelNew : RequestModelBase<FetchObjectInfoRequestModelNew>
{
    /// <summary>
    ///     ソート順のクエリ文字列を取得する
    /// </summary>
    [QueryStringKey(0, "order_by", false, false)]
    public string OrderByStr => OrderBy == 0 ? "asc" : "desc";

    /// <summary>
    ///     ソート順
    /// </summary>
    public SortOrder OrderBy { get; set; }

    /// <summary>
    ///     ソートするフィールド名
    /// </summary>
    [QueryStringKey(1, "sort_by", false, false)]
    public string? SortBy { get; set; }

    /// <summary>
    ///     取得最大数
    /// </summary>
    [QueryStringKey(2, "limit", false, false)]
    public long Limit { get; set; }

    /// <summary>
    ///     オフセット
    /// </summary>
    [QueryStringKey(3, "offset", false, false)]
    public long Offset { get; set; }

    /// <summary>
    ///     フォルダのみにするかのクエリ文字列を取得する
    /// </summary>
    [QueryStringKey(4, "kind", false, false)]
    public string KindStr => Enum.GetName(typeof(Kind), Kind)!.ToLower();

    /// <summary>
    ///     フォルダのみにするかのフラグ
    /// </summary>
    public Kind Kind { get; set; }

    /// <summary>
    ///     開始日時のクエリ文字列を取得する
    /// </summary>
    [QueryStringKey(5, "from_date_time", false, false)]
    public string FromDateTimeStr => FromDateTime?.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) ?? "";

    /// <summary>
    ///     開始日時
    /// </summary>
    public DateTime? FromDateTime { get; set; }

    /// <summary>
    ///     終了日時のクエリ文字列を取得する
    /// </summary>
    [QueryStringKey(6, "to_date_time", false, false)]
    public string ToDateTimeStr => ToDateTime?.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) ?? "";

    /// <summary>
    ///     終了日時
    /// </summary>
    public DateTime? ToDateTime { get; set; }

    /// <summary>
    ///     秘密フォルダを表示するか
    /// </summary>
    [QueryStringKey(7, "secret_disable", false, false)]
    public int SecretDisable { get; set; }

    /// <summary>
    ///     閲覧のみを表示するか
    /// </summary>
    [QueryStringKey(8, "view_only_disable", false, false)]
    public int ViewOnlyDisable { get; set; }

    /// <summary>
    ///     ファイルを置くだけのみ表示するか
    /// </summary>
    [QueryStringKey(9, "file_placement_view_only_disable", false, false)]
    public int FilePlacementViewOnlyDisable { get; set; }

    /// <summary>
    ///     FTPを表示するか
    /// </summary>
    [QueryStringKey(10, "ftp_disable", false, false)]
    public int FtpDisable { get; set; }

    /// <summary>
    ///     同期が指しているフォルダを表示しないか(0だと表示する)
    /// </summary>
    [QueryStringKey(11, "sync_root_disable", false, false)]
    public int SyncRootDisable { get; set; }

    /// <summary>
    ///     同期状態だが同期を中止しているフォルダを表示しないか(0だと表示する)
    /// </summary>
    [QueryStringKey(12, "sync_stop_disable", false, false)]
    public int SyncStopDisable { get; set; }

    /// <summary>
    ///     同期しており端末に同期されないもの（フォルダでは子供も対象)を表示しないか(0だと表示する)
    /// </summary>
    [QueryStringKey(13, "sync_withdrawal_disable", false, false)]
    public int SyncWithdrawalDisable { get; set; }

    /// <summary>
    ///     同期を停止しPlanfreeとして扱われているフォルダのみ表示
    /// </summary>
    [QueryStringKey(14, "sync_planfree_disable", false, false)]
    public int SyncPlanfreeDisable { get; set; }
}

/// <summary>
///     ファイル情報読み込みレスポンスモデル
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlRoot("response")]
public record FetchObjectInfoResponseModel : IHttpResponseHeaders
{
    /// <summary>
    ///     レスポンスヘッダー取得
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }

    /// <summary>
    ///     フォルダ一覧
    /// </summary>
    [System.Xml.Serialization.XmlArray("folders")]
    [System.Xml.Serialization.XmlArrayItem("folder", typeof(FolderModel))]
    public List<FolderModel>? Folders { get; set; }

    /// <summary>
    ///     ファイル一覧
    /// </summary>
    [System.Xml.Serialization.XmlArray("files")]
    [System.Xml.Serialization.XmlArrayItem("file", typeof(FileModel))]
    public List<FileModel>? Files { get; set; }
}
