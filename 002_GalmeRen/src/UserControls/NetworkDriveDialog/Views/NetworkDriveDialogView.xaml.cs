using System.Windows.Controls;

namespace GalmeRen.UserControls.NetworkDriveDialog.Views
{
    /// <summary>
    /// NetworkDriveDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class NetworkDriveDialogView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NetworkDriveDialogView()
        {
            // Loads the XAML-defined content, including the merged notification theme resources.
            InitializeComponent();
        }
    }
}
