namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// オブジェクト情報(詳細)取得リクエストモデル
/// </summary>
public record FetchFileDetailInfoRequestModel : RequestModelBase<FetchFileDetailInfoRequestModel>;
