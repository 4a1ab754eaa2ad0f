/*
 * Used for test builds. After the common login summary, it adds a line giving the proxy mode's
 * description and a line saying this is a test-environment build. All other methods are inherited
 * unchanged, so debug output is never filtered here.
 */
using System.IO;
using System.Runtime.CompilerServices;
using GalmeRen.API.Models.Authentication;
using GalmeRen.Core.Extensions;
using GalmeRen.Core.Models;
using log4net;

namespace GalmeRen.Core.Utils.LogAdapters
{
    public class DebugLogAdapter : CommonLogAdapter, ILogAdapter
    {
        #region InfoLoginResult
        public override void InfoLoginResult(ILog logger, LoginResponseModel loginResultModel, CipheredConnectSettingModel connectSettingModel, bool isEnableDebugLog, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            // The base summary is written first so it comes before the extra lines. The caller
            // info is forwarded so the prefix shows the original call site.
            base.InfoLoginResult(logger, loginResultModel, connectSettingModel, isEnableDebugLog, callerFilePath, callerMemberName, callerLineNumber);
            // This line has no caller prefix.
            logger.Info("Proxy => " + connectSettingModel.ProxyUseType.GetDescription());

            var fileName = Path.GetFileName(callerFilePath);
            // The caller prefix is rebuilt here because the base method's local file name is not
            // shared.
            logger.Info($"{fileName}: {callerMemberName}({callerLineNumber}) - 試験環境向けのビルドです");
        }
        #endregion
    }
}
