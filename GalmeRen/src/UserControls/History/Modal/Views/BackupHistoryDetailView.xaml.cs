/*
 * Code-behind that only loads the XAML layout of the backup history detail modal.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.History.Modal.Views;

/// <summary>
/// BackupHistoryDetailView.xaml の相互作用ロジック
/// </summary>
public partial class BackupHistoryDetailView : UserControl
{
    public BackupHistoryDetailView()
    {
        InitializeComponent();
    }
}
