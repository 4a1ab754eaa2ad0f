/*
 * Defines the per-level log calls an implementation must provide: Debug, Info, Warn, Error and
 * Fatal, each with a message-string overload and an exception overload, plus one call that logs a
 * login result together with the connection settings. Every method receives the log4net ILog to
 * write to, a flag telling whether debug logging is on, and the calling file path, member name and
 * line number. An implementation can therefore decide per call what to write and attach the origin
 * to it.
 */
using GalmeRen.API.Models.Authentication;
using GalmeRen.Core.Models;
using GalmeRen.Exceptions;
using log4net;

namespace GalmeRen.Core.Utils.LogAdapters;

/// <summary>
/// LogSingleton が出力を委ねるアダプタ (ProductionLogAdapter / DebugLogAdapter)
/// </summary>
public interface ILogAdapter
{
    void Debug(ILog logger, string message, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    void Debug(ILog logger, Exception ex, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    /// <summary>
    /// Debug alone has an overload for the application's own exception type; a GalmeRenAppException
    /// argument binds here rather than to the general Exception overload.
    /// </summary>
    void Debug(ILog logger, GalmeRenAppException ex, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    void Info(ILog logger, string message, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    void Info(ILog logger, Exception ex, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    void Warn(ILog logger, string message, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    void Warn(ILog logger, Exception ex, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    void Error(ILog logger, string message, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    void Error(ILog logger, Exception ex, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    void Fatal(ILog logger, string message, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    void Fatal(ILog logger, Exception ex, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
    void InfoLoginResult(ILog logger, LoginResponseModel loginResultModel, CipheredConnectSettingModel connectSettingModel, bool isEnableDebugLog, string callerFilePath, string callerMemberName, int callerLineNumber);
}
