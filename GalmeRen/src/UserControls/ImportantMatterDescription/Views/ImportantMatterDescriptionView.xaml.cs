/*
 * Hosts a WebView2 control for the important matter description HTML. Setup starts from the
 * constructor and gives WebView2 its own cache folder under the app's local base directory.
 */
using GalmeRen.Core.Const;
using GalmeRen.UserControls.ImportantMatterDescription.ViewModels;
using Microsoft.Web.WebView2.Core;
using System.IO;
using System.Windows.Controls;

namespace GalmeRen.UserControls.ImportantMatterDescription.Views
{
    /// <summary>
    /// ImportantMatterDescriptionView.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportantMatterDescriptionView : UserControl
    {
        public ImportantMatterDescriptionView()
        {
            InitializeComponent();
            // Called without await, so the constructor returns before WebView2 has finished
            // initializing.
            _WebView2Initialize();
        }

        /// <summary>
        /// 重要事項説明書をHTMLファイルで読み込むために、WebView2の初期化処理
        /// </summary>
        private async void _WebView2Initialize()
        {
            string basepath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, "WebView2Cache");
            // The second argument is the user data folder. The nulls select the default browser
            // runtime and default options.
            var webView2Environment = await CoreWebView2Environment.CreateAsync(null, basepath, null);
            await importantMatterDescriptionWebView.EnsureCoreWebView2Async(webView2Environment);
        }
    }
}
