/*
 * Code-behind for the notification preference view; the constructor only builds its XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.Views {
    /// <summary>
    /// NotifyPreferenceView.xaml の相互作用ロジック
    /// </summary>
    public partial class NotifyPreferenceView : UserControl {
        public NotifyPreferenceView() {
            InitializeComponent();
        }
    }
}
