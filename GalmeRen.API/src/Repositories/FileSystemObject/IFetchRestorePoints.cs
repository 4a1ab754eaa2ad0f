using GalmeRen.API.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject;

/// <summary>
/// バックアップファイルの復元ポイント一覧 (about)
///  GET /api/v1/systems/{LinkageInformation.BpsGroupId}/storages/{LinkageInformation.StorageId}/files/{fileId}/restore/points
/// </summary>
public interface IFetchRestorePoints : IDisposable
{
	/// <summary>
	/// バックアップファイルの復元ポイント一覧 (about)
	/// </summary>
	/// <param name="injectionModel"><see cref="CommonInjectionModel"/></param>
	/// <param name="fileId">復元ポイント一覧を出したいファイルid</param>
	/// <param name="cancelToken"><inheritdoc cref="CancellationToken" path="/summary"/></param>
	public Task<Models.FileSystemObject.FetchRestorePointsResponseModel> GetAsync(CommonInjectionModel injectionModel, string fileId, CancellationToken? cancelToken = null);
}
