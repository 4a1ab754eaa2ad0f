/*
 * Header strip code-behind. It exposes the signed-in user name, the authentication type and a
 * debug build label as dependency properties for the XAML to bind to. It also has a flag that is
 * false when the app runs in API mode, used for showing the authentication type.
 */
using System.Windows;
using GalmeRen.API.Const;
using GalmeRen.Const;
using GalmeRen.Core.Const;

namespace GalmeRen.Utils.Controls
{
    /// <summary>
    /// ヘッダエリア
    /// </summary>
    public partial class HeaderArea
    {
        public static readonly DependencyProperty UserNameProperty =
            DependencyProperty.Register("UserName", typeof(string), typeof(HeaderArea), new PropertyMetadata(string.Empty));

        /// <summary>
        /// ログインユーザー
        /// </summary>
        public string UserName
        {
            get { return (string)GetValue(UserNameProperty); }
            set { SetValue(UserNameProperty, value); }
        }

        public static readonly DependencyProperty AuthTypeProperty =
            DependencyProperty.Register("AuthType", typeof(AuthenticationType), typeof(HeaderArea), new PropertyMetadata(AuthenticationType.TerminalAuth));

        /// <summary>
        /// 認証形式
        /// </summary>
        public AuthenticationType AuthType
        {
            get { return (AuthenticationType)GetValue(AuthTypeProperty); }
            set { SetValue(AuthTypeProperty, value); }
        }

        /// <summary>
        /// The default is read once from UiConstFactory when this static field is initialized.
        /// There is no CLR wrapper, so code reaches it through GetValue, SetValue or a binding
        /// path.
        /// </summary>
        public static readonly DependencyProperty DebugBuildNameProperty =
            DependencyProperty.Register("DebugBuildName", typeof(string), typeof(HeaderArea), new PropertyMetadata(UiConstFactory.Const.DEBUG_BUILD_NAME));

        /// <summary>
        /// 可視化認証形式
        /// </summary>
        public bool IsVisibleAuthType { get => CoreConstFactory.Const.APP_MODE != AppMode.API; }

        #region Constructor & Finalizer

        public HeaderArea()
        {
            InitializeComponent();
        }

        #endregion Constructor & Finalizer
    }
}
