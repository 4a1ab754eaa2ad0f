/*
 * Code-behind for a WPF user control; its constructor only loads the markup-defined layout.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.History.Views {
    /// <summary>
    /// 履歴画面
    /// </summary>
    public partial class RestoreHistoryView : UserControl {
        public RestoreHistoryView() {
            InitializeComponent();

        }
    }
}
