/*
 * Copies the password typed into the view's PasswordBox into the Password value of its
 * RestorePointSelectorDialogViewModel on every change. If DataContext is null or of another type,
 * the input is not copied.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeRen.UserControls.Restore.ViewModels;

namespace GalmeRen.UserControls.Restore.Views
{
    /// <summary>
    /// RestorePointSelectorDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class RestorePointSelectorDialogView : UserControl
    {
        public RestorePointSelectorDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox はバインドできないので、入力をビューモデルの Password に渡す
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is RestorePointSelectorDialogViewModel viewModel) viewModel.Password.Value = PasswordBox.Password;
        }
    }
}
