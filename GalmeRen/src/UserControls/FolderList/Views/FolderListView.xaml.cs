/*
 * Code-behind for a WPF UserControl; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeRen.UserControls.FolderList.Models;

namespace GalmeRen.UserControls.FolderList.Views
{
    /// <summary>
    /// FolderListView.xaml の相互作用ロジック
    /// </summary>
    public partial class FolderListView : UserControl
    {
        public FolderListView()
        {
            InitializeComponent();
        }
    }
}
