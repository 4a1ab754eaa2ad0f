
namespace GalmeRen.Utils.Delegates
{
    /// <summary>
    /// モーダルオープンクローズ要求デリゲート
    /// </summary>
    /// <param name="willOpen">処理要求子がtrue時にオープン、false時にクローズを要求</param>
    public delegate void ModalDelegate(bool willOpen);
}
