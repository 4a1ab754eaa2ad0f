using GalmeRen.Controllers.Upload;
using GalmeRen.Core;
using GalmeRen.Core.Commanders;
using GalmeRen.Exceptions;
using GalmeRen.Utils.Delegates;
using GalmeRen.Utils.Helpers;

namespace GalmeRen.UserControls.FolderList.Models;

/// <summary>
/// 全般的な処理終了に対応するためのデリゲート
/// </summary>
/// <param name="completeFunction"></param>
public delegate void OnServiceFunctionComplete(ExecutingServiceState completeFunction);
