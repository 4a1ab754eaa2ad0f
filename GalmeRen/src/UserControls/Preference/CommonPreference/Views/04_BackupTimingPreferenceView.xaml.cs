using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.CommonPreference.Views;

/// <summary>
/// BackupTimingPreferenceView.xaml の相互作用ロジック
/// </summary>
public partial class BackupTimingPreferenceView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BackupTimingPreferenceView"/> class.
    /// </summary>
    public BackupTimingPreferenceView()
    {
        // InitializeComponent must run first so that controls declared in the markup exist.
        InitializeComponent();
    }
}
