/*
 * Code-behind for the progress ring view; the constructor only builds its XAML-defined layout.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.ProgressRing.Views {
    /// <summary>
    /// ProgressRingView.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressRingView : UserControl {
        public ProgressRingView() {
            InitializeComponent();
        }
    }
}
