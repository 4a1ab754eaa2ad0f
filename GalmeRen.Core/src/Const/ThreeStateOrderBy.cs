namespace GalmeRen.Core.Const;

/// <summary>
/// 汎用的な並べ替えを表わす列挙型。
/// </summary>
public enum ThreeStateOrderBy
{
    /// <summary>
    /// None is zero and means no sort order is applied.
    /// </summary>
    None,

    /// <summary>
    /// 昇順。
    /// </summary>
    Ascending,

    /// <summary>
    /// 降順。
    /// </summary>
    Descending,
}
