using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// プレビュー画像を取得するAPIのリクエスト用データを格納するクラスです。
/// </summary>
public record FetchPreviewImageRequestModel : RequestModelBase<FetchPreviewImageRequestModel>
{
    /// <summary>
    /// プレビュー画像を取得する場合、1ページ当たりに取得する画像数を取得または設定します。
    /// </summary>
    [QueryStringKey(0, "limit", false, false)]
    public long Limit { get; set; }

    /// <summary>
    /// プレビュー画像を取得する場合、何件目の画像から取得するか右数値を取得または設定します。
    /// 既定値は "0" です。
    /// </summary>
    [QueryStringKey(1, "offset", false, false)]
    public long Offset { get; set; }
}
