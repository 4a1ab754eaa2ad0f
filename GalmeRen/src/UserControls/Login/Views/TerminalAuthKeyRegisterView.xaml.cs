/*
 * Code-behind for the terminal authentication key registration view, which only loads its XAML
 * layout.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.Login.Views
{
    /// <summary>
    /// TerminalAuthKeyRegisterView.xaml の相互作用ロジック
    /// </summary>
    public partial class TerminalAuthKeyRegisterView : UserControl
    {
        public TerminalAuthKeyRegisterView()
        {
            InitializeComponent();
        }
    }
}
