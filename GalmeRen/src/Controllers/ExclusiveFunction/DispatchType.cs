namespace GalmeRen.Controllers.ExclusiveFunction;

/// <summary>
/// 列挙タスクのディスパッチ先
/// </summary>
public enum DispatchType
{
    /// <summary>
    /// RD側処理
    /// </summary>
    ForHeavyWeightTask,

    /// <summary>
    /// ローカル側MDE処理
    /// </summary>
    ForLightWeightTask
}
