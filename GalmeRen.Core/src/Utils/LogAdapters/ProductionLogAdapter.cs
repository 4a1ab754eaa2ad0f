/*
 * Used for production builds. It overrides only the four Debug overloads, and each returns early
 * unless isEnableDebugLog is true. Info, Warn, Error, Fatal and InfoLoginResult are inherited and
 * always written. InfoLoginResult therefore omits the proxy and test-build lines that the debug
 * adapter adds.
 */
using System.Runtime.CompilerServices;
using GalmeRen.Core.Models;
using GalmeRen.Exceptions;
using log4net;
using ARAZGA = GalmeRen.Core.Const.CoreConstFactory;

namespace GalmeRen.Core.Utils.LogAdapters
{
    public class ProductionLogAdapter : CommonLogAdapter, ILogAdapter
    {
        #region Debug
        /// <summary>
        /// With the flag off nothing is formatted or written. With it on, the output is identical
        /// to the common adapter's.
        /// </summary>
        public override void Debug(ILog logger, string message, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            if (!isEnableDebugLog)
            {
                return;
            }

            // Caller info is passed explicitly so the prefix points at the real caller, not at
            // this override.
            base.Debug(logger, message, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }
        public override void Debug(ILog logger, Exception ex, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            if (!isEnableDebugLog)
            {
                return;
            }

            base.Debug(logger, ex, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }
        /// <summary>
        /// Overload resolution keeps the ApiErrorException variant. When debug logging is on, base
        /// still writes its five detail lines.
        /// </summary>
        public override void Debug(ILog logger, ApiErrorException ex, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            if (!isEnableDebugLog)
            {
                return;
            }

            base.Debug(logger, ex, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }
        public override void Debug(ILog logger, GalmeRenAppException ex, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            if (!isEnableDebugLog)
            {
                return;
            }

            base.Debug(logger, ex, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
        }
        #endregion
    }
}
