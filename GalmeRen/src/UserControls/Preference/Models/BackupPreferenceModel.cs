/*
 * Holds the backup settings as bindable properties. Each setter goes through Prism's SetProperty,
 * which stores the value and raises PropertyChanged only when it differs from the current one, so
 * bound controls refresh without redundant notifications. The model keeps two parallel sets: bool
 * and enum values that hold the settings themselves, and string ...ForView values meant for
 * display. No member converts between the two sets, so whoever fills the model must set both sides
 * to keep them consistent.
 */
using GalmeRen.Core.Const;
using Prism.Mvvm;

namespace GalmeRen.UserControls.Preference.Models;

/// <summary>
/// バックアップ設定モデル
/// </summary>
public class BackupPreferenceModel : BindableBase
{
    /// <summary>
    /// バックアップ機能が有効かどうかを示すフラグ
    /// </summary>
    private bool _isEnableBackup;

    /// <summary>
    /// Assigning the value it already holds raises no PropertyChanged, because SetProperty compares
    /// with the current field first.
    /// </summary>
    public bool IsEnableBackup
    {
        get => _isEnableBackup;
        set => SetProperty(ref _isEnableBackup, value);
    }

    /// <summary>
    /// 差分バックアップ機能が有効かどうかを示すフラグ
    /// </summary>
    private bool _isEnableCompareBackup;

    /// <summary>
    /// This flag is stored independently of IsEnableBackup; turning backup off here does not clear
    /// it.
    /// </summary>
    public bool IsEnableCompareBackup
    {
        get => _isEnableCompareBackup;
        set => SetProperty(ref _isEnableCompareBackup, value);
    }

    /// <summary>
    /// バックアップ時、バックアップ元同期対象フォルダに元から存在したファイルは
    /// 同期先フォルダ(バックアップ先フォルダ)に移動するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableCompareDeleteOnBackup;

    /// <summary>
    /// Like the other bool flags in this model, it starts as false until a caller assigns it.
    /// </summary>
    public bool IsEnableCompareDeleteOnBackup
    {
        get => _isEnableCompareDeleteOnBackup;
        set => SetProperty(ref _isEnableCompareDeleteOnBackup, value);
    }

    /// <summary>
    /// 非表示属性が付与されているフォルダおよびファイルをバックアップ先にコピーするかどうかを表すフラグ
    /// </summary>
    private bool _isEnableHiddenObjectUpload;

    public bool IsEnableHiddenObjectUpload
    {
        get => _isEnableHiddenObjectUpload;
        set => SetProperty(ref _isEnableHiddenObjectUpload, value);
    }

    /// <summary>
    /// 差分削除の削除タイミングを表す列挙型
    /// </summary>
    private DiffDeleteTimingMode _diffDeleteTiming;

    /// <summary>
    /// The field has no initializer, so until set this holds the enum's zero value.
    /// </summary>
    public DiffDeleteTimingMode DiffDeleteTiming
    {
        get => _diffDeleteTiming;
        set => SetProperty(ref _diffDeleteTiming, value);
    }

    /// <summary>
    /// 自動バックアップタイミング
    /// 設定画面表示用
    /// </summary>
    private string _autoBackupTimingForView;

    /// <summary>
    /// Every string in this model starts as null, so a bound control shows nothing until a caller
    /// assigns text.
    /// </summary>
    public string AutoBackupTimingForView
    {
        get => _autoBackupTimingForView;
        set => SetProperty(ref _autoBackupTimingForView, value);
    }

    /// <summary>
    /// 選択された自動バックアップ時刻
    /// 設定画面表示用
    /// </summary>
    private string _selectedBackupTimeForView;

    public string SelectedBackupTimeForView
    {
        get => _selectedBackupTimeForView;
        set => SetProperty(ref _selectedBackupTimeForView, value);
    }

    /// <summary>
    /// 差分バックアップが有効かどうかを示すフラグ
    /// メール通知設定画面表示用
    /// </summary>
    private string _enableCompareBackupForView;

    /// <summary>
    /// This is the text counterpart of IsEnableCompareBackup, and changing the bool does not update
    /// it.
    /// </summary>
    public string EnableCompareBackupForView
    {
        get => _enableCompareBackupForView;
        set => SetProperty(ref _enableCompareBackupForView, value);
    }

    /// <summary>
    /// バックアップ時、バックアップ元同期対象フォルダに元から存在したファイルは
    /// 同期先フォルダ(バックアップ先フォルダ)に移動するかどうかを示すフラグ
    /// 設定画面表示用
    /// </summary>
    private string _enableCompareDeleteOnBackupForView;

    public string EnableCompareDeleteOnBackupForView
    {
        get => _enableCompareDeleteOnBackupForView;
        set => SetProperty(ref _enableCompareDeleteOnBackupForView, value);
    }

    /// <summary>
    /// バックアップ先フォルダパス
    /// 設定画面表示用
    /// </summary>
    private string _backupDestFolderPathForView;

    /// <summary>
    /// The path is stored only as display text; this setter does not check that it exists or is
    /// well formed.
    /// </summary>
    public string BackupDestFolderPathForView
    {
        get => _backupDestFolderPathForView;
        set => SetProperty(ref _backupDestFolderPathForView, value);
    }

    /// <summary>
    /// 除外拡張子一覧
    /// 設定画面表示用
    /// </summary>
    private string _extensionExclusionListForView;

    /// <summary>
    /// The exclusion list arrives here as one ready-made string; this class does not build it from
    /// ExtensionExclusionPreferenceModel's flags.
    /// </summary>
    public string ExtensionExclusionListForView
    {
        get => _extensionExclusionListForView;
        set => SetProperty(ref _extensionExclusionListForView, value);
    }

    /// <summary>
    /// 非表示属性を持つフォルダ・ファイルをアップロードするのかどうか
    /// </summary>
    private string _enableHiddenObjectUploadForView;

    /// <summary>
    /// This is the text counterpart of IsEnableHiddenObjectUpload, kept in its own field and set
    /// separately.
    /// </summary>
    public string EnableHiddenObjectUploadForView
    {
        get => _enableHiddenObjectUploadForView;
        set => SetProperty(ref _enableHiddenObjectUploadForView, value);
    }
}
