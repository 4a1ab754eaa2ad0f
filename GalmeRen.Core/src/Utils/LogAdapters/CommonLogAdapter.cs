/*
 * Formats log4net messages with a caller prefix of file name, member name and line number. The
 * compiler fills these in through caller-info attributes. Every level method here writes
 * unconditionally and ignores isEnableDebugLog. The methods are virtual so subclasses can add that
 * filtering or extra output. InfoLoginResult builds one summary line of login details, masks the
 * session id and looks up the device authentication id in the connection settings.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GalmeRen.API.Models.Authentication;
using GalmeRen.Core.Models;
using GalmeRen.Exceptions;
using log4net;
using ARAZGA = GalmeRen.Core.Const.CoreConstFactory;

namespace GalmeRen.Core.Utils.LogAdapters
{
    /// <summary>
    /// This is the base adapter. Subclasses override single overloads and forward to base with the
    /// caller info passed through explicitly.
    /// </summary>
    public class CommonLogAdapter : ILogAdapter
    {
        #region Debug
        /// <summary>
        /// Callers leave the last three parameters out so the compiler supplies them. An override
        /// that forwards must pass them on, or the prefix would show the override's own location.
        /// </summary>
        public virtual void Debug(ILog logger, string message, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Debug($"{fileName}: {callerMemberName}({callerLineNumber}) - {message}");
        }
        public virtual void Debug(ILog logger, Exception ex, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            // Interpolating the exception uses its ToString, so the type, message and stack trace
            // all go into a single entry.
            logger.Debug($"{fileName}: {callerMemberName}({callerLineNumber}) - {ex}");
        }
        /// <summary>
        /// Overload resolution chooses this method over the plain Exception overload when the
        /// static type is ApiErrorException. It writes five debug lines, all with the same prefix.
        /// </summary>
        public virtual void Debug(ILog logger, ApiErrorException ex, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Debug($"{fileName}: {callerMemberName}({callerLineNumber}) - {ex}");
            logger.Debug($"{fileName}: {callerMemberName}({callerLineNumber}) - CauseMessage: {ex.CauseMessage}");
            logger.Debug($"{fileName}: {callerMemberName}({callerLineNumber}) - StatusCode: {ex.StatusCode}");
            logger.Debug($"{fileName}: {callerMemberName}({callerLineNumber}) - X-FBS-Error-code: {ex.XFBSErrorCode.ToString()}");
            logger.Debug($"{fileName}: {callerMemberName}({callerLineNumber}) - X-FBS-Error-Message: {ex.XFBSErrorMessage}");
        }
        /// <summary>
        /// Writes two lines: the exception text, then its CauseMessage.
        /// </summary>
        public virtual void Debug(ILog logger, GalmeRenAppException ex, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Debug($"{fileName}: {callerMemberName}({callerLineNumber}) - {ex}");
            logger.Debug($"{fileName}: {callerMemberName}({callerLineNumber}) - CauseMessage: {ex.CauseMessage}");
        }
        #endregion
        #region Info
        public virtual void Info(ILog logger, string message, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Info($"{fileName}: {callerMemberName}({callerLineNumber}) - {message}");
        }
        /// <summary>
        /// The exception's ToString, including its stack trace, is logged at Info level.
        /// </summary>
        public virtual void Info(ILog logger, Exception ex, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Info($"{fileName}: {callerMemberName}({callerLineNumber}) - {ex}");
        }
        #endregion
        #region Warn
        public virtual void Warn(ILog logger, string message, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Warn($"{fileName}: {callerMemberName}({callerLineNumber}) - {message}");
        }
        public virtual void Warn(ILog logger, Exception ex, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Warn($"{fileName}: {callerMemberName}({callerLineNumber}) - {ex}");
        }
        #endregion
        #region Error
        public virtual void Error(ILog logger, string message, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Error($"{fileName}: {callerMemberName}({callerLineNumber}) - {message}");
        }
        /// <summary>
        /// Same layout as the message overload, but the text is the exception's ToString.
        /// </summary>
        public virtual void Error(ILog logger, Exception ex, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Error($"{fileName}: {callerMemberName}({callerLineNumber}) - {ex}");
        }
        #endregion
        #region Fatal
        public virtual void Fatal(ILog logger, string message, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Fatal($"{fileName}: {callerMemberName}({callerLineNumber}) - {message}");
        }
        public virtual void Fatal(ILog logger, Exception ex, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);
            logger.Fatal($"{fileName}: {callerMemberName}({callerLineNumber}) - {ex}");
        }
        #endregion

        /// <summary>
        /// Writes one Info line that sums up a successful login. Both models may carry values that
        /// are left out or masked.
        /// </summary>
        public virtual void InfoLoginResult(ILog logger, LoginResponseModel loginResultModel, CipheredConnectSettingModel connectSettingModel, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var fileName = Path.GetFileName(callerFilePath);

            var arazgaConst = ARAZGA.Const;
            // Takes the first connection setting whose deciphered account id equals the login's
            // account id. If none matches, the result is an empty string.
            var terminalAuthId = connectSettingModel.Models
                .Where(x => x.UncipheredLoggedInAccountId == loginResultModel?.AccountId)
                .FirstOrDefault()?.UncipheredTerminalAuthId ?? string.Empty;
            // The SessionId entry becomes "***" when a session id exists and stays null otherwise,
            // so the real value never reaches the log. The version is read from the assembly that
            // holds this adapter.
            var loginInfoDict = new Dictionary<string, object>()
            {
                { "loginId", loginResultModel?.LoginId },
                { "SessionId", loginResultModel?.SessionId != null ? "***" : null },
                { "accountId", loginResultModel?.AccountId },
                { "version", Assembly.GetExecutingAssembly().GetName().Version },
                { "APP_MODE", arazgaConst.APP_MODE },
                { "AUTH_MODE", connectSettingModel?.InternetProtocol },
                { "SECURITY_FOLDER_ACCESS_ENABLE", loginResultModel?.SecurityFolderAccess },
                { "DEVICE_AUTH_ID", terminalAuthId }
            };
            // Entries are joined in insertion order, for example "loginId: u1, SessionId: ***,
            // accountId: a1, ...". Null values show as empty text.
            logger.Info($"{fileName}: {callerMemberName}({callerLineNumber}) - ログイン成功 / {string.Join(", ", loginInfoDict.Select(x => $"{x.Key}: {x.Value}"))}");
        }
    }
}
