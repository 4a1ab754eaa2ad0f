/*
 * Fetches a file's detail or detail info by ID from one of two service areas, chosen by the
 * onlineArea flag given at construction. In the online area the reply's ObjectInfo is set into a
 * new common base model; otherwise the security folder reply's ObjectInfo is returned as it is.
 * Each call creates its own client and disposes it once the request finishes, so one wrapper can
 * serve repeated calls.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;

namespace GalmeRen.API.Utils;

public class GetObjectDetailWrapperClient
{
    private readonly InternetProtocolType internetProtocol;
    private readonly bool onlineArea;

    public GetObjectDetailWrapperClient(InternetProtocolType internetProtocol, bool onlineArea)
    {
        this.internetProtocol = internetProtocol;
        this.onlineArea = onlineArea;
    }

    public async Task<FileDetailResponseBaseModel> GetObjectDetail(CommonInjectionModel injectionModel, string fileID, CancellationToken? cancelToken = null)
    {
        // Online replies need converting into the common model; security folder replies already
        // carry it in ObjectInfo.
        if (onlineArea)
        {
            GalmeRen.API.Repositories.FileSystemObject.FetchFileDetailRepository repos = new GalmeRen.API.Repositories.FileSystemObject.FetchFileDetailRepository();
            FetchFileDetailResponseModel result;
            using (FetchFileDetailClient detail = repos.GetClient(internetProtocol))
            {
                // The optional token is passed through to the request; the client is disposed
                // before the result is used.
                result = await detail.GetAsync(injectionModel, fileID, cancelToken);
            }

            FileDetailResponseBaseModel commonData = new FileDetailResponseBaseModel();
            commonData.SetFileDetailResponseInnerModel(result.ObjectInfo);
            return commonData;
        }
        else
        {
            FetchSecurityFileDetailRepository s = new FetchSecurityFileDetailRepository();
            {
                FetchSecurityFileDetailResponseModel result;
                using (FetchSecurityFileDetailClient detail = s.GetClient(internetProtocol))
                {
                    result = await detail.GetAsync(injectionModel, fileID, cancelToken);
                }
                return result.ObjectInfo;
            }
        }

    }


    /// <summary>
    /// Same branching as GetObjectDetail but for detail info, and with no cancellation token, so
    /// these requests can only end by completing or timing out.
    /// </summary>
    public async Task<FileDetailInfoResponseBaseModel> GetObjectDetailInfo(CommonInjectionModel injectionModel, string fileID)
    {
        if (onlineArea)
        {
            GalmeRen.API.Repositories.FileSystemObject.FetchFileDetailInfoRepository repos = new GalmeRen.API.Repositories.FileSystemObject.FetchFileDetailInfoRepository();
            FetchFileDetailInfoResponseModel result;
            using (FetchFileDetailInfoClient detail = repos.GetClient(internetProtocol))
            {
                result = await detail.GetAsync(injectionModel, fileID);
            }

            FileDetailInfoResponseBaseModel commonData = new FileDetailInfoResponseBaseModel();
            // The inner object is set on the common model rather than returned directly, matching
            // the online branch of GetObjectDetail.
            commonData.SetFileDetailInfoResponseInnerModel(result.ObjectInfo);

            return commonData;
        }
        else
        {

            FetchSecurityFileDetailInfoRepository s = new FetchSecurityFileDetailInfoRepository();
            {
                FetchSecurityFileDetailInfoResponseModel result;

                using (FetchSecurityFileDetailInfoClient detail = s.GetClient(internetProtocol))
                {
                    result = await detail.GetAsync(injectionModel, fileID);
                }
                return result.ObjectInfo;
            }
        }
    }

    

    }
