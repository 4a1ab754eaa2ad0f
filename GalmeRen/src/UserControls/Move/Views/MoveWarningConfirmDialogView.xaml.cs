/*
 * Code-behind for the move confirmation dialog view; its constructor only loads the layout defined
 * in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.Move.Views
{
    /// <summary>
    /// 移動確認ダイアログ
    /// </summary>
    public partial class MoveWarningConfirmDialogView : UserControl
    {
        /// <summary>
        /// システム内メソッド: コンストラクタ
        /// </summary>
        public MoveWarningConfirmDialogView()
        {
            InitializeComponent();
        }
    }
}
