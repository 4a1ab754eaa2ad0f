/*
 * Code-behind for a WPF user control whose constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.Delete.Views
{
    public partial class DeleteConfirmDialogView : UserControl
    {
        public DeleteConfirmDialogView()
        {
            InitializeComponent();
        }
    }
}
