/*
 * Code-behind for a window that only loads its XAML component.
 */
namespace GalmeRen.Views {
    public partial class FileDetailWindow {
        public FileDetailWindow() {
            InitializeComponent();
        }
    }
}
