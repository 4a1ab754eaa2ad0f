/*
 * Code-behind for the tool preference view; the constructor only builds its XAML-defined layout.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.Views {
    /// <summary>
    /// ToolPreferenceView.xaml の相互作用ロジック
    /// </summary>
    public partial class ToolPreferenceView : UserControl {
        public ToolPreferenceView() {
            InitializeComponent();
        }
    }
}
