/*
 * Code-behind for the download generation selector dialog view. Its constructor only loads the
 * XAML-defined layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.Download.Views
{
    /// <summary>
    /// DownloadGenerationSelectorDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class DownloadGenerationSelectorDialogView : UserControl
    {
        public DownloadGenerationSelectorDialogView()
        {
            InitializeComponent();
        }
    }
}
