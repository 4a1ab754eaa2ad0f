/*
 * Code-behind for a WPF user control; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace GalmeRen.Utils.Balloons.Views {
    /// <summary>
    /// TaskTrayBalloonView.xaml の相互作用ロジック
    /// </summary>
    public partial class TaskTrayBalloonView : UserControl {
        public TaskTrayBalloonView() {
            InitializeComponent();
        }
    }
}
