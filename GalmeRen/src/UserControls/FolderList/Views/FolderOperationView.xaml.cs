/*
 * Code-behind for a WPF UserControl with no logic of its own: the constructor only calls
 * InitializeComponent to build the layout declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeRen.UserControls.FolderList.Models;

namespace GalmeRen.UserControls.FolderList.Views
{
    /// <summary>
    /// FolderOperationView.xaml の相互作用ロジック
    /// </summary>
    public partial class FolderOperationView : UserControl
    {
        #region *** コンストラクタ ***

        /// <summary>
        /// 標準のコンストラクタ
        /// </summary>
        public FolderOperationView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
