/*
 * Contract for a disposable client that deletes one or several file-system objects by id and
 * returns an empty-body response model. The HTTP status code is exposed as a separate settable
 * property.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject;

/// <summary>
/// DELETE /api/apps/group/{company_id}/{service_id}/file-system-objects/{object_id}<br></br>
/// DELETE /api/Apps/Group/VelrinixSharing/{serviceid}/file_system/objects/ver1.0/{objectid}<br></br>
/// DELETE /api/Apps/Group/VelrinixSharing/AioBiz/file_system/objects/ver1.0/{objectid}
/// </summary>
public interface IDeleteObjectClient : IDisposable
{
	/// <summary>
	/// Holds the request outcome, since the returned model carries no body data.
	/// </summary>
	public HttpStatusCode StatusCode { get; set; }

	/// <summary>
	/// /api/apps/group/{company_id}/{service_id}/file-system-objects/{object_id}
	/// </summary>
	/// <param name="injectionModel"><inheritdoc cref="CommonInjectionModel" path="/summary"/></param>
	/// <param name="objectId">削除したいオブジェクトID（ファイル/ディレクトリ）</param>
	public Task<EmptyBodyResponseModel> PostAsync(CommonInjectionModel injectionModel, string objectId);

	/// <summary>
	/// Overload for deleting several objects at once, passing their ids as a list.
	/// </summary>
	public Task<EmptyBodyResponseModel> PostAsync(CommonInjectionModel injectionModel, List<string> objectId);
}
