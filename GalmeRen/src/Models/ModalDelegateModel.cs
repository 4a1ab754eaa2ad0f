/*
 * Bundles the delegates for opening and closing a modal window so they can be passed around as one
 * object.
 */
using GalmeRen.Utils.Delegates;

namespace GalmeRen.Models
{
    public class ModalDelegateModel
    {
        /// <summary>
        /// モーダルウィンドウを表示の要求をするデリゲート
        /// </summary>
        public ModalDelegate ModalDelegate { get; set; }
        /// <summary>
        /// モーダルウィンドウを閉じる要求をするデリゲート
        /// </summary>
        public CloseModalDelegate CloseModalDelegate { get; set; }
    }
}
