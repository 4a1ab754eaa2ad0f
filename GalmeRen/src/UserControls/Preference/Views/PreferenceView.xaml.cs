/*
 * Code-behind for the main preference view; the constructor only builds its XAML-defined layout.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.Views {
    /// <summary>
    /// PreferenceView.xaml の相互作用ロジック
    /// </summary>
    public partial class PreferenceView : UserControl {
        public PreferenceView() {
            InitializeComponent();
        }
    }
}
