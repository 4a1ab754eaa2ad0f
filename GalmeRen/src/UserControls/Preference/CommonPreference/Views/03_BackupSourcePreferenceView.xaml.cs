using System.Windows.Controls;

namespace GalmeRen.UserControls.Preference.CommonPreference.Views;

/// <summary>
/// BackupSourcePreferenceView.xaml の相互作用ロジック
/// </summary>
public partial class BackupSourcePreferenceView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BackupSourcePreferenceView"/> class.
    /// </summary>
    public BackupSourcePreferenceView()
    {
        // InitializeComponent builds the tree from the markup; named elements are null until it
        // returns.
        InitializeComponent();
    }
}
