using System.Windows.Controls;

namespace GalmeRen.UserControls.NetworkDriveRestoreDialog.Views
{
    /// <summary>
    /// NetworkDriveRestoreDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class NetworkDriveRestoreDialogView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NetworkDriveRestoreDialogView()
        {
            // Loads the XAML-defined content for this dialog view.
            InitializeComponent();
        }
    }
}
