namespace GalmeRen.Core.Utils;

/// <summary>
/// スレッド（Dispatcherを持つかどうか）を抽象化する
/// </summary>

public interface IDispatchTarget
{
    /// <summary>
    /// 処理を渡す
    /// </summary>
    /// <param name="action">処理内容</param>
    public void DispatchAction(Action action);
}
