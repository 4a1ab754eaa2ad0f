using Reactive.Bindings;

namespace GalmeRen.Utils.Helpers;

/// <summary>
/// 参照カウント付きのフラグ（カウントが1以上の間 true）
/// </summary>
public class RefCountBool
{
    private int count;

    /// <summary>
    /// 処理中のスコープが1つ以上あるか
    /// </summary>
    public bool Value => Volatile.Read(ref count) > 0;

    public void Increment() => Interlocked.Increment(ref count);

    public void Decrement() => Interlocked.Decrement(ref count);
}

/// <summary>
/// スコープの間だけ RefCountBool のカウントを上げる
/// </summary>
public sealed class ScopedRefCountBool : IDisposable
{
    private RefCountBool? target;

    public ScopedRefCountBool(RefCountBool target)
    {
        this.target = target;
        target.Increment();
    }

    public void Dispose() => Interlocked.Exchange(ref target, null)?.Decrement();
}

/// <summary>
/// 参照カウントが1以上の間だけ対象のプロパティを既定値の反対にする
/// </summary>
public class RefCountToggleSetter
{
    private readonly IReactiveProperty<bool> target;
    private readonly bool defaultValue;
    private int count;

    public RefCountToggleSetter(IReactiveProperty<bool> target, bool defaultValue)
    {
        this.target = target;
        this.defaultValue = defaultValue;
        target.Value = defaultValue;
    }

    public void Enter()
    {
        if (Interlocked.Increment(ref count) == 1) target.Value = !defaultValue;
    }

    public void Leave()
    {
        if (Interlocked.Decrement(ref count) == 0) target.Value = defaultValue;
    }
}

/// <summary>
/// スコープの間だけ RefCountToggleSetter のカウントを上げる
/// </summary>
public sealed class ScopedRefCount : IDisposable
{
    private RefCountToggleSetter? setter;

    public ScopedRefCount(RefCountToggleSetter setter)
    {
        this.setter = setter;
        setter.Enter();
    }

    public void Dispose() => Interlocked.Exchange(ref setter, null)?.Leave();
}

/// <summary>
/// スコープの間だけフラグを切り替え、抜けるときに戻す
/// </summary>
public static class ToggleHelper
{
    /// <summary>
    /// 今 false にし、スコープを抜けるときに true にする
    /// </summary>
    public static IDisposable FalseToTrue(IReactiveProperty<bool> target) => Toggle(target, false);

    /// <summary>
    /// 今 true にし、スコープを抜けるときに false にする
    /// </summary>
    public static IDisposable TrueToFalse(IReactiveProperty<bool> target) => Toggle(target, true);

    private static IDisposable Toggle(IReactiveProperty<bool> target, bool value)
    {
        target.Value = value;
        return System.Reactive.Disposables.Disposable.Create(() => target.Value = !value);
    }
}
