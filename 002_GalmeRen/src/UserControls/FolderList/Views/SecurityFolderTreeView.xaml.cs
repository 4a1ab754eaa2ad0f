using System.Windows;
using System.Windows.Controls;
using GalmeRen.UserControls.FolderList.ViewModels;

namespace GalmeRen.UserControls.FolderList.Views
{
    /// <summary>
    /// SecurityFolderTreeView.xaml の相互作用ロジック
    /// </summary>
    public partial class SecurityFolderTreeView : UserControl
    {
        /// <summary>
        /// 選択、ドラッグ、メニューはバインドしたビューモデルが行う。ここでは選択要求（FolderToShowAndSelect）を受けて
        /// 親を展開し、対象を選択状態にする（TreeView の SelectedItemChanged がビューモデルへ届く）
        /// </summary>
        public SecurityFolderTreeView()
        {
            InitializeComponent();
            DataContextChanged += (_, e) =>
            {
                if (e.NewValue is not AbstructFolderTreeViewModel viewModel) return;
                var request = viewModel.NodeSelectionManager.FolderToShowAndSelect;
                request.Subscribe(folder =>
                {
                    if (folder == null) return;
                    for (var parent = folder.Parent; parent != null; parent = parent.Parent) parent.IsExpanded.Value = true;
                    folder.IsSelected.Value = true;
                    // 要求は一度で消費する（同じフォルダーへの次の要求も届くように）
                    request.Value = null;
                });
            };
        }
    }
}
