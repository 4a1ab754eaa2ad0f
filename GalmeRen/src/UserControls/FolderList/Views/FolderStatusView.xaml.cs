using System.Windows.Controls;

namespace GalmeRen.UserControls.FolderList.Views
{
    /// <summary>
    /// FolderStatusView.xaml の相互作用ロジック
    /// </summary>
    public partial class FolderStatusView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FolderStatusView()
        {
            // Loads FolderStatusView.xaml; named elements are unset until this call returns.
            InitializeComponent();
        }
    }
}
