/*
 * Code-behind for the create-folder confirmation dialog view; its constructor only loads the
 * layout defined in XAML.
 */
namespace GalmeRen.UserControls.CreateFolder.Views
{
    /// <summary>
    /// createfolderconfirmdialogview.xaml の相互作用ロジック
    /// </summary>
    public partial class CreateFolderConfirmDialogView
    {
        public CreateFolderConfirmDialogView()
        {
            InitializeComponent();
        }
    }
}
