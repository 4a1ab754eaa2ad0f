/*
 * Code-behind for the login view that copies the view model's Password into the PasswordBox and
 * copies edits in the box back to it.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeRen.UserControls.Login.ViewModels;

namespace GalmeRen.UserControls.Login.Views
{
    /// <summary>
    /// LoginView.xaml の相互作用ロジック
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
            // PasswordBox はバインドできないため、ビューモデルのパスワードと双方向に写す
            DependencyPropertyChangedEventHandler subscribePassword = (_, _) =>
            {
                if (DataContext is LoginViewModel vm)
                {
                    // Null becomes an empty string, and the box is written only when it differs,
                    // so the PasswordChanged this raises does not push the same value back.
                    vm.Password.Subscribe(x => { if (PasswordBox.Password != (x ?? string.Empty)) PasswordBox.Password = x ?? string.Empty; });
                }
            };
            DataContextChanged += subscribePassword;
            // AutoWireViewModel は InitializeComponent の中で DataContext を設定するので、設定済みのビューモデルにも購読する
            subscribePassword(this, default);
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // This check keeps a value that just came from the view model from being assigned to
            // it again.
            if (DataContext is LoginViewModel vm && vm.Password.Value != PasswordBox.Password)
            {
                vm.Password.Value = PasswordBox.Password;
            }
        }
    }
}
