/*
 * Code-behind for the network drive dialog view: it builds the XAML-defined control and, on each
 * password box change, copies the typed text into the view model's Password, provided the
 * DataContext is that view model.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeRen.UserControls.NetworkDriveDialog.ViewModels;

namespace GalmeRen.UserControls.NetworkDriveDialog.Views
{
    /// <summary>
    /// NetworkDriveDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class NetworkDriveDialogView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NetworkDriveDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox はバインドできないので、入力をビューモデルの Password に渡す
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is NetworkDriveDialogViewModel viewModel) viewModel.Password.Value = PasswordBox.Password;
        }
    }
}
