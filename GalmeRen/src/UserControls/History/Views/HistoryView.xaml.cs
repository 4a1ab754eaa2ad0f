/*
 * Code-behind for a WPF user control; its constructor only loads the markup-defined layout.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.History.Views {
    /// <summary>
    /// HistoryView.xaml の相互作用ロジック
    /// </summary>
    public partial class HistoryView : UserControl{
        public HistoryView() {
            InitializeComponent();
        }
    }
}
