using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject;

/// <summary>
/// GET /api/apps/group/{company_id}/{service_id}/file-system-objects/{object_id}<br></br>
/// (GET /api/apps/group/{company_id}/{service_id}/file-system-objects)<br></br>
/// GET /api/Apps/Group/VelrinixSharing/{serviceid}/file_system/objects/ver1.0/{objectid}<br></br>
/// GET /api/Apps/Group/VelrinixSharing/{serviceid}/file_system/objects/ver1.0<br></br>
/// GET /api/Apps/Group/VelrinixSharing/AioBiz/file_system/objects/ver1.0/{objectid}
/// </summary>
public interface IFetchObjectsClient : IDisposable
{
	/// <summary>
	/// host/api/apps/group/{company_id}/{service_id}/file-system-objects/{object_id}
	/// </summary>
	/// <param name="injectionModel"><inheritdoc cref="CommonInjectionModel" path="/summary"/></param>
	public Task<FetchObjectInfoResponseModelNew> GetAsync(CommonInjectionModel injectionModel, string objectId, FetchObjectInfoRequestModelNew queryParams, CancellationToken? token = null);
}
