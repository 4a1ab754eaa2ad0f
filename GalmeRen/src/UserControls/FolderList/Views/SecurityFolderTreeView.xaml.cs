/*
 * Code-behind for SecurityFolderTreeView; the constructor only loads the XAML markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.FolderList.Views
{
    /// <summary>
    /// SecurityFolderTreeView.xaml の相互作用ロジック
    /// </summary>
    public partial class SecurityFolderTreeView : UserControl
    {
        public SecurityFolderTreeView()
        {
            InitializeComponent();            
        }
    }
}
