using System.Windows;

namespace GalmeRen.Utils.Styles.CommonStyle {
    /// <summary>
    /// xaml の相互作用ロジック
    /// </summary>
    public class xaml: ResourceDictionary
    {
        /// <summary>
        /// Code-behind for a resource dictionary, with no logic beyond the base constructor.
        /// </summary>
        public xaml() {
        }
    }
}
