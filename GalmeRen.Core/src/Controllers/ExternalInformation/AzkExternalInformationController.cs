/*
 * Fetches external information for the current edition's tool code, such as reminder URLs, service
 * and guide links and the guide PDF, and writes it to the company setting file. A 404 from the API
 * means no information, and the method returns without writing.
 */
using GalmeRen.API.Models.ExternalInformation;
using GalmeRen.API.Repositories.ExternalInformation;
using GalmeRen.Exceptions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Const;
using GalmeRen.API.Models;
using GalmeRen.Core.Utils;
using System.Net;


namespace GalmeRen.Core.Controllers.ExternalInformation
{
    public class AzkExternalInformationController
    {
        public async Task FetchAndSaveCompanySetting(
            CommonInjectionModel injectionModel,
            CipheredConnectSettingModel connectSetting
            )
        {
            // For OEM and every other mode, toolCode stays "" and the request is sent with an
            // empty code. PC, PRO and VPN use the same strings as STATIC_REMOTE_FILE_SERVICE_NAME.
            string toolCode = "";
            if (CoreConstFactory.Const.APP_MODE == Const.AppMode.PC)
            {
                toolCode = "LV_PC_tool";
            }
            else if (CoreConstFactory.Const.APP_MODE == Const.AppMode.PRO)
            {
                toolCode = "LV_PRO_tool";
            }
            else if (CoreConstFactory.Const.APP_MODE == Const.AppMode.VPN)
            {
                toolCode = "LV_VPN_PRO_tool";
            }

            try
            {
                AzkExternalInformationRepository externalInformation = new AzkExternalInformationRepository();
                // The protocol is read from injectionModel rather than connectSetting.
                AzkExternalInformationResponseModel externalInformationResponseModel = await externalInformation.GetClient(injectionModel.InternetProtocol).GetAsync(injectionModel, toolCode);

               
                // Only these five fields are copied. The OEM fields of CompanySettingModel keep
                // their defaults in the saved file.
                CompanySettingModel companySettingModel = new CompanySettingModel
                {
                    ReminderUrlIpv4 = externalInformationResponseModel.ReminderUrlIpv4,
                    ReminderUrlIpv6 = externalInformationResponseModel.ReminderUrlIpv6,
                    ServiceIntroLink = externalInformationResponseModel.ServiceIntroUrl,
                    ToolGuideLink = externalInformationResponseModel.ToolGuideUrl,
                    ToolGuidePdf = externalInformationResponseModel.ToolGuidePdf,
                };
                // The inner try logs a save failure here. Unless it is an ApiErrorException, the
                // outer catch (Exception) then rethrows it without logging it a second time.
                try
                {
                    CompanySettingModelRepository companySettingModelRepository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                    companySettingModelRepository.SaveDefault(companySettingModel, "");
                }
                catch (Exception ex)
                {
                    //上記のAzkExternalInformationRepositoryの例外とは分けたいのでtryを入れてる。
                    LogSingleton.Instance.Error(ex);
                    throw;
                }
                
               
            }
            catch (ApiErrorException ex)
            {
                // apiで404だった場合はスルー。他の型の例外はthrow。
                if (ex.StatusCode != HttpStatusCode.NotFound)
                {
                    // Only non-404 statuses are logged and rethrown. On a 404 the method completes
                    // normally and any previously saved setting is left unchanged.
                    LogSingleton.Instance.Error(ex);
                    throw;
                }
            }
            catch (Exception)
            {
                // Any other error from the fetch reaches the caller without being logged here.
                throw;
            }           
        }
    }
}
