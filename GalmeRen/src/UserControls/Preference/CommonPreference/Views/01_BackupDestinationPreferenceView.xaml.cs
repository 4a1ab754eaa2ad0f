using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.CommonPreference.Views;

/// <summary>
/// BackupDestinationPreferenceView.xaml の相互作用ロジック
/// </summary>
public partial class BackupDestinationPreferenceView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BackupDestinationPreferenceView"/> class.
    /// </summary>
    public BackupDestinationPreferenceView()
    {
        // InitializeComponent loads the markup and must run before any named control in this view
        // is accessed.
        InitializeComponent();
    }
}
