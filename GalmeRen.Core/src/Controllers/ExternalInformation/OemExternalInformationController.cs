/*
 * Works with OEM APIs through OEMCompanySingleton. FetchAndSaveCompanySetting stores the received
 * company code in the singleton, fetches the OEM information for that code and writes it to the
 * company setting file. UpdateStragePlanStatus asks for the storage plan using the code already
 * held in the singleton and records the result in IsStorageOnlyPlan. It therefore depends on a
 * company code having been set first, which FetchAndSaveCompanySetting does.
 */
using GalmeRen.API.Models.ExternalInformation;
using GalmeRen.API.Repositories.ExternalInformation;
using GalmeRen.Exceptions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.API.Models;
using GalmeRen.Core.Utils;
using System.Net;


namespace GalmeRen.Core.Controllers.ExternalInformation
{
    public class OEMExternalInformationController
    {
        public async Task FetchAndSaveCompanySetting(
            OEMCompanyModel companyModel,
            CommonInjectionModel injectionModel,
            CipheredConnectSettingModel connectSetting
            )
        { //gRPCで受け取ったサービス名や案内メールURLを保存する。
            OEMCompanySingleton companySingletonInstance = OEMCompanySingleton.Instance;

            // Returns only when both the company code and the service ID are empty. If either one
            // is present, the method continues.
            if (string.IsNullOrEmpty(companyModel.OemCompanyCode) && string.IsNullOrEmpty(companyModel.ServiceId))
            {
                //gRPCでの受け渡しがない場合は何もしない
                return;
            }

            // The whole model is handed to the singleton. Both the request and the saved setting
            // then use the code read back through LoadCompanyCode, not companyModel directly.
            companySingletonInstance.SetCompanyCode(companyModel);
            
           
            OEMExternalInformationRepository externalInformation = new OEMExternalInformationRepository();
            // Fetch errors are not caught and reach the caller unlogged. In that case nothing is
            // saved, but the singleton already holds the new code.
            OEMExternalInformationResponseModel externalInformationResponseModel = await externalInformation.GetClient(injectionModel.InternetProtocol).GetAsync(injectionModel, companySingletonInstance.LoadCompanyCode());

            // A null or empty PDF value becomes "", so the saved setting never holds null for
            // ToolGuidePdf.
            if (string.IsNullOrEmpty(externalInformationResponseModel.ToolGuidePdf))
            {
                externalInformationResponseModel.ToolGuidePdf = "";
            }

            // Unlike the other edition's version, this also stores the OEM code, ID, names and
            // admin URLs.
            CompanySettingModel companySettingModel = new CompanySettingModel
            {
                OemCompanyCode = companySingletonInstance.LoadCompanyCode(),
                OemCompanyId = externalInformationResponseModel.OemId,
                OemServiceName = externalInformationResponseModel.OemServiceName,
                OemCompanyName = externalInformationResponseModel.OemCompanyName,
                ReminderUrlIpv4 = externalInformationResponseModel.ReminderUrlIpv4,
                ReminderUrlIpv6 = externalInformationResponseModel.ReminderUrlIpv6,
                AdminUrlIpv4 = externalInformationResponseModel.AdminUrlIpv4,
                AdminUrlIpv6 = externalInformationResponseModel.AdminUrlIpv6,
                ServiceIntroLink = externalInformationResponseModel.ServiceIntroUrl,
                ToolGuideLink = externalInformationResponseModel.ToolGuideUrl,
                ToolGuidePdf = externalInformationResponseModel.ToolGuidePdf,
            };
            // A write failure is logged and rethrown, which keeps file errors separate from API
            // errors in the log.
            try
            {
                CompanySettingModelRepository companySettingModelRepository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                companySettingModelRepository.SaveDefault(companySettingModel, "");
            }
            catch (Exception ex)
            {
                //上記のOEMExternalInformationRepositoryの例外とは分けたいのでtryを入れてる。
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Never throws for API or other errors. A successful call sets IsStorageOnlyPlan to true,
        /// and a 404 sets it to false. Any other failure, such as a timeout, is only logged and
        /// leaves the flag at its previous value.
        /// </summary>
        public async Task UpdateStragePlanStatus(
                                            CommonInjectionModel injectionModel,
                                            CipheredConnectSettingModel connectSetting)
        {
			// 画面遷移、利用停止処理へ飛ばす場合は、単体プランに該当しなく場合も取得しておきたいため、
            // try～catchの呼び出し元をTrigger化で実装する。
            OEMCompanySingleton companySingletonInstance = OEMCompanySingleton.Instance;
            try
            {
                OEMStoragePlanRepository stragePlanRepository = new OEMStoragePlanRepository();
                // The response content is not read; the fact that the call succeeded is enough to
                // set the flag.
                OEMStoragePlanResponseModel stragePlanResponseModel = await stragePlanRepository.GetClient(connectSetting.InternetProtocol).GetAsync(injectionModel, companySingletonInstance.LoadCompanyCode());
                //API.0335が正常に終了した場合は、単体プラン契約環境とみなす。
                companySingletonInstance.IsStorageOnlyPlan = true;
            }
            catch (ApiErrorException ex)
            {
                // apiで404だった場合はスルー。通常の環境とする。他の型の例外はthrow。
                if (ex.StatusCode == HttpStatusCode.NotFound)
                {
                    // 404 is the one failure that changes state, marking the environment as a
                    // normal, non-storage-only plan.
                    companySingletonInstance.IsStorageOnlyPlan = false;
                }
                else
                {
                    //スルーする（タイムアウト等は本メソッドの目的と異なるため、エラーとして扱わない）
                    LogSingleton.Instance.Error(ex);
                }
            }
            catch (Exception ex)
            {
                //スルーする（タイムアウト等は本メソッドの目的と異なるため、エラーとして扱わない）
                LogSingleton.Instance.Error(ex);
            }
        }
    }
}
