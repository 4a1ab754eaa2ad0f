/*
 * Code-behind for the get-history dialog view; its constructor just runs InitializeComponent to
 * load the XAML-defined user control.
 */
using GalmeRen.UserControls.SyncFolder.ViewModels;
using System.Reactive.Linq;
using System.Windows.Controls;

namespace GalmeRen.UserControls.SyncFolder.Views
{
    /// <summary>
    /// GetHistoryDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class GetHistoryDialogView : UserControl
    {
        public GetHistoryDialogView()
        {
            InitializeComponent();
        }
    }
}
