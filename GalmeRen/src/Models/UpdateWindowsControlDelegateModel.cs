/*
 * A plain holder whose action field stays null until a caller assigns it.
 */
namespace GalmeRen.Models
{
    /// <summary>
    /// モーダルウィンドウからUpdateWindowsControl()を呼び出すためのデリゲート
    /// </summary>
    public class UpdateWindowsControlDelegateModel
    {
        public System.Action UpdateWindowsControlAction;
    }
}
