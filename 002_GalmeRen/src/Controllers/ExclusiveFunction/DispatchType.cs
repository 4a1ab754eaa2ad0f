using GalmeRen.ApplicationSettings.Models;
using GalmeRen.ApplicationSettings.Models.Extensions;
using GalmeRen.API.Controllers;
using GalmeRen.API.Services.Notifier;
using GalmeRen.Controllers.Upload;
using GalmeRen.Core;
using GalmeRen.Core.Data;
using GalmeRen.Domain.Models;
using GalmeRen.Exceptions;
using GalmeRen.Services.CacheService;
using GalmeRen.Services.HashEnumerator;
using GalmeRen.Services.ImagingLog;

namespace GalmeRen.Controllers.ExclusiveFunction;

/// <summary>
/// 列挙タスクのディスパッチ先
/// </summary>
public enum DispatchType
{
    /// <summary>
    /// RD側処理
    /// </summary>
    ForHeavyWeightTask,

    /// <summary>
    /// ローカル側MDE処理
    /// </summary>
    ForLightWeightTask
}
