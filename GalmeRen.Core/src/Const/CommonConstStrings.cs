namespace GalmeRen.Core.Const;

/// <summary>
/// 共通の文字列定数
/// </summary>
public static class CommonConstStrings
{
    /// <summary>
    /// CSV の区切り文字
    /// </summary>
    public const string COMMA = ",";
}
