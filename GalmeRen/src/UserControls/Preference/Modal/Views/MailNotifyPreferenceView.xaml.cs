/*
 * Code-behind for the mail notification modal view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.Modal.Views;

public partial class MailNotifyPreferenceView : UserControl
{
    public MailNotifyPreferenceView()
    {
        InitializeComponent();
    }
}
