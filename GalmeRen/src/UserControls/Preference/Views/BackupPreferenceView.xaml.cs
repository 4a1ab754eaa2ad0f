/*
 * Code-behind for the backup preference view; its constructor only builds the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.Views {
    /// <summary>
    /// BackupPreferenceView.xaml の相互作用ロジック
    /// </summary>
    public partial class BackupPreferenceView : UserControl {
        public BackupPreferenceView() {
            InitializeComponent();
        }
    }
}
