/*
 * Hosts the user-policy page in a WebView2 control, first creating a WebView2 environment whose
 * user data folder sits under the app's local file base directory and then initializing the
 * control's core with it.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using Microsoft.Web.WebView2.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace GalmeRen.UserControls.Userpolicy.Views
{
    /// <summary>
    /// UserpolicyView.xaml の相互作用ロジック
    /// </summary>
    public partial class UserpolicyView : UserControl
    {
        public UserpolicyView()
        {
            InitializeComponent();
            // This is an async void call, so the constructor returns before the environment and
            // core exist.
            _WebView2Initialize();          
        }

        /// <summary>
        /// WebView2の初期化.
        /// </summary>
        private async void _WebView2Initialize()
        {
            string basepath = System.IO.Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, "WebView2Cache");
            var webView2Environment = await CoreWebView2Environment.CreateAsync(null, basepath, null);

            await userpolicyWebView.EnsureCoreWebView2Async(webView2Environment);
        }
    }
}
