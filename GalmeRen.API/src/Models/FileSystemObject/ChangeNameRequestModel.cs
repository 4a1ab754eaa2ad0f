using GalmeRen.API.Attributes;
namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// 名前変更リクエストモデル。
/// </summary>
public record ChangeNameRequestModel : RequestModelBase<ChangeNameRequestModel>
{
    #region クエリパラメータ

    /// <summary>
    /// 変更後の名前。
    /// </summary>
    [ QueryStringKey( 0 , "file_name" ) ]
    public string? FileName { get; set; }

    #endregion
}
