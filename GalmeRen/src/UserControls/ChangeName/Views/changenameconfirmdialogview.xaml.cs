/*
 * Code-behind for the name-change confirmation dialog view; its constructor only loads the layout
 * defined in XAML.
 */
namespace GalmeRen.UserControls.ChangeName.Views
{
    /// <summary>
    /// ChangeNameConfirmDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class ChangeNameConfirmDialogView
    {
        public ChangeNameConfirmDialogView()
        {
            InitializeComponent();
        }
    }
}
