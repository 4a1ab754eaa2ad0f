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
    /// FolderView.xaml の相互作用ロジック
    /// </summary>
    public partial class FolderView : UserControl
    {
        public FolderView()
        {
            InitializeComponent();
        }
    }
}
