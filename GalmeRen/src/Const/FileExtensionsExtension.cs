/*
 * Turns a FileExtensions value into the text of its DescriptionAttribute, either whole through
 * GetDescription or with its first character cut off; the controller below compares that text with
 * FileInfo.Extension and splices it into zip entry paths.
 */
using GalmeRen.Const;
using GalmeRen.Core.Extensions;
using System.ComponentModel;

namespace GalmeRen.Const;

/// <summary>
/// 拡張子の拡張メソッド
/// </summary>
internal static class FileExtensionsExtension
{
    /// <summary>
    /// 拡張子の値を取得する
    /// </summary>
    /// <param name="extensions"></param>
    /// <returns></returns>
    public static string GetName(this FileExtensions extensions) => extensions.GetDescription();

    /// <summary>
    /// 先頭のピリオドを除いた拡張子の値を取得する
    /// </summary>
    /// <param name="extensions"></param>
    /// <returns></returns>
    public static string GetNameExcludePeriod(this FileExtensions extensions)
    {
        // The value must be a single named member that carries a Description, or info[0] or
        // attributes[0] throws. Remove(0, 1) drops only the first character, so a description such
        // as ".msg" yields "msg".
        System.Reflection.MemberInfo[] info = extensions.GetType().GetMember(extensions.ToString());
        var attributes = info[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
        string description = ((DescriptionAttribute)attributes[0]).Description;
        return description.Remove(0, 1);
    }
}
