/*
 * Extends the non-generic IComparer with a sort direction, so one comparer can order a column
 * either way.
 */
using GalmeRen.API.Models.FileSystemObject;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalmeRen.Utils.Behaviors;

/// <summary>
/// 列要素別カスタムソートのインターフェイス
/// </summary>
public interface ICustomSorter : IComparer
{
    ListSortDirection SortDirection { get; set; }
}
