/*
 * Code-behind for the lock screen view, which only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.Login.Views
{
    /// <summary>
    /// LoginLockView.xaml の相互作用ロジック
    /// </summary>
    public partial class LoginLockView : UserControl
    {
        public LoginLockView()
        {
            InitializeComponent();
        }
    }
}
