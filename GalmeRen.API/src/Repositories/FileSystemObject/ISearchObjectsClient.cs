/*
 * Disposable client contract that searches file-system objects from request query parameters and
 * returns a search response model.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject;

public interface ISearchObjectsClient : IDisposable
{
	Task<SearchObjectInfoResponseModel> GetAsync(CommonInjectionModel injectionModel, SearchObjectInfoRequestModel queryParams);
}
