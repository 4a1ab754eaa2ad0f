/*
 * Code-behind for the delete view; the constructor only calls InitializeComponent to build the
 * controls declared in XAML.
 */
using GalmeRen.UserControls.SyncFolder.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.SyncFolder.Views
{
    /// <summary>
    /// DeleteView.xaml の相互作用ロジック
    /// </summary>
    public partial class DeleteView : UserControl
    {
        public DeleteView()
        {
            InitializeComponent();
        }
    }
}
