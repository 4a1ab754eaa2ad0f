namespace GalmeRen.Core.Const;

/// <summary>
/// 旧FA安全保管庫の継承状態を表わす
/// </summary>

public enum OldToolInherit
{
    /// <summary>
    /// 継承する
    /// </summary>
    Inheriting,

    /// <summary>
    /// 継承しない
    /// </summary>
    NotInferit
}
