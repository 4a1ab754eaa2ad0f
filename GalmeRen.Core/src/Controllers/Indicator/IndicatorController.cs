/*
 * Fetches message and usage indicator data by creating a new repository on each call. The
 * repository picks its client from the injection model's InternetProtocol, and the method awaits
 * that client's GetAsync with the same model. Callers get the controller through a stateless
 * factory that returns a new instance every time.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.Indicator;
using GalmeRen.API.Repositories.Indicator;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using System;
using System.Threading.Tasks;

namespace GalmeRen.Core.Controllers.Indicator
{
    public class IndicatorController
    {
        public async Task<GalmeRen.API.Models.Indicator.MessageResponseModel> ExecGetMessage(CommonInjectionModel injectionModel, CipheredConnectSettingModel connectSetting)
        {
            MessageRepository repository = new MessageRepository();
            return await repository.GetClient(injectionModel.InternetProtocol).GetAsync(injectionModel);
        }

        public async Task<GalmeRen.API.Models.Indicator.UsageResponseModel> ExecGetUsage(CommonInjectionModel injectionModel, CipheredConnectSettingModel connectSetting)
        {
            UsageRepository repository = new UsageRepository();
            return await repository.GetClient(injectionModel.InternetProtocol).GetAsync(injectionModel);
        }
    }

    public class IndicatorControllerFactory
    {
        /// <summary>
        /// Private so that the factory is used only through its static Create.
        /// </summary>
        private IndicatorControllerFactory()
        {

        }

        public static IndicatorController Create()
        {
            return new IndicatorController();
        }
    }
}
