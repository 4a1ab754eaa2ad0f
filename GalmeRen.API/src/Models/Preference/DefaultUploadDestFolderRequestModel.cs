using GalmeRen.API.Attributes;
using GalmeRen.API.Const;

namespace GalmeRen.API.Models.Preference;

/// <summary>
/// 標準アップロード先フォルダ　情報
/// </summary>
public record DefaultUploadDestFolderRequestModel : RequestModelBase<DefaultUploadDestFolderRequestModel>
{
    /// <summary>
    /// 機種名
    /// </summary>
    [QueryStringKey(0, "model_number")]
    public string DeviceName { get; set; } = default!;

    /// <summary>
    /// ターゲット フォルダ
    /// </summary>
    public ServerUploadTargetRootFolderType Type { get; set; } = default!;

    /// <summary>
    /// ターゲット フォルダ 文字列
    /// </summary>
    [QueryStringKey(1, "target_folder")]
    public string TypeStr { get => Type.ToString().ToLower(); }
}
