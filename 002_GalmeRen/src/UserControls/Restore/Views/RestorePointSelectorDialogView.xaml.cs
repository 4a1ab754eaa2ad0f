using System.Windows.Controls;

namespace GalmeRen.UserControls.Restore.Views
{
    /// <summary>
    /// RestorePointSelectorDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class RestorePointSelectorDialogView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the view has no logic of its own.
        /// </summary>
        public RestorePointSelectorDialogView()
        {
            InitializeComponent();
        }
    }
}
