using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.CommonPreference.Views;

/// <summary>
/// OldToolInheritPreferenceView.xaml の相互作用ロジック
/// </summary>
public partial class OldToolInheritPreferenceView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OldToolInheritPreferenceView"/> class.
    /// </summary>
    public OldToolInheritPreferenceView()
    {
        // InitializeComponent builds the view from markup; the System.Windows import is not used
        // in this file.
        InitializeComponent();
    }
}
