/*
 * Holds, for the extension exclusion settings, one bindable flag per fixed file type, a free-text
 * field for other extensions and a flag for hidden items. Every setter goes through SetProperty,
 * so PropertyChanged fires only when the stored value actually changes. The class is internal, so
 * only code in this assembly can create or bind it. It holds choices only: no member here turns
 * the flags or the text into a list of extensions or applies them to files.
 */
using Prism.Mvvm;

namespace GalmeRen.UserControls.Preference.Models;

/// <summary>
/// 除外拡張子設定モデル
/// </summary>
internal class ExtensionExclusionPreferenceModel : BindableBase
{
    /// <summary>
    /// Excel97-2003(xls)ファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionXls;

    /// <summary>
    /// All thirteen extension flags start as false, so a new model excludes none of these file
    /// types until a caller sets them.
    /// </summary>
    public bool IsEnableExclusionExtensionXls
    {
        get => _isEnableExclusionExtensionXls;
        set => SetProperty(ref _isEnableExclusionExtensionXls, value);
    }

    /// <summary>
    /// Excel2007以降(xlsx)ファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionXlsx;

    /// <summary>
    /// This flag is separate from the xls flag, so excluding the older format leaves this one
    /// unchanged, and the reverse.
    /// </summary>
    public bool IsEnableExclusionExtensionXlsx
    {
        get => _isEnableExclusionExtensionXlsx;
        set => SetProperty(ref _isEnableExclusionExtensionXlsx, value);
    }

    /// <summary>
    /// PowerPoint97-2003(ppt)ファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionPpt;

    /// <summary>
    /// The Office formats come in old and new pairs (ppt and pptx here), and each side of a pair
    /// has to be set on its own.
    /// </summary>
    public bool IsEnableExclusionExtensionPpt
    {
        get => _isEnableExclusionExtensionPpt;
        set => SetProperty(ref _isEnableExclusionExtensionPpt, value);
    }

    /// <summary>
    /// PowerPoint2007以降(pptx)ファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionPptx;

    public bool IsEnableExclusionExtensionPptx
    {
        get => _isEnableExclusionExtensionPptx;
        set => SetProperty(ref _isEnableExclusionExtensionPptx, value);
    }

    /// <summary>
    /// Word97-2003(doc)ファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionDoc;

    public bool IsEnableExclusionExtensionDoc
    {
        get => _isEnableExclusionExtensionDoc;
        set => SetProperty(ref _isEnableExclusionExtensionDoc, value);
    }

    /// <summary>
    /// Word2007以降(docx)ファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionDocx;

    public bool IsEnableExclusionExtensionDocx
    {
        get => _isEnableExclusionExtensionDocx;
        set => SetProperty(ref _isEnableExclusionExtensionDocx, value);
    }

    /// <summary>
    /// テキストファイル(txt)を除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionTxt;

    /// <summary>
    /// Plain text and CSV are separate flags, so excluding txt files does not also exclude csv
    /// files.
    /// </summary>
    public bool IsEnableExclusionExtensionTxt
    {
        get => _isEnableExclusionExtensionTxt;
        set => SetProperty(ref _isEnableExclusionExtensionTxt, value);
    }

    /// <summary>
    /// CSVファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionCsv;

    public bool IsEnableExclusionExtensionCsv
    {
        get => _isEnableExclusionExtensionCsv;
        set => SetProperty(ref _isEnableExclusionExtensionCsv, value);
    }

    /// <summary>
    /// JPEGファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionJpg;

    /// <summary>
    /// One flag covers JPEG files; this class holds no alternative spellings of the extension.
    /// </summary>
    public bool IsEnableExclusionExtensionJpg
    {
        get => _isEnableExclusionExtensionJpg;
        set => SetProperty(ref _isEnableExclusionExtensionJpg, value);
    }

    /// <summary>
    /// PNGファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionPng;

    public bool IsEnableExclusionExtensionPng
    {
        get => _isEnableExclusionExtensionPng;
        set => SetProperty(ref _isEnableExclusionExtensionPng, value);
    }

    /// <summary>
    /// MP4ファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionMp4;

    public bool IsEnableExclusionExtensionMp4
    {
        get => _isEnableExclusionExtensionMp4;
        set => SetProperty(ref _isEnableExclusionExtensionMp4, value);
    }

    /// <summary>
    /// AVIファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionAvi;

    public bool IsEnableExclusionExtensionAvi
    {
        get => _isEnableExclusionExtensionAvi;
        set => SetProperty(ref _isEnableExclusionExtensionAvi, value);
    }

    /// <summary>
    /// PDFファイルを除外するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableExclusionExtensionPdf;

    /// <summary>
    /// This is the last of the fixed flags. Nothing here enumerates them, so a new file type needs
    /// its own field and property in this same pattern.
    /// </summary>
    public bool IsEnableExclusionExtensionPdf
    {
        get => _isEnableExclusionExtensionPdf;
        set => SetProperty(ref _isEnableExclusionExtensionPdf, value);
    }

    /// <summary>
    /// 手動入力された除外拡張子文字列を保持するリソース
    /// </summary>
    private string _manuallyInputExcludeListString;
    
    /// <summary>
    /// 手動入力された除外拡張子文字列を保持するプロパティ
    /// </summary>
    public string ManuallyInputExcludeListString
    {
        // Starts as null rather than an empty string. The text is stored exactly as typed, with no
        // splitting, trimming or removal of entries that repeat the fixed flags above.
        get => _manuallyInputExcludeListString;
        set => SetProperty(ref _manuallyInputExcludeListString, value);
    }

    /// <summary>
    /// 非表示属性が付与されているフォルダおよびファイルをアップロードするかどうかを表すフラグ
    /// </summary>
    private bool _isEnableHiddenObjectUpload;

    /// <summary>
    /// 非表示属性が付与されているフォルダおよびファイルをアップロードするかどうかを表すフラグ
    /// </summary>
    public bool IsEnableHiddenObjectUpload
    {
        // This property has the same name as BackupPreferenceModel.IsEnableHiddenObjectUpload but
        // its own field, so setting one does not change the other.
        get => _isEnableHiddenObjectUpload;
        set => SetProperty(ref _isEnableHiddenObjectUpload, value);
    }
}
