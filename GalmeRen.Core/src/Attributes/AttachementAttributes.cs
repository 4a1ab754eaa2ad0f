using System;

namespace GalmeRen.Core.Attributes;

/// <summary>
/// CSV出力時に利用する Header属性クラス.
/// </summary>
public class CSVHeaderAttribute : Attribute
{
    /// <summary>
    /// Order（出力順）を直接取得/セットする.
    /// </summary>
    public int Order { get; set; }

    /// <summary>
    /// CSV出力のHeader文字列を直接取得/セットする.
    /// </summary>
    public string HeaderName { get; set; }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="order">出力順</param>
    /// <param name="headerName">CSV出力のHeader文字列</param>
    public CSVHeaderAttribute(int order, string headerName)
    {
        // Order is stored as given; nothing here checks it for range or duplicates, so callers
        // decide how ties sort.
        Order = order;
        HeaderName = headerName;
    }
}

/// <summary>
/// CSV出力時に利用する IgnoreAttribute クラス.
/// </summary>
public class CSVIgnore : Attribute
{
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public CSVIgnore()
    {
    }
}
