/*
 * Code-behind for the download progress dialog view. Its constructor only loads the XAML-defined
 * layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.Download.Views
{
    /// <summary>
    /// DownloadProgressDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class DownloadProgressDialogView : UserControl
    {
        public DownloadProgressDialogView()
        {
            InitializeComponent();
        }
    }
}
