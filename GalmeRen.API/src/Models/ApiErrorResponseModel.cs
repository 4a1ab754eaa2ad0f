namespace GalmeRen.API.Models;

/// <summary>
/// API異常レスポンスモデル
/// </summary>
public record ApiErrorResponseModel
{
}
