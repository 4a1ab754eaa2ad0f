/*
 * Holds a start and end DateTime pair serialized by MessagePack under string keys, and copies both
 * values from another instance; the object overload throws InvalidCastException for null or any
 * non-ActiveTimeModel argument.
 */
using MessagePack;
using System;
using System.Linq;
using GalmeRen.Core.Utils;

namespace GalmeRen.Core.Models;
/// <summary>
/// サービス利用有効期限モデル
/// </summary>
[MessagePackObject]
public record ActiveTimeModel : ICopyable, ICopyable<ActiveTimeModel>
{
    /// <summary>
    /// 開始日
    /// </summary>
    [Key("StartingAt")]
    public DateTime StartingAt { get; set; }

    /// <summary>
    /// 終了日
    /// </summary>
    [Key("EndedAt")]
    public DateTime EndedAt { get; set; }

    public void Copy(object from)
    {
        Copy(from as ActiveTimeModel ?? throw new InvalidCastException());
    }

    public void Copy(ActiveTimeModel from)
    {
        StartingAt = from.StartingAt;
        EndedAt = from.EndedAt;
    }
}
