/*
 * Code-behind for the sync-folder dialog view; the constructor only runs InitializeComponent to
 * create the controls declared in XAML.
 */
using GalmeRen.UserControls.SyncFolder.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.SyncFolder.Views
{
    /// <summary>
    /// SyncFolderDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class SyncFolderDialogView : UserControl
    {
        public SyncFolderDialogView()
        {
            InitializeComponent();
        }

    }
}
