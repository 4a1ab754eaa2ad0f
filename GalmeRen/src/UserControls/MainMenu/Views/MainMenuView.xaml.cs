/*
 * Code-behind for the main menu view; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace GalmeRen.UserControls.MainMenu.Views;

public partial class MainMenuView : UserControl
{
    public MainMenuView()
    {
        InitializeComponent();
    }
}
