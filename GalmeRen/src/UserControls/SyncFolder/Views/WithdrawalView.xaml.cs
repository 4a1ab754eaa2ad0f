/*
 * Code-behind for the withdrawal view; its constructor just calls InitializeComponent to load the
 * user control from XAML.
 */
using GalmeRen.UserControls.SyncFolder.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.SyncFolder.Views
{
    /// <summary>
    /// WithdrawalView.xaml の相互作用ロジック
    /// </summary>
    public partial class WithdrawalView : UserControl
    {
        public WithdrawalView()
        {
            InitializeComponent();
        }
    }
}
