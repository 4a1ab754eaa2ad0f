using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.About.Views
{
    /// <summary>
    /// ToolInfoView.xaml の相互作用ロジック
    /// </summary>
    public partial class ToolInfoView : UserControl
    {
        /// <summary>
        /// Loads ToolInfoView.xaml; its bindings are served by ToolInfoViewModel.
        /// </summary>
        public ToolInfoView()
        {
            InitializeComponent();
        }
    }
}
