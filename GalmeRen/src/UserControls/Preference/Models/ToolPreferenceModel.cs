using Prism.Mvvm;

namespace GalmeRen.UserControls.Preference.Models;

/// <summary>
/// ツール設定モデル
/// </summary>
public class ToolPreferenceModel : BindableBase
{
    /// <summary>
    /// 自動更新可否フラグ
    /// </summary>
    private bool _isEnableAutoUpdate;
    
    /// <summary>
    /// 自動更新可否フラグ
    /// </summary>
    public bool IsEnableAutoUpdate
    {
        // Both flags start as false and notify bound controls through SetProperty.
        get => _isEnableAutoUpdate;
        set => SetProperty(ref _isEnableAutoUpdate, value);
    }
    
    /// <summary>
    /// 起動情報ログ出力可否
    /// </summary>
    private bool _isEnableDebugLog;
    
    /// <summary>
    /// 起動情報ログ出力可否プロパティ
    /// </summary>
    public bool IsEnableDebugLog
    {
        get => _isEnableDebugLog;
        set => SetProperty(ref _isEnableDebugLog, value);
    }
}
