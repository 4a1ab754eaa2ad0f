/*
 * Code-behind for the About view; the constructor only loads its XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.About.Views
{
    /// <summary>
    /// AboutView.xaml の相互作用ロジック
    /// </summary>
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
