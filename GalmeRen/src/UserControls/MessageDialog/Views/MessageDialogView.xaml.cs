using System.Windows.Controls;

namespace GalmeRen.UserControls.MessageDialog.Views
{
    /// <summary>
    /// メッセージダイアログ
    /// </summary>
    public partial class MessageDialogView : UserControl
    {
        /// <summary>
        /// システム内メソッド: コンストラクタ
        /// </summary>
        public MessageDialogView()
        {
            // The bindings live in MessageDialogViewModel; this view only loads its markup.
            InitializeComponent();
        }
    }
}
