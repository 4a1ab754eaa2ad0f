using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject;

/// <summary>
/// GET /api/v1/systems/{LinkageInformation.BpsGroupId}/storages/{LinkageInformation.StorageId}/files/{fileId}/restore
/// </summary>
public interface IFetchRestoreListClient : IDisposable
{
	/// <summary>
	/// バックアップファイルの復元一覧
	/// </summary>
	/// <param name="injectionModel"><inheritdoc cref="CommonInjectionModel" path="/summary"/></param>
	/// <param name="requestModel"><inheritdoc cref="FetchRestoreListRequestModel" path="/summary"/></param>
	/// <param name="fileId">復元ポイント一覧を出したいファイルid</param>
	/// <param name="cancelToken"><inheritdoc cref="CancellationToken" path="/summary"/></param>
	public Task<FetchRestoreListResponseModel> GetAsync(CommonInjectionModel injectionModel, string fileId, FetchRestoreListRequestModel? requestModel, CancellationToken? cancelToken = null);
}
