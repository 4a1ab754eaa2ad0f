/*
 * Code-behind for the setting-change confirmation view; the constructor only runs
 * InitializeComponent to load the XAML-declared user control.
 */
using GalmeRen.UserControls.SyncFolder.ViewModels;
using System.Windows.Controls;

namespace GalmeRen.UserControls.SyncFolder.Views
{
    /// <summary>
    /// SettingChangeConfirmView.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingChangeConfirmView : UserControl
    {
        public SettingChangeConfirmView()
        {
            InitializeComponent();
        }
    }
}
