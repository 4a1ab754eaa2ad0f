/*
 * Code-behind for the add-member dialog view; its constructor only loads the XAML markup through
 * InitializeComponent.
 */
using GalmeRen.UserControls.SyncFolder.ViewModels;
using System.Windows.Controls;

namespace GalmeRen.UserControls.SyncFolder.Views
{
    /// <summary>
    /// AddMemberDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class AddMemberDialogView : UserControl
    {
        public AddMemberDialogView()
        {
            InitializeComponent();
        }
    }
}
