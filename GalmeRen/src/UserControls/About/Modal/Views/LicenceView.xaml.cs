/*
 * Code-behind for the licence view that sets up its WebView2 control with a user data folder under
 * the app's local file directory. The constructor starts initialisation without awaiting it, so
 * the browser core becomes ready some time after the view is built.
 */
using System.IO;
using GalmeRen.Core.Const;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace GalmeRen.UserControls.About.Modal.Views {
    /// <summary>
    /// Interaction logic for LicenceView.xaml
    /// </summary>
    public partial class LicenceView {
        public LicenceView() {
            InitializeComponent();
            _WebView2Initialize();
        }

        private async void _WebView2Initialize() {
            //[my]文字化けする可能性があるので、フルパスを'CacheFolderPath'に渡している。
            //後、設定ファイルやキャッシュ、cookie等を保存するゴミファイルを、アプリケーション自身が持つフォルダ（サンドボックスを無視して）に突っ込むのを避けるために、ディレクトリを指定している。
            string basepath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, "WebView2Cache");
            CoreWebView2Environment webView2Environment = await CoreWebView2Environment.CreateAsync(null, basepath, null);
            await licenceWebView.EnsureCoreWebView2Async(webView2Environment);
        }
    }
}
