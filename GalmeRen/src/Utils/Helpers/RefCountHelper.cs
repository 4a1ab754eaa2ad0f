using System.Reactive.Disposables;
using Reactive.Bindings;

namespace GalmeRen.Utils.Helpers;

/// <summary>
/// 参照カウント付きのフラグ。1 つ以上のスコープが上げている間 Value が true
/// </summary>
public class RefCountBool
{
    private int _count;

    public bool Value => Volatile.Read(ref _count) > 0;

    public void Increment() => Interlocked.Increment(ref _count);

    public void Decrement() => Interlocked.Decrement(ref _count);
}

/// <summary>
/// スコープの間 RefCountBool を上げておく
/// </summary>
public sealed class ScopedRefCountBool : IDisposable
{
    private RefCountBool _target;

    public ScopedRefCountBool(RefCountBool target)
    {
        _target = target;
        target.Increment();
    }

    public void Dispose() => Interlocked.Exchange(ref _target, null)?.Decrement();
}

/// <summary>
/// 参照カウントが 0 でない間、プロパティを待機時の値の逆にしておく
/// </summary>
public class RefCountToggleSetter
{
    private readonly ReactivePropertySlim<bool> _target;
    private readonly bool _idleValue;
    private int _count;

    public RefCountToggleSetter(ReactivePropertySlim<bool> target, bool idleValue)
    {
        _target = target;
        _idleValue = idleValue;
    }

    public void Increment()
    {
        lock (this)
        {
            if (_count++ == 0) _target.Value = !_idleValue;
        }
    }

    public void Decrement()
    {
        lock (this)
        {
            if (--_count == 0) _target.Value = _idleValue;
        }
    }
}

/// <summary>
/// スコープの間 RefCountToggleSetter のカウントを上げておく
/// </summary>
public sealed class ScopedRefCount : IDisposable
{
    private RefCountToggleSetter _setter;

    public ScopedRefCount(RefCountToggleSetter setter)
    {
        _setter = setter;
        setter.Increment();
    }

    public void Dispose() => Interlocked.Exchange(ref _setter, null)?.Decrement();
}

/// <summary>
/// スコープの間だけプロパティを切り替える。FalseToTrue はスコープ中 false、抜けると true
/// </summary>
public static class ToggleHelper
{
    public static IDisposable FalseToTrue(ReactivePropertySlim<bool> target) => Set(target, false);

    public static IDisposable TrueToFalse(ReactivePropertySlim<bool> target) => Set(target, true);

    private static IDisposable Set(ReactivePropertySlim<bool> target, bool during)
    {
        target.Value = during;
        return Disposable.Create(() => target.Value = !during);
    }
}
