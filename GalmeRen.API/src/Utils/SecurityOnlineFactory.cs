/*
 * Picks between online-area and security-folder implementations of the same client interfaces, so
 * callers can work with one interface and a flag. Each method builds a new repository and asks it
 * for a client for the given protocol type. With onlineArea left at its default of false, the
 * security folder variant is returned.
 */
using GalmeRen.API.Const;

namespace GalmeRen.API.Utils;

public class SecurityOnlineFactory
{
    private const bool IS_PC_TOOL = false;
    /// <summary>ダウンロードを行うリポジトリーを取得。</summary>
    public static GalmeRen.API.Repositories.FileSystemObject.ASecurityOnlineDownloadFileClient GetRestoreDownloadFileClient(InternetProtocolType internetProtocol, bool onlineArea = false)
    {
        // Non-online restore downloads use the security folder restore repository.
        if (onlineArea) return new GalmeRen.API.Repositories.FileSystemObject.DownloadRestoreFileRepository().GetClient(internetProtocol);
        else return new GalmeRen.API.Repositories.FileSystemObject.DownloadSecurityFolderRestoreFileRepository().GetClient(internetProtocol);
    }

    public static GalmeRen.API.Repositories.FileSystemObject.IFetchRestorePoints GetFetchRestorePointsClient(InternetProtocolType internetProtocol, bool onlineArea = false)
    {
        if (onlineArea) return new GalmeRen.API.Repositories.FileSystemObject.FetchRestorePointsRepository().GetClient(internetProtocol);
        else return new GalmeRen.API.Repositories.FileSystemObject.FetchSecurityFolderRestorePointsRepository().GetClient(internetProtocol);
    }

    public static GalmeRen.API.Repositories.FileSystemObject.IFetchRestoreListClient GetFetchRestoreListClient(InternetProtocolType internetProtocol, bool onlineArea = false)
    {
        if (onlineArea) return new GalmeRen.API.Repositories.FileSystemObject.FetchRestoreListRepository().GetClient(internetProtocol);
        else return new GalmeRen.API.Repositories.FileSystemObject.FetchSecurityFolderRestoreListRepository().GetClient(internetProtocol);
    }


    /// <summary>
    /// Both object detail methods return the same wrapper type, which stores the flag and does its
    /// own area switch on every call.
    /// </summary>
    public static GalmeRen.API.Utils.GetObjectDetailWrapperClient GetObjectDetailClient(InternetProtocolType internetProtocol, bool onlineArea = false)
    {
        return new GetObjectDetailWrapperClient(internetProtocol, onlineArea);
    }

    public static GalmeRen.API.Utils.GetObjectDetailWrapperClient GetObjectDetailInfoClient(InternetProtocolType internetProtocol, bool onlineArea = false)
    {
        return new GetObjectDetailWrapperClient(internetProtocol, onlineArea);
    }

    public static GalmeRen.API.Repositories.FileSystemObject.IFetchObjectsClient GetFetchObjectInfoClient(InternetProtocolType internetProtocol, bool onlineArea = false)
    {
        if (onlineArea) return new GalmeRen.API.Repositories.FileSystemObject.FetchObjectInfoRepositoryNew().GetClient(internetProtocol);
        else return new GalmeRen.API.Repositories.FileSystemObject.FetchSecurityFolderObjectInfoRepositoryNew().GetClient(internetProtocol);
    }

    public static GalmeRen.API.Repositories.FileSystemObject.IDeleteObjectClient GetDeleteObjectClient(InternetProtocolType internetProtocol, bool onlineArea = false)
    {
        if (onlineArea) return new GalmeRen.API.Repositories.FileSystemObject.DeleteObjectRepository().GetClient(internetProtocol);
        else return new GalmeRen.API.Repositories.FileSystemObject.DeleteSecurityFolderObjectRepository().GetClient(internetProtocol);
    }

    /// <summary>
    /// onlineArea has no default here. When it is false this returns the same kind of client as
    /// GetRestoreDownloadFileClient with false, so both paths share the security folder restore
    /// download.
    /// </summary>
    public static GalmeRen.API.Repositories.FileSystemObject.ASecurityOnlineDownloadFileClient GetDownloadFileClient(InternetProtocolType internetProtocol, bool onlineArea)
    {
        if (onlineArea) return new GalmeRen.API.Repositories.FileSystemObject.DownloadFileRepository().GetClient(internetProtocol);
        else return new GalmeRen.API.Repositories.FileSystemObject.DownloadSecurityFolderRestoreFileRepository().GetClient(internetProtocol);
    }

    /// <summary>
    /// The single parameter means different things per area: it becomes the generation number for
    /// online downloads and the target date for security folder restores.
    /// </summary>
    public static GalmeRen.API.Models.FileSystemObject.IDownloadRestoreFileRequestModel GetDownloadFileParameter(bool onlineArea, string parameter = "")
    {
        if (onlineArea)
        {
            return new GalmeRen.API.Models.FileSystemObject.DownloadFileRequestModel() { GenerationNumber = parameter };
        }
        else
        {
            return new GalmeRen.API.Models.FileSystemObject.DownloadRestoreFileRequestModel() { TargetDate = parameter };
        }
    }

}
