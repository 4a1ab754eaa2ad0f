/*
 * Code-behind for the network drive restore dialog view: it builds the XAML-defined control and
 * pushes each password box change into the restore view model's Password, ignoring the change when
 * the DataContext is of another type.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeRen.UserControls.NetworkDriveRestoreDialog.ViewModels;

namespace GalmeRen.UserControls.NetworkDriveRestoreDialog.Views
{
    /// <summary>
    /// NetworkDriveRestoreDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class NetworkDriveRestoreDialogView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NetworkDriveRestoreDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox はバインドできないので、入力をビューモデルの Password に渡す
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is NetworkDriveRestoreDialogViewModel viewModel) viewModel.Password.Value = PasswordBox.Password;
        }
    }
}
