using System.Windows.Controls;

namespace GalmeRen.UserControls.Login.Views
{
    /// <summary>
    /// LoginView.xaml の相互作用ロジック
    /// </summary>
    public partial class LoginView : UserControl
    {
        /// <summary>
        /// Sign-in screen with no code-behind logic; the lock screen's back button returns here.
        /// </summary>
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
