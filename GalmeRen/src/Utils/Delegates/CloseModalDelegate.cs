namespace GalmeRen.Utils.Delegates;

/// <summary>
/// モーダル（半透明）レイヤーを閉じるコマンドのデリゲート
/// </summary>
public delegate void CloseModalDelegate();
