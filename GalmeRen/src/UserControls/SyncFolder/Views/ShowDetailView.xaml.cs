/*
 * Code-behind for the show-detail view; the constructor only calls InitializeComponent to load its
 * XAML markup.
 */
using GalmeRen.UserControls.SyncFolder.ViewModels;
using System.Windows.Controls;

namespace GalmeRen.UserControls.SyncFolder.Views
{
    /// <summary>
    /// ShowDetailView.xaml の相互作用ロジック
    /// </summary>
    public partial class ShowDetailView : UserControl
    {
        public ShowDetailView()
        {
            InitializeComponent();
        }
    }
}
