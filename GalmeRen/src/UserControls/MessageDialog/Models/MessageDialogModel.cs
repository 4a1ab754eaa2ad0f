/*
 * Holds the state of a message dialog (title, icon image, message text, the "do not show again"
 * checkbox state and the button layout) as change-notifying properties. Each setter goes through
 * Prism's SetProperty, so PropertyChanged is raised only when the new value differs from the
 * stored one. The view models in this document push their reactive property values into an
 * instance of this class through subscriptions. Nothing here reads other state or requires the
 * properties to be assigned in any order.
 */
using System.Windows.Media.Imaging;
using Prism.Mvvm;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;

namespace GalmeRen.UserControls.MessageDialog.Models
{
    /// <summary>
    /// メッセージダイアログモデル
    /// </summary>
    public class MessageDialogModel : BindableBase
    {
        /// <summary>
        /// システム内変数: ダイアログのタイトル
        /// </summary>
        string _title;
        /// <summary>
        /// システム内変数: インフォメーションアイコン画像
        /// </summary>
        BitmapSource _iconImage;
        /// <summary>
        /// システム内変数: メッセージ
        /// </summary>
        string _message;
        /// <summary>
        /// システム内変数: チェックボックスが選択されているかどうか
        /// </summary>
        bool _isAcceptedDoNotShow;
        /// <summary>
        /// システム内変数: ダイアログタイプ
        /// </summary>
        DialogButtonType _type;

        /// <summary>
        /// ダイアログのタイトル
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // SetProperty compares the new value with the current field using the default
                // equality comparer, so assigning the same title again raises no notification.
                SetProperty(ref _title, value);
            }
        }

        /// <summary>
        /// インフォメーションアイコン画像
        /// </summary>
        public BitmapSource IconImage
        {
            get
            {
                return _iconImage;
            }
            set
            {
                SetProperty(ref _iconImage, value);
            }
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                SetProperty(ref _message, value);
            }
        }

        /// <summary>
        /// チェックボックスが選択されているかどうか
        /// </summary>
        public bool IsAcceptedDoNotShow
        {
            get
            {
                return _isAcceptedDoNotShow;
            }
            set
            {
                // This mirrors the checkbox only. MessageDialogViewModel reads its own reactive
                // property, not this one, when it decides whether to save the message ID.
                SetProperty(ref _isAcceptedDoNotShow, value);
            }
        }

        /// <summary>
        /// ボタンのタイプ
        /// </summary>
        public DialogButtonType Type
        {
            get
            {
                return _type;
            }
            set
            {
                SetProperty(ref _type, value);
            }
        }
    }
}
