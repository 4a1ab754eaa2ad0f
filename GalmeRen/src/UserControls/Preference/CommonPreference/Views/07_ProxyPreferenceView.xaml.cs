using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.CommonPreference.Views;

/// <summary>
/// ProxyPreferenceView.xaml の相互作用ロジック
/// </summary>
public partial class ProxyPreferenceView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ProxyPreferenceView"/> class.
    /// </summary>
    public ProxyPreferenceView()
    {
        // InitializeComponent must run before any code touches the controls named in the markup.
        InitializeComponent();
    }
}
