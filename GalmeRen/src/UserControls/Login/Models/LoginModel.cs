/*
 * Holds the login screen's bindable state: the title, the credentials, whether the CAPTCHA area is
 * visible, and the CAPTCHA auth id, image URL and image id. Each setter goes through SetProperty,
 * which raises PropertyChanged only when the new value differs from the stored one.
 */
using Prism.Mvvm;

namespace GalmeRen.UserControls.Login.Models
{
    /// <summary>
    /// ログイン画面DTOクラス
    /// </summary>
    public class LoginModel : BindableBase
    {
        private string _title;
        private string _loginId;
        private string _password;
        /// <summary>
        /// Defaults to false, so the CAPTCHA area stays hidden until something sets it.
        /// </summary>
        private bool _isVisibleCaptchaArea;

        private string _captchaAuthId;
        private string _captchaUrl;
        private string _imageId;

        /// <summary>
        /// ログイン画面のタイトル
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        /// <summary>
        /// ログインID
        /// </summary>
        public string LoginId
        {
            get { return _loginId; }
            set { SetProperty(ref _loginId, value); }
        }

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        /// <summary>
        /// CAPTCHA画像表示領域の表示切替
        /// </summary>
        public bool IsVisibleCaptchaArea
        {
            get { return _isVisibleCaptchaArea; }
            set { SetProperty(ref _isVisibleCaptchaArea, value); }
        }

        /// <summary>
        /// CAPTCHA認証に利用するID
        /// </summary>
        public string CaptchaAuthId
        {
            get { return _captchaAuthId; }
            set { SetProperty(ref _captchaAuthId, value); }
        }

        /// <summary>
        /// CAPTCHA画像のURL
        /// </summary>
        public string CaptchaUrl
        {
            get { return _captchaUrl; }
            set { SetProperty(ref _captchaUrl, value); }
        }

        /// <summary>
        /// CAPTCHA画像ID
        /// </summary>
        public string ImageId
        {
            get { return _imageId; }
            set { SetProperty(ref _imageId, value); }
        }

		/// <summary>
		/// Leaves every string null and the CAPTCHA area hidden.
		/// </summary>
		public LoginModel() { }
		/// <summary>
		/// Assigns through the properties so SetProperty runs, but no handler can be attached yet
		/// during construction, so nothing observes these first changes.
		/// </summary>
		public LoginModel(string loginId, string password)
		{
			LoginId = loginId;
			Password = password;
		}
    }
}
