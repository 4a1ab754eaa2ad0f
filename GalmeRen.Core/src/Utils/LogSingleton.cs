/*
 * Provides one process-wide logging object that passes messages and exceptions, at each level, to
 * an ILogAdapter. Each write also carries a log4net logger and the caller's file, member and line.
 * Before a write, the public methods work out a debug-enable flag: a forced call sets it to true;
 * otherwise it comes from the per-account tool settings loaded by _GetToolSetting, and any failure
 * while reading them leaves it false. ChangeOutputPath picks a log4net XML file by app mode and by
 * UI or service use, puts the directory from GetLogFileDirectory into its file appender, and
 * reconfigures log4net. The settings are read only once AccountId is set and, in OEM mode, once
 * OEMCompanySingleton holds a company code.
 */
using GalmeRen.API.Models.Authentication;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils.LogAdapters;
using GalmeRen.Exceptions;
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;

namespace GalmeRen.Core.Utils
{
    /// <summary>
    /// ログ出力を担当するクラス
    /// </summary>
    /// <remarks>
    /// GalmeRen で提供するライブラリクラス
    /// 標準での出力レベル・出力先情報は Log4net.{common|OEM}.Config.xml を参照してください。
    /// </remarks>
    public class LogSingleton
    {
        /// <summary> OEM版 UI用 ログ設定ファイル名 </summary>
        public const string CONFIG_FILE_PATH_OEM_UI = "Log4net.OEM.Config.xml";
        /// <summary> OEM版 サービス用 ログ設定ファイル名 </summary>
        public const string CONFIG_FILE_PATH_OEM_SERVICE = "Log4net.OEM.Service.Config.xml";
        /// <summary> OEM版以外 UI用 ログ設定ファイル名 </summary>
        public const string CONFIG_FILE_PATH_OTHER_UI = "Log4net.Common.Config.xml";
        /// <summary> OEM版以外 サービス用 ログ設定ファイル名 </summary>
        public const string CONFIG_FILE_PATH_OTHER_SERVICE = "Log4net.Common.Service.Config.xml";

        /// <summary>
        /// The single instance, created on first access to Instance; every later access returns the
        /// same object.
        /// </summary>
        private static LogSingleton _thiz;
        /// <summary>
        /// Receives every write from the public methods; Instance sets it to a
        /// ProductionLogAdapter, and no code in this class replaces it.
        /// </summary>
        private ILogAdapter _adapter;

        /// <summary>
        /// インスタンス生成
        /// </summary>
        public static LogSingleton Instance
        {
            get
            {
                // The private constructor leaves the adapter and logger unset, so both are
                // assigned here right after the object is created.
                if (_thiz == null)
                {
                    _thiz = new LogSingleton();
                    _thiz._adapter = new ProductionLogAdapter();
                    // GetCurrentMethod().DeclaringType is LogSingleton itself, so every message
                    // goes through one logger named after this class. The real caller is known
                    // only from the caller-info arguments passed to the adapter.
                    _thiz._logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                }
                return _thiz;
            }
        }

        /// <summary>
        /// ログ出力用アカウントID
        /// </summary>
        /// <remarks>
        /// MainWindowViewModel#Authorizeで値を設定する
        /// </remarks>
        public string AccountId
        {
            // While this is null or whitespace, _GetToolSetting returns a default model without
            // touching the settings repository, so non-forced calls use the default flag value.
            get;
            set;
        }

        /// <summary>
        /// Assigned by Instance and assigned again by ChangeOutputPath after log4net has been
        /// reconfigured.
        /// </summary>
        private ILog _logger = null;
        private LogSingleton()
        {
        }

        /// <summary>
        /// ログ出力先ファイルパスを変更する
        /// </summary>
        /// <param name="companyCode"></param>
        /// <param name="isService"></param>
        public void ChangeOutputPath(string companyCode = "", bool isService = false)
        {
            // The config file is looked up in the folder of the assembly that contains this class,
            // not in the current working directory.
            string currentPath = Assembly.GetExecutingAssembly().Location;
            string dirPath = Directory.GetParent(currentPath).FullName;
            XmlDocument doc = new XmlDocument();
            string configFilePath = string.Empty;
            // Chooses one of four config files, from OEM mode or not crossed with UI or service.
            // For example, OEM mode with isService true loads Log4net.OEM.Service.Config.xml.
            if (CoreConstFactory.Const.APP_MODE == Const.AppMode.OEM)
            {
                if (!isService)
                {
                    configFilePath = CONFIG_FILE_PATH_OEM_UI;
                }
                else
                {
                    configFilePath = CONFIG_FILE_PATH_OEM_SERVICE;
                }
            }
            else
            {
                if (!isService)
                {
                    configFilePath = CONFIG_FILE_PATH_OTHER_UI;
                }
                else
                {
                    configFilePath = CONFIG_FILE_PATH_OTHER_SERVICE;
                }
            }
            // 出力先のパスを設定する。
            string logDir = GetLogFileDirectory(companyCode, isService);
            // Throws if the chosen file is missing. SelectSingleNode returns null when a path does
            // not match, so a file without configuration/log4net or appender/file fails with a
            // NullReferenceException on a following line.
            doc.Load(Path.Combine(dirPath, configFilePath));
            XmlNode root = doc.SelectSingleNode("configuration/log4net");
            // The path is relative to the log4net element, and only the first appender that has a
            // file element gets the new directory.
            XmlNode parent = root.SelectSingleNode("appender/file");
            // Only the in-memory document is changed; the XML file on disk stays as it was.
            parent.Attributes["value"].InnerText = logDir;
            // Applies the edited element to log4net, so later writes go to the new directory.
            log4net.Config.XmlConfigurator.Configure(root as XmlElement);

            // The constructor is private, so _thiz is the only instance and this is the object the
            // method runs on. The logger is fetched again under the same type name once the new
            // configuration is in place.
            LogSingleton._thiz._logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// ログ出力先ファイルパスを取得する
        /// </summary>
        /// <param name="companyCode">法人コード</param>
        /// <param name="isService">サービスかどうか</param>
        /// <returns></returns>
        public string GetLogFileDirectory(string companyCode, bool isService = false)
        {
            string configFilePath = string.Empty;
            if (CoreConstFactory.Const.APP_MODE == Const.AppMode.OEM)
            {
                if (!isService)
                {
                    configFilePath = CONFIG_FILE_PATH_OEM_UI;
                }
                else
                {
                    configFilePath = CONFIG_FILE_PATH_OEM_SERVICE;
                }
            }
            else
            {
                if (!isService)
                {
                    configFilePath = CONFIG_FILE_PATH_OTHER_UI;
                }
                else
                {
                    configFilePath = CONFIG_FILE_PATH_OTHER_SERVICE;
                }
            }
            // 出力先のパスを設定する。
            string logDir = string.Empty;
            // Builds base, then the optional company code, then Logs, then UI or Service. With
            // base B and company 123 in a UI process the result is B\123\Logs\UI\; with an empty
            // company code it is B\Logs\UI\.
            logDir = CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH;
            // Null and empty codes skip the company folder, but a whitespace-only code passes this
            // check and becomes a path segment.
            if (!string.IsNullOrEmpty(companyCode))
            {
                logDir = Path.Combine(logDir, companyCode);
            }
            logDir = Path.Combine(logDir, "Logs");
            if (isService)
            {
                // The returned path ends with a backslash, and ChangeOutputPath writes it into the
                // appender in that form.
                logDir = Path.Combine(logDir, "Service\\");
            }
            else
            {
                logDir = Path.Combine(logDir, "UI\\");
            }
            return logDir;
        }

        #region パブリックメソッド
        /// <summary>
        /// 開放前処理のデバッグログを出力します。
        /// </summary>
        /// <param name="message">エラーログ内容</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        public void Free(string message, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0)
        {
            // 開放前処理は、常に出力
            _adapter.Debug(_logger, message, true, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// デバッグログを出力します。
        /// </summary>
        /// <param name="message">エラーログ内容</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        /// <param name="isForcedOutputLog">ログ出力の強制フラグ(true:常に出力、false:設定ファイルの状態に準ずる)</param>
        public void Debug(string message, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            // Starts false, so if reading the tool settings throws, the empty catch below leaves
            // the flag disabled.
            bool isEnableDebugLog = false;

            // A failure in the settings lookup, including one rethrown by _GetToolSetting, is
            // swallowed, so it does not stop the log write that follows.
            try
            {
                // The || short-circuits: a forced call never reads the settings, so it cannot fail
                // here and does not enter _GetToolSetting. Otherwise the flag is the account's
                // IsEnableDebugLog, or the default model's value when _GetToolSetting returns
                // early.
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {
            }

            // The flag is only passed on; the adapter decides how it affects the output.
            _adapter.Debug(_logger, message, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// デバッグログを出力します。
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        /// <param name="isForcedOutputLog">ログ出力の強制フラグ(true:常に出力、false:設定ファイルの状態に準ずる)</param>
        public void Debug(Exception ex, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {
            }

            // Only the exact type OutOfMemoryException matches. A subclass such as
            // InsufficientMemoryException fails this test and goes to the adapter's Debug as an
            // exception.
            if (ex.GetType() == typeof(OutOfMemoryException))
            {
                // Writes a generated user-facing out-of-memory message at Error level instead of
                // the exception. It passes isForcedOutputLog rather than the flag computed above,
                // so Error does its own settings lookup when the call is not forced.
                Instance.Error(MessagesForUsersExtension.GenerateMessage(MessagesForUsers.E_COMMON_090013__システムエラー__メモリ不足が発生), callerFilePath, callerMemberName, callerLineNumber, isForcedOutputLog);
            }
            else
                _adapter.Debug(_logger, ex, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// デバッグログを出力します。
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        /// <param name="isForcedOutputLog">ログ出力の強制フラグ(true:常に出力、false:設定ファイルの状態に準ずる)</param>
        public void Debug(ApiErrorException ex, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {
            }

            // Unlike the other Debug overloads, this one sends the exception to the adapter's
            // Error method, still with the debug-enable flag. It is chosen when the argument's
            // compile-time type is ApiErrorException or a subtype of it.
            _adapter.Error(_logger, ex, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// デバッグログを出力します。
        /// </summary>
        /// <param name="ex">GalmeRenAppException</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        /// <param name="isForcedOutputLog">ログ出力の強制フラグ(true:常に出力、false:設定ファイルの状態に準ずる)</param>
        public void Debug(GalmeRenAppException ex, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            // The overload is chosen by the static type at the call site. A GalmeRenAppException
            // held in an Exception variable goes to the Exception overload instead.
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {
            }

            // Goes to the adapter's Debug directly; unlike the Exception overload, there is no
            // out-of-memory check here.
            _adapter.Debug(_logger, ex, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// 情報ログを出力します。
        /// </summary>
        /// <param name="message">エラーログ内容</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        /// <param name="isForcedOutputLog">ログ出力の強制フラグ(true:常に出力、false:設定ファイルの状態に準ずる)</param>
        public void Info(string message, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {

            }

            // Info, Warn, Error and Fatal all work out the flag the same way and pass it to the
            // adapter method for their own level.
            _adapter.Info(_logger, message, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// 情報ログを出力します。
        /// </summary>
        /// <param name="ex">エラーログ内容</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        /// <param name="isForcedOutputLog">ログ出力の強制フラグ(true:常に出力、false:設定ファイルの状態に準ずる)</param>
        public void Info(Exception ex, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {

            }

            // Same flag handling as the message overload; the exception object is passed to the
            // adapter unchanged.
            _adapter.Info(_logger, ex, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// 警告（異常ではないが注意を促すもの）ログを出力します。
        /// </summary>
        /// <param name="message">エラーログ内容</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        public void Warn(string message, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {

            }

            // Warn takes an isForcedOutputLog argument just like the other levels, though the
            // summary above does not list it.
            _adapter.Warn(_logger, message, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// 警告（異常ではないが注意を促すもの）ログを出力します。
        /// </summary>
        /// <param name="ex">エラーログ内容</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        public void Warn(Exception ex, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {

            }

            // Exception form of Warn; the flag is worked out exactly as in the message form.
            _adapter.Warn(_logger, ex, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// 予期せぬ異常が発生したログを出力します
        /// </summary>
        /// <remarks>
        /// このログレベルでは通常は継続して処理を続ける。
        /// </remarks>
        /// <param name="message">エラーログ内容</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        public void Error(string message, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {

            }

            // Debug(Exception) also ends up here for an OutOfMemoryException, with a message built
            // from MessagesForUsers.
            _adapter.Error(_logger, message, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// 予期せぬ異常が発生したログを出力します
        /// </summary>
        /// <remarks>
        /// このレベルでは通常は継続して処理を続ける。
        /// </remarks>
        /// <param name="ex">エラーログ内容</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        public void Error(Exception ex, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {

            }

            // _GetToolSetting calls this with forced output when loading the settings fails, so
            // the settings are not read again from here.
            _adapter.Error(_logger, ex, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// 重大な問題が発生したログを出力します
        /// </summary>
        /// <remarks>
        /// このレベルでは通常は処理を中止しアプリケーションを終了する。
        /// </remarks>
        /// <param name="message">リリースログ内容</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        public void Fatal(string message, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {

            }

            // Only writes at Fatal level; nothing in this method stops processing or ends the
            // application.
            _adapter.Fatal(_logger, message, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// 重大な問題が発生したログを出力します
        /// </summary>
        /// <remarks>
        /// このレベルでは通常は処理を中止しアプリケーションを終了する。
        /// </remarks>
        /// <param name="ex">エラーログ内容</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        public void Fatal(Exception ex, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {

            }

            // Exception form of Fatal, with the same flag handling as the message form.
            _adapter.Fatal(_logger, ex, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }

        /// <summary>
        /// 認証、着信通知接続時のログを出力します。
        /// </summary>
        /// <param name="loginResultModel">ログイン結果情報</param>
        /// <param name="connectSettingModel">接続情報</param>
        /// <param name="callerFilePath">呼び出し先file名(自動入力されます)</param>
        /// <param name="callerMemberName">呼び出し先変数名(自動入力されます)</param>
        /// <param name="callerLineNumber">呼び出し先行数(自動入力されます)</param>
        public void InfoLoginResult(LoginResponseModel loginResultModel, CipheredConnectSettingModel connectSettingModel, [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0, bool isForcedOutputLog = false)
        {
            bool isEnableDebugLog = false;

            try
            {
                isEnableDebugLog = isForcedOutputLog || (this._GetToolSetting()).IsEnableDebugLog;
            }
            catch
            {

            }

            // Both models are passed to the adapter as they are; the adapter decides which of
            // their values are written.
            _adapter.InfoLoginResult(_logger, loginResultModel, connectSettingModel, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }
        #endregion

        /// <summary>
        /// ログ出力フラグを設定する
        /// </summary>
        /// <returns></returns>
        private ToolSettingModel _GetToolSetting()
        {
            // With no AccountId there is no key to load the settings under, so a fresh default
            // model is returned.
            if (string.IsNullOrWhiteSpace(this.AccountId))
            {
                return new ToolSettingModel();
            }
            // In OEM mode the settings are also left unread until OEMCompanySingleton holds a
            // non-blank company code.
            if (CoreConstFactory.Const.APP_MODE == AppMode.OEM && string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
            {
                return new ToolSettingModel();
            }
            ToolSettingModel retModel = new ToolSettingModel();
            // The repository is created on every call, so each non-forced log call that gets this
            // far loads the settings again.
            ToolSettingModelRepository repository = SettingFileRepositoryFactory.CreateToolSettingModelRepository();
            try
            {
                // ToolSittingモデルが取得できない場合は、Debug=OFF(非表示)で出力する
                // ログに関しては、中断してはならないので、デフォルト値で処理を中断しないように
                try
                {
                    // Copies the loaded values into retModel; if loading fails, retModel keeps the
                    // default values it was created with.
                    retModel.Copy(repository.LoadDefault(this.AccountId));
                }
                catch (FileNotExistException fleEx)
                {
                    // A missing settings file is replaced by a default model saved under
                    // AccountId. The Debug call that follows is not forced, so it runs this method
                    // again, which reads the file just saved.
                    repository.SaveDefault(new ToolSettingModel(), this.AccountId);
                    Instance.Debug(fleEx);
                }
                catch (MessagePack.MessagePackSerializationException msgEx)
                {
                    // A file that fails MessagePack deserialization is handled like a missing one:
                    // it is overwritten with defaults and the error is logged through a non-forced
                    // Debug call.
                    repository.SaveDefault(new ToolSettingModel(), this.AccountId);
                    Instance.Debug(msgEx);
                }
                catch (Exception lastEx)
                {
                    // Any other load failure leaves the file unchanged. The account ID and the
                    // exception are logged with forced output, which skips the settings lookup,
                    // and the default model is returned.
                    Instance.Error("AccountId is flaud / AccountId: " + this.AccountId, isForcedOutputLog: true);
                    Instance.Error(lastEx, isForcedOutputLog: true);
                }
            }
            catch (Exception ex)
            {
                // Only exceptions thrown from the handlers above, such as SaveDefault or the
                // logging calls, get here. They are rethrown, and the log methods in this class
                // swallow them. The call is forced, so it does not read the settings again.
                Instance.Debug(ex, isForcedOutputLog: true);
                throw;
            }
            // Returns either the loaded copy or the defaults; the callers in this class read only
            // IsEnableDebugLog from it.
            return retModel;
        }
    }
}
