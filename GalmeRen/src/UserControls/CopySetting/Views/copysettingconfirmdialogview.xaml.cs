/*
 * Code-behind for the copy-setting confirmation dialog view; its constructor only loads the layout
 * defined in XAML.
 */
namespace GalmeRen.UserControls.CopySetting.Views
{
    /// <summary>
    /// copysettingconfirmdialogview.xaml の相互作用ロジック
    /// </summary>
    public partial class CopySettingConfirmDialogView
    {
        public CopySettingConfirmDialogView()
        {
            InitializeComponent();
        }
    }
}
