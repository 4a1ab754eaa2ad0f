/*
 * Code-behind for TopicPathItemView; its constructor does nothing beyond loading the XAML via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.FolderList.Views
{
    /// <summary>
    /// TopicPathItemView.xaml の相互作用ロジック
    /// </summary>
    public partial class TopicPathItemView : UserControl
    {
        public TopicPathItemView()
        {
            InitializeComponent();
        }

    }
}
