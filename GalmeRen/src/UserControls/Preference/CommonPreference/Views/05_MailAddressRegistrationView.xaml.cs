using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.CommonPreference.Views;

/// <summary>
/// MailAddressRegistrationView.xaml の相互作用ロジック
/// </summary>
public partial class MailAddressRegistrationView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MailAddressRegistrationView"/> class.
    /// </summary>
    public MailAddressRegistrationView()
    {
        // InitializeComponent loads the markup; no other setup happens in this constructor.
        InitializeComponent();
    }
}
