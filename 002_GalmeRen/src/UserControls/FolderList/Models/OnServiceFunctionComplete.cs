using GalmeRen.API.Services.Notifier;
using GalmeRen.API.Services.PathListUpdateNotice;
using GalmeRen.ApplicationSettings.Models;
using GalmeRen.ApplicationSettings.Models.Extensions;
using GalmeRen.Controllers.Upload;
using GalmeRen.Core;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Data;
using GalmeRen.Exceptions;
using GalmeRen.Services.ImagingLog;
using GalmeRen.UserControls.ConfirmationWindow.ViewModels;
using GalmeRen.Utils.Commands;
using GalmeRen.Utils.Delegates;
using GalmeRen.Utils.Helpers;

namespace GalmeRen.UserControls.FolderList.Models;

/// <summary>
/// 全般的な処理終了に対応するためのデリゲート
/// </summary>
/// <param name="completeFunction"></param>
public delegate void OnServiceFunctionComplete(ExecutingServiceState completeFunction);
