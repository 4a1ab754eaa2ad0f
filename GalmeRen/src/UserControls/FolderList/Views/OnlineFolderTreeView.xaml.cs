/*
 * Code-behind for OnlineFolderTreeView; it only loads the control's XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.FolderList.Views
{
    /// <summary>
    /// OnlineFolderTreeView.xaml の相互作用ロジック
    /// </summary>
    public partial class OnlineFolderTreeView : UserControl
    {
        public OnlineFolderTreeView()
        {
            InitializeComponent();
        }


    }
}
