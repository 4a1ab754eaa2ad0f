/*
 * Carries out a paste of earlier selected folders and files into a destination folder, as either a
 * server-side move or a copy, through remote API clients. Paste checks that no conflicting
 * exclusive operation is running, warns about auto-delete destinations, orders the items like the
 * list and hands them to the move or copy path. Each path runs under ExclusiveFuncController with
 * a cancellation token and reports its collected errors to the dispatcher thread through
 * PasteCompleteNotify, which shows them and publishes a reload event. Copy first tries each item
 * without overwriting. On a name conflict it re-enters RecursiveCopy through the dispatcher, which
 * may descend folder by folder via CopyTargetListAsync. ErrMessages, FileSaveType, ReloadFlg,
 * TargetStrageType and RecursiveCopyFunc are instance state shared by all of these steps during
 * one paste.
 */
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.ViewModels;
using GalmeRen.ViewModels;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GalmeRen.Core.Utils;
using GalmeRen.Utils.Helpers;
using Prism.Services.Dialogs;
using GalmeRen.API.Utils;
using GalmeRen.API.Models;
using Req = GalmeRen.API.Models.FileSystemObject.FetchObjectInfoRequestModelNew;
using Res = GalmeRen.API.Models.FileSystemObject.FetchObjectInfoResponseModelNew;

namespace GalmeRen.UserControls.FolderList.Models
{
	/// <summary>
	/// Paste replaces the collected error list on each call, but FileSaveType and TmpFileSaveType
	/// keep their values between calls on the same instance.
	/// </summary>
	public class PasteModel
	{
		/// <summary>
		/// Supplies the injection model for every API call, the dialog service, the sort settings,
		/// and the selected folder and page that are captured before a paste.
		/// </summary>
		private FolderModel folderModel;
		private IEventAggregator eventAggregator;
		/// <summary>
		/// Dispatcher of the thread that built this instance; the copy worker uses it to run
		/// RecursiveCopy and the completion notice on that thread, because both show dialogs or
		/// touch view state.
		/// </summary>
		private Dispatcher dispatcher;
		private enum Recursive
		{
			/// <summary>
			/// コピー処理(再帰ではない
			/// </summary>
			None = 0,
			/// <summary>
			/// コピー処理(再帰)
			/// </summary>
			Run = 1
		};

		/// <summary>
		/// フォルダ一覧画面の表示可能オブジェクト数
		/// </summary>
		private const int D_FOLDER_LIST_SCREEN_MOVE_FILE_COUNT_LIMIT = 10000;

		/// <summary>
		/// Applies to each selected item on its own, not to the selection as a whole, and is
		/// compared with &lt;=, so exactly 10000 objects is already refused.
		/// </summary>
		private const int D_FOLDER_LIST_SCREEN_COPY_FILE_COUNT_LIMIT = 10000;
		/// <summary>
		/// 10 × 1024 × 1024 × 1024 = 10,737,418,240 bytes; only a total strictly above this is
		/// refused, so an item of exactly that size is still copied.
		/// </summary>
		private const long D_FOLDER_LIST_SCREEN_COPY_FILE_SIZE_LIMIT = 10737418240L; // 10GB制限

		/// <summary>
		/// Page size for folder listings in GetTargetList and CopyTargetListAsync; the Limit sent
		/// and the offset steps both use it, so pages never overlap or skip entries.
		/// </summary>
		private const int FetchLimit = 300; // 検索結果の更新件数

		/// <summary>
		/// 再帰コピー
		/// </summary>
		private Func<CopyModel, Task<bool>> RecursiveCopyFunc;
		/// <summary>
		/// ヘッダーのリロードボタン押下
		/// </summary>
		private bool ReloadFlg = false;

		/// <summary>
		/// コピー設定画面が表示済みか
		/// </summary>
		public bool IsVisibleToNext;

		/// <summary>
		/// 貼り付け先の再生サーバ
		/// </summary>
		public StrageType TargetStrageType;

		/// <summary>
		/// Taken from the main window at construction and null if that DataContext is not a
		/// MainWindowViewModel; several dialogs go through its DialogService.
		/// </summary>
		private MainWindowViewModel dataContext = null;
		private MessageDialogController messageDialogController = null;
		/// <summary>
		/// Collects user messages across one whole paste, including recursive child copies; Paste
		/// replaces the list, and the completion callbacks receive it deduplicated with Distinct.
		/// </summary>
		private List<MessagesForUsers> ErrMessages = new List<MessagesForUsers>();

		public OperationType OperationType = OperationType.None;

		/// <summary>
		/// 上書きできない場合の設定
		/// </summary>
		public FileSaveType FileSaveType = FileSaveType.Confirm;

		/// <summary>
		/// 上書き間違えた場合の設定を保持
		/// </summary>
		public FileSaveType TmpFileSaveType = FileSaveType.Confirm;
		/// <summary>
		/// Dispatcher.CurrentDispatcher belongs to the calling thread, so building this instance on
		/// the UI thread is what lets the later Invoke and BeginInvoke calls reach the UI.
		/// </summary>
		public PasteModel(FolderModel folderModel, IEventAggregator eventAggregator)
		{
			this.folderModel = folderModel;
			this.eventAggregator = eventAggregator;
			dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
			messageDialogController = new MessageDialogController(folderModel.InjectionModel);
			dispatcher = Dispatcher.CurrentDispatcher;
		}
		/// <summary>
		/// Static, so one source list is shared by every PasteModel instance; IsHavePasteItem only
		/// reports whether it holds any item.
		/// </summary>
		public static List<IObjectItemModel> SourceObjects = new List<IObjectItemModel>();

		public bool IsHavePasteItem
		{
			get
			{
				return SourceObjects.Any();
			}
		}

		/// <summary>
		/// True は次回以降、この確認ダイアログを表示しない
		/// False 次回以降、この確認ダイアログを表示する
		/// bool IsDisplayToNext
		/// </summary>
		public bool IsDisplayToNext = false;

		/// <summary>
		/// Does nothing for an empty list. Otherwise it may return early after a blocking message,
		/// or after an auto-delete warning not answered Yes, before it chooses the move (Cut) or
		/// copy path. Any other operationType passes the checks but starts nothing.
		/// </summary>
		public void Paste(IObjectItemModel destinationObject, List<IObjectItemModel> sourceObjects, OperationType operationType)
		{
			ErrMessages = new List<MessagesForUsers>();
			// 選択しているオブジェクトがある場合のみ実行
			if (0 < sourceObjects.Count)
			{
				// Asks for the copying state when operationType is Copy and for the moving state
				// for any other value; a non-null message means the operation may not start, and
				// that message is shown instead.
				MessagesForUsers? ret = ExclusiveFuncController.Instance.CanExecute(
					operationType == OperationType.Copy ?
						ExecutingServiceState.NowCoping : ExecutingServiceState.NowMoving
					);
				if (ret != null)
				{
					messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, ret.GetValueOrDefault());
					return;
				}

				// 貼り付け先の中にある.autodeleteファイルは移動、コピー元とファイル名が重複すると上書きされてしまうため、対象から除外するかどうかの警告を出す
				if (destinationObject.IsAutoDelete)
				{
					MessagesForUsers message = operationType == OperationType.Copy ? MessagesForUsers.W_PROJ0000_110006__コピー先__自動削除設定あり : MessagesForUsers.W_PROJ0000_110005__移動先__自動削除設定あり;
					// Shown through folderModel's dialog service; the reply is only compared when
					// the message offers Yes/No buttons.
					var result = messageDialogController.ShowDialogAndWriteLog(folderModel.DialogService, message);
					// 「対象から除外する」をタップした場合は処理を続け、「キャンセル」「処理を続ける」をタップした場合、処理を終了する
					var flg = (
						message.ButtonType() == DialogButtonType.YesNo && result == ButtonResult.Yes
					);
					// Continues only when the message has Yes/No buttons and Yes was chosen; any
					// other button set or answer ends the paste.
					if (!flg) { return; }
				}

				// 並び順を反映する
				switch (folderModel.SortBy)
				{
					// Sorting always groups items by ObjectType in ascending order first; only the
					// second key follows the chosen direction, and the third key is ascending. Any
					// other SortBy or OrderBy value leaves the caller's order unchanged.
					case SortByType.Name:
						if (folderModel.OrderBy == ThreeStateOrderBy.Ascending)
						{
							sourceObjects = sourceObjects
								.OrderBy(c => c.ObjectType)
								.ThenBy(c => c.Text.Value)
								.ThenBy(c => c.SaveTime)
								.ToList();
						}
						else if (folderModel.OrderBy == ThreeStateOrderBy.Descending)
						{
							sourceObjects = sourceObjects
								.OrderBy(c => c.ObjectType)
								.ThenByDescending(c => c.Text.Value)
								.ThenBy(c => c.SaveTime)
								.ToList();
						}
						break;
					// For save-time order the name becomes the tie-breaker, and the descending
					// branch reverses only the time key.
					case SortByType.SaveTime:
						if (folderModel.OrderBy == ThreeStateOrderBy.Ascending)
						{
							sourceObjects = sourceObjects
								.OrderBy(c => c.ObjectType)
								.ThenBy(c => c.SaveTime)
								.ThenBy(c => c.Text.Value)
								.ToList();
						}
						else if (folderModel.OrderBy == ThreeStateOrderBy.Descending)
						{
							sourceObjects = sourceObjects
								.OrderBy(c => c.ObjectType)
								.ThenByDescending(c => c.SaveTime)
								.ThenBy(c => c.Text.Value)
								.ToList();
						}
						break;
				}


				// 貼り付け処理
				if (operationType == OperationType.Cut)
				{
					// Cut maps to a server-side move of the items into the destination.
					OnMoveFiles(destinationObject, sourceObjects);
				}
				else if (operationType == OperationType.Copy)
				{
					OnCopyFiles(destinationObject, sourceObjects);
				}
			}
		}

		#region コピー

		/// <summary>
		/// Captures the selected folder, current page and search state before the worker starts, so
		/// PasteCompleteNotify can judge the reload against the view as it was when the paste
		/// began.
		/// </summary>
		private void OnCopyFiles(IObjectItemModel destinationObject, List<IObjectItemModel> sourceObjects)
		{
			var selectedFolder = folderModel.SelectedFolder;
			int tmpPage = folderModel.CurrentPage.Value;
			bool isSearchResultDisplayed = folderModel.IsSearchResultDisplayed.Value;

			// 再帰関数
			Func<CopyModel, CancellationToken, Task<bool>> RecursiveCopyAction = RecursiveCopy;

			// Actionイベント生成
			Action<IObjectItemModel, List<IObjectItemModel>, List<MessagesForUsers>, FolderTreeItemViewModel, int, MessagesForUsers, bool, OperationType> PasteCompleteNotifyTarget = PasteCompleteNotify;

			// 排他処理付きで実行
			ExclusiveTask exTasks = ExclusiveFuncController.Instance.TryExecute(
				ExecutingServiceState.NowCoping,
				ct =>
				{
					// Blocks inside the exclusive task's delegate with GetAwaiter().GetResult(),
					// so the delegate returns only after Copy has finished and queued its
					// completion callback.
					Copy(
						destinationObject,
						sourceObjects,
						errList =>
						{
							// BeginInvoke queues PasteCompleteNotify on the dispatcher without
							// waiting for it, and passes the copy summary message that is used
							// when several errors occurred.
							dispatcher.BeginInvoke(PasteCompleteNotifyTarget, destinationObject, sourceObjects, errList, selectedFolder, tmpPage, MessagesForUsers.E_PROJ0000_110031__コピー__複数要因, isSearchResultDisplayed, OperationType.Copy);
						},
						copyModel =>
						{
							Task<bool> ret = null;
							// Invoke runs RecursiveCopy synchronously on the dispatcher thread
							// because it may open the modal copy-settings dialog; the Task it
							// returns is then awaited by Copy or CopyTargetListAsync.
							dispatcher.Invoke(() =>
							{
								ret = RecursiveCopyAction(copyModel, ct);
							});
							return ret;
						},
						ct).GetAwaiter().GetResult();
				}
			);

			// リプライによるエラー通知
			MessagesForUsers? message = exTasks.GetMessage();
			// Any message the exclusive task reports is shown after TryExecute returns.
			if (message != null)
			{
				messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.GetValueOrDefault());
			}
		}

		/// <summary>
		/// Copies each source item in order. It refuses view-only items, stops the whole run on a
		/// failed total query or on a count or size limit, and then tries a non-overwriting copy
		/// through DuplicateCheck. Only a name conflict sends the item to recursiveCopyFunc, and a
		/// false result from it stops the remaining items. An API error on one item is recorded and
		/// the loop moves on; cancellation ends the loop.
		/// </summary>
		private async Task Copy(IObjectItemModel destinationObject, List<IObjectItemModel> sourceObjects, Action<List<MessagesForUsers>> completeAction, Func<CopyModel, Task<bool>> recursiveCopyFunc, CancellationToken ct)
		{
			// ReloadFlg records whether any item got through without breaking; together with the
			// error list it decides whether the completion callback runs at all.
			ReloadFlg = false;
			try
			{
				// Reset here so that the first conflict in this run opens the copy-settings dialog
				// in RecursiveCopy.
				IsVisibleToNext = false;
				// Kept in a field so CopyTargetListAsync can send child conflicts back through the
				// same dispatcher-marshalled callback.
				RecursiveCopyFunc = recursiveCopyFunc;

				foreach (IObjectItemModel sourceObject in sourceObjects)
				{
					try
					{
						//参照ユーザーのみ
						if (sourceObject.IsViewOnly)
						{
							// The item is skipped with an error message, and the later items are
							// still tried.
							ErrMessages.Add(MessagesForUsers.E_PROJ0000_110011__コピー移動貼り付け名前変更削除__フレッツ閲覧制限);
							continue;
						}

						// コピーで指定するObjectIdはコピーを行いたいフォルダ・ファイルのObjectId、コピーされる側のObjectIDはフォルダのみ
						var totalList = await GetFileCountAndFileSize(sourceObject, ct);
						// GetFileCountAndFileSize has already added the reason to ErrMessages
						// before it returns null, so this only stops the loop.
						if (totalList == null)
						{
							break;
						}

						// Reaching 10000
						// objects (folders plus files) stops this item and all remaining ones.
						if (D_FOLDER_LIST_SCREEN_COPY_FILE_COUNT_LIMIT <= totalList?.totalCount)
						{
							ErrMessages.Add(MessagesForUsers.E_PROJ0000_110007__コピー__コピー元ファイル数超過);
							break;
						}
						// Example: an item totalling 12,000,000,000 bytes stops here even after
						// earlier items were copied; those copies stay done and ReloadFlg stays
						// true.
						if (totalList?.totalSize > D_FOLDER_LIST_SCREEN_COPY_FILE_SIZE_LIMIT)
						{
							ErrMessages.Add(MessagesForUsers.E_PROJ0000_110008__コピー__コピー元サイズ超過);
							break;
						}

						// Set before DuplicateCheck because GetTargetList uses it to choose the
						// listing client when a folder conflict has to be walked.
						TargetStrageType = sourceObject.StrageType;
						// The top-level CopyModel targets the destination folder itself; the
						// source name is what CopyTargetListAsync looks for among the
						// destination's children.
						CopyModel copyModel = new CopyModel(destinationObject.ObjectId, destinationObject.ObjectPath, sourceObject.ObjectId, sourceObject.Text.Value, sourceObject.ObjectType);
						// True means the copy was refused because the name already exists. False
						// means the non-overwriting copy already succeeded, and nothing more is
						// needed for this item.
						if (await DuplicateCheck(copyModel, ct))
						{
							// A false result comes from Cancel or from a failed child walk, and it
							// stops every remaining item.
							bool result = await RecursiveCopyFunc(copyModel);
							if (!result)
							{
								break;
							}
						}
						// Reached both after a direct copy and after a handled conflict, so the
						// list reloads even when only some items were copied.
						ReloadFlg = true;
					}
					catch (Exception ex)
					{
						LogSingleton.Instance.Error(ex);
						var message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
						// Cancellation leaves the loop without adding a message. Any other
						// exception adds the generic system error, unless it is an
						// ApiErrorException, which GenerateCopyErrorMessage maps.
						if (ex is OperationCanceledException)
						{
							break;
						}
						else if (ex is ApiErrorException apiErr)
						{
							message = GenerateCopyErrorMessage(apiErr);
						}
						ErrMessages.Add(message);
					}
				}
			}
			catch (Exception ex)
			{
				// Covers exceptions raised outside the per-item try; one generic error is
				// recorded, and the finally block still reports.
				LogSingleton.Instance.Error(ex);
				ErrMessages.Add(MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
			}
			finally
			{
				//重複以外でエラーが発生した、且つ、表示更新ボタンをタップからの場合
				if (ReloadFlg || 0 < ErrMessages.Count)
				{
					// コピー先の一覧を再取得する
					completeAction(ErrMessages.Distinct().ToList());
				}
			}
		}

		/// <summary>
		/// 貼り付け先の中に既にコピー元と同じ名前のフォルダ・ファイル名が存在するかチェック
		/// </summary>
		/// <param name="copyModel"></param>
		/// <param name="ct"></param>
		/// <returns></returns>
		private async Task<bool> DuplicateCheck(CopyModel copyModel, CancellationToken ct)
		{
			// Probes by actually copying, with FileSaveType set to NoCopy and a recursive request,
			// so success means the item is already copied. A 409 with _21_ResourceExist returns
			// true, and every other failure is rethrown to the caller. NoCopy gets 3 attempts, but
			// Conflict is in the no-retry list, so a conflict surfaces on the first try. The
			// NoCopy setting stays on the instance until RecursiveCopy overwrites it.
			try
			{
				// 上書きオプションを上書き不可にする
				FileSaveType = FileSaveType.NoCopy;
				await CopyAsync(copyModel, ct, Recursive.Run);
				return false;
			}
			catch (ApiErrorException apiErr)
			{
				if (apiErr.StatusCode == HttpStatusCode.Conflict)
				{
					if (apiErr.XFBSErrorCode == XFBSErrorCode._21_ResourceExist)
					{
						return true;
					}
				}
				throw;
			}
		}

		/// <summary>
		/// コピー処理(再帰的でない)
		/// </summary>
		/// <param name="copyModel"></param>
		/// <param name="ct"></param>
		/// <param name="recursive"></param>
		/// <returns></returns>
		private async Task CopyAsync(CopyModel copyModel, CancellationToken ct, Recursive recursive = Recursive.None)
		{
			// Returns false for API errors with status 400, 401, 404, 405, 409, 502 or 503, and
			// true for any other API status and for every non-API exception;
			// ExecuteApiWithRetryAsync receives it as its last argument.
			Func<Exception, bool> jugeForRetryFunc = (ex) =>
			{
				if (ex is ApiErrorException)
				{
					switch (((ApiErrorException)ex).StatusCode)
					{
						case System.Net.HttpStatusCode.BadRequest:
						case System.Net.HttpStatusCode.Unauthorized:
						case System.Net.HttpStatusCode.NotFound:
						case System.Net.HttpStatusCode.MethodNotAllowed:
						case System.Net.HttpStatusCode.Conflict:
						case System.Net.HttpStatusCode.BadGateway:
						case System.Net.HttpStatusCode.ServiceUnavailable:
							return false;
						default:
							return true;
					}
				}
				else
				{
					return true;
				}
			};

			// A new client is created for each call and disposed once the request and its retries
			// end.
			using (CopyObjectClient client = new CopyObjectInfoRepository().GetClient(folderModel.InjectionModel.InternetProtocol))
			{
				// 同じ親にコピーする時、重複エラーの場合はリトライしない
				int maxRetryCount;
				// OverWrite gets a single attempt; every other save type, including the NoCopy
				// probe, gets 3.
				if (this.FileSaveType == FileSaveType.OverWrite) maxRetryCount = 1;
				else maxRetryCount = 3;

				await CommonUtil.ExecuteApiWithRetryAsync(async () =>
				{
					// Overwrite carries the FileSaveType enum value as an integer, Recursive is 0
					// or 1 from the Recursive enum, and AutoDeleteWarning is sent as 0.
					await client.PostAsync(
						folderModel.InjectionModel,
						copyModel.DestinationObjectId,
						new CopyObjectRequestModel() { FileId = copyModel.SourceObjectId, Overwrite = (int)this.FileSaveType, AutoDeleteWarning = 0, Recursive = (int)recursive },
						ct);
				}
				, maxRetryCount, 5, ct, jugeForRetryFunc);
			}
		}
		/// <summary>
		/// Activates the first open window of type TWindow, if there is one. Called with Window
		/// itself, so every open window matches and the first in Application.Current.Windows is
		/// brought forward before the dialog opens.
		/// </summary>
		private static void ShowActivate<TWindow>() where TWindow : Window, new()
		{
			var win = Application.Current.Windows.OfType<TWindow>().FirstOrDefault();
			if (win != null)
			{
				win.Activate();
			}
		}
		/// <summary>
		/// Handles one name conflict on the dispatcher thread. While IsVisibleToNext is false it
		/// opens the copy-settings dialog modally; once it is true, TmpFileSaveType is copied back
		/// over the NoCopy value that DuplicateCheck left. Returns false for Cancel or for a failed
		/// child walk, and callers treat that as a stop.
		/// </summary>
		private async Task<bool> RecursiveCopy(CopyModel copyModel, CancellationToken ct)
		{
			if (!IsVisibleToNext)
			{
				// The dialog callback ignores its result, so the switches below act on
				// FileSaveType as it stands when the modal ShowDialog returns.
				DialogParameters dlgParams = new DialogParameters();
				dlgParams.Add("DestinationPath", copyModel.DestinationPath);
				dlgParams.Add("SourceText", copyModel.SourceText);
				ShowActivate<Window>();
				// ダイアログ表示
				folderModel.DialogService.ShowDialog("CopySettingConfirmDialogView", dlgParams, (ret) =>
				{
				});
			}
			else
			{
				// 問い合わせ画面の設定を反映
				FileSaveType = this.TmpFileSaveType;
			}

            // コピー先にフォルダ内にファイルが同名が存在した場合に、確認する設定のとき
            // コピー先の同一箇所にファイルが存在していた場合
            if (copyModel.ObjectType == EnumObjectType.Folder)
            {
                // For a folder, OverWrite resends the copy recursively in overwrite mode.
                // ReNameCopy walks into the existing folder of the same name and resolves each
                // child. Cancel stops the caller.
                switch (this.FileSaveType)
                {
                    case FileSaveType.OverWrite:
                        await CopyAsync(copyModel, ct, Recursive.Run);
                        break;
                    case FileSaveType.ReNameCopy:
                        // 同名でないコピー元フォルダ・ファイルが存在するか
                        if (!await CopyTargetListAsync(copyModel, ct))
                        {
                            return false;
                        }
                        break;
                    case FileSaveType.Cancel: //「OK」「共通設定で処理する」「すべて中止」でフラグが変わることはないけど、、、、
                        return false;
                }
            }
            else
            {
                // For a file, OverWrite and ReNameCopy both resend one non-recursive copy with the
                // current FileSaveType as the overwrite mode.
                switch (this.FileSaveType)
                {
                    case FileSaveType.OverWrite:
                    case FileSaveType.ReNameCopy:
                        await CopyAsync(copyModel, ct, Recursive.None);
                        break;
                    case FileSaveType.Cancel: //「OK」「共通設定で処理する」「すべて中止」でフラグが変わることはないけど、、、、
                        return false;
                }
            }

            // Also reached for save types not named in the switches, such as NoCopy or Confirm;
            // these copy nothing here, yet the caller goes on.
            return true;
		}

		/// <summary>
		/// Walks one folder-level conflict. It finds the destination child folder with the source's
		/// name, lists every child of the source folder page by page, then copies each child into
		/// that existing folder with the same probe-then-resolve steps used at the top level. A
		/// null listing or a missing match returns false. An API error on one child is recorded and
		/// the next child is tried; cancellation returns false.
		/// </summary>
		private async Task<bool> CopyTargetListAsync(CopyModel targetModel, CancellationToken ct)
		{
			List<CopyModel> copyModels = new List<CopyModel>();
			Res destinationList = await GetTargetList(targetModel.DestinationObjectId);
			if (destinationList == null)
			{
				return false;
			}

			// コピー先の取得
			FetchFolderObjectInfoInnerModel destinationObject = destinationList.FolderObjects.FirstOrDefault(c => c.FolderName == targetModel.SourceText);
			// Offset 0 was fetched above, so the search goes on from offset 300 in 300-item steps
			// until the name is found or ResultAllCount is passed; with 650 entries it reads
			// offsets 0, 300 and 600.
			for (int destOffset = FetchLimit; destinationObject == null && destOffset < destinationList.ResultAllCount; destOffset += FetchLimit)
			{
				destinationList = await GetTargetList(targetModel.DestinationObjectId, destOffset);
				if (destinationList == null)
				{
					return false;
				}
				destinationObject = destinationList.FolderObjects.FirstOrDefault(c => c.FolderName == targetModel.SourceText);
			}

			// コピー済み（キャンセルされている等）なので、処理終了
			if (destinationObject == null)
			{
				return false;
			}

			Res sourceList = await GetTargetList(targetModel.SourceObjectId);
			if (sourceList == null)
			{
				return false;
			}

			// ページ取得を行うとき必要件数を取得するため
			int loopCount =
				Convert.ToInt32(
					Math.Ceiling((double)sourceList.ResultAllCount / (double)FetchLimit)
					) == 0
				? 1
				: Convert.ToInt32(Math.Ceiling((double)sourceList.ResultAllCount / (double)FetchLimit));
			// loopCount is ceil(ResultAllCount / 300) with a minimum of 1, so an empty source
			// folder still makes one pass over its first page; 301 children give two pages, at
			// offsets 0 and 300.
			for (int i = 1; i <= loopCount; i++)
			{
				if (i != 1)
				{
					int offset = ((i - 1) * FetchLimit);
					sourceList = await GetTargetList(targetModel.SourceObjectId, offset);
					if (sourceList == null)
					{
						return false;
					}
				}

				foreach (FetchFolderObjectInfoInnerModel childFolder in sourceList.FolderObjects)
				{
					// All children are collected in memory before any copy starts, with folders
					// before files within each page, and every one targets the existing
					// destination folder's id and path.
					copyModels.Add(new CopyModel(destinationObject.FolderId, destinationObject.FolderPath, childFolder.FolderId, childFolder.FolderName, EnumObjectType.Folder));
				}
				foreach (FetchFileObjectInfoInnerModel childFile in sourceList.FileObjects)
				{
					copyModels.Add(new CopyModel(destinationObject.FolderId, destinationObject.FolderPath, childFile.FileId, childFile.FileName, EnumObjectType.File));
				}
			}

			foreach (CopyModel copyModel in copyModels)
			{
				try
				{
					if (await DuplicateCheck(copyModel, ct))
					{
						// Goes back through the dispatcher-marshalled callback to RecursiveCopy,
						// so nested folders recurse one level per call; a false result aborts this
						// level and, through the callers, every enclosing level.
						bool result = await RecursiveCopyFunc(copyModel);
						if (!result)
						{
							return false;
						}
					}
					// Marks that something was copied, so the completion callback reloads the
					// list.
					ReloadFlg = true;
				}
				catch (Exception ex)
				{
					LogSingleton.Instance.Error(ex);
					var message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
					if (ex is OperationCanceledException)
					{
						return false;
					}
					else if (ex is ApiErrorException apiErr)
					{
						message = GenerateCopyErrorMessage(apiErr);
					}
					ErrMessages.Add(message);
				}
			}
			return true;
		}
		#endregion


		#region 移動

		/// <summary>
		/// Asks for confirmation unless the user opted out earlier, then runs Move under the
		/// exclusive controller in the same way as the copy path, passing the move summary message
		/// and OperationType.Cut to the completion notice.
		/// </summary>
		private void OnMoveFiles(IObjectItemModel destinationObject, List<IObjectItemModel> sourceObjects)
		{
			// 確認
			CheckBoxMessageDialogHelper checkBoxMessageDialogHelper = new CheckBoxMessageDialogHelper(DontShowNextTime.Move, MessagesForUsers.I_PROJ0000_110001__移動__連番付与確認, folderModel.InjectionModel.AccountId);
			// result starts as None, so the move goes ahead only if the dialog callback has set it
			// to Yes by the time ShowDialog returns.
			if (!checkBoxMessageDialogHelper.DontShowNextTime)
			{
				// ダイアログ表示（キャンセルされたとき、処理終了）
				ButtonResult result = ButtonResult.None;

				// ダイアログで選ばれた結果をキャプチャして設定
				checkBoxMessageDialogHelper.ShowDialog(
					folderModel.DialogService,
					(ret) =>
					{
						result = ret.Result;
					}
					);
				if (result != ButtonResult.Yes) return;
			}

			// Captured before the worker starts, for PasteCompleteNotify to compare against.
			var selectedFolder = folderModel.SelectedFolder;
			int tmpPage = folderModel.CurrentPage.Value;
			bool isSearchResultDisplayed = folderModel.IsSearchResultDisplayed.Value;

			// Actionイベント生成
			Action<IObjectItemModel, List<IObjectItemModel>, List<MessagesForUsers>, FolderTreeItemViewModel, int, MessagesForUsers, bool, OperationType> PasteCompleteNotifyTarget = PasteCompleteNotify;

			// 排他処理付きで実行
			ExclusiveTask exTasks = ExclusiveFuncController.Instance.TryExecute(
				ExecutingServiceState.NowMoving,
				ct =>
				{
					// Blocks until Move has finished and queued its completion callback.
					Move(
						destinationObject,
						sourceObjects,
						errList =>
						{
							dispatcher.BeginInvoke(PasteCompleteNotifyTarget, destinationObject, sourceObjects, errList, selectedFolder, tmpPage, MessagesForUsers.E_PROJ0000_110032__移動__複数要因, isSearchResultDisplayed, OperationType.Cut);
						},
						ct).GetAwaiter().GetResult();
				}
			);

			// リプライによるエラー通知
			MessagesForUsers? message = exTasks.GetMessage();
			if (message != null)
			{
				messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.GetValueOrDefault());
			}
		}

		/// <summary>
		/// Moves items one by one from a copy of the list. View-only items are skipped with an
		/// error, and the loop stops at the first MoveAsync that returns false. Unlike Copy, the
		/// finally block always reports, even when there is no error and nothing moved.
		/// </summary>
		private async Task Move(IObjectItemModel destinationObject, List<IObjectItemModel> sourceObjects, Action<List<MessagesForUsers>> completeAction, CancellationToken ct)
		{
			try
			{
				List<IObjectItemModel> selectedList = [.. sourceObjects];

				foreach (IObjectItemModel item in selectedList)
				{
					//参照ユーザーのみ
					if (item.IsViewOnly)
					{
						ErrMessages.Add(MessagesForUsers.E_PROJ0000_110011__コピー移動貼り付け名前変更削除__フレッツ閲覧制限);
						continue;
					}
					// 移動に失敗したら終了
					if (!await MoveAsync(destinationObject, item, ct))
					{
						break;
					}
				}
			}
			catch (Exception ex)
			{
				LogSingleton.Instance.Error(ex);
				ErrMessages.Add(MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
			}
			finally
			{
				completeAction(ErrMessages.Distinct().ToList());
			}
		}

		/// <summary>
		/// 移動処理(再帰的でない)
		/// </summary>
		/// <param name="destinationObject"></param>
		/// <param name="objectItemModel"></param>
		/// <param name="ct"></param>
		/// <returns></returns>
		private async Task<bool> MoveAsync(IObjectItemModel destinationObject, IObjectItemModel objectItemModel, CancellationToken ct)
		{
			// 丸ごと移動（ドラッグ移動）
			if (destinationObject.ObjectType != EnumObjectType.Folder) return false;
			// A non-folder destination has already returned false without recording an error,
			// which stops Move. Moving an item onto the destination's parent or onto the
			// destination itself counts as success and makes no API call.
			if (objectItemModel.ObjectId == destinationObject.Parent?.ObjectId ||
				objectItemModel.ObjectId == destinationObject.ObjectId)
			{
				return true;
			}
			// Only the object count limits a move; unlike copy, no size limit is checked.
			var totalList = await GetFileCountAndFileSize(objectItemModel, ct);
			if (totalList == null)
			{
				return false;
			}

			if (D_FOLDER_LIST_SCREEN_MOVE_FILE_COUNT_LIMIT <= totalList?.totalCount)
			{
				ErrMessages.Add(MessagesForUsers.E_PROJ0000_110028__移動__移動元ファイル数上限超過);
				return false;
			}

			try
			{
				// Three attempts and no retry predicate, unlike CopyAsync.
				using (MoveObjectClient client = new MoveObjectInfoRepository().GetClient(folderModel.InjectionModel.InternetProtocol))
				{
					await CommonUtil.ExecuteApiWithRetryAsync(async () =>
					{
						await client.PostAsync(
							folderModel.InjectionModel,
							destinationObject.ObjectId,
							new MoveObjectRequestModel() { FileId = objectItemModel.ObjectId },
							ct);
					}
					, 3, 5, ct);
				}
				return true;
			}
			catch (Exception ex)
			{
				LogSingleton.Instance.Error(ex);
				var message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
				// Cancellation returns false with no message. Other failures record a mapped or
				// generic message and also return false, which stops the remaining moves.
				if (ex is OperationCanceledException)
				{
					return false;
				}
				else if (ex is ApiErrorException apiErr)
				{
					message = GenerateMoveErrorMessage(apiErr);
				}
				ErrMessages.Add(message);
				return false;
			}
		}
		#endregion

		/// <summary>
		/// フォルダ・ファイル一覧を取得
		/// </summary>
		/// <param name="objectId"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		private async Task<Res> GetTargetList(string objectId, int offset = 0)
		{
			// Fetches one page of up to 300 children of objectId at the given offset. The client
			// depends on whether TargetStrageType is Online, so the field must already hold the
			// current source item's type. On failure it records a message and returns null. A
			// cancellation records the generic system error as well, because that message is set
			// before the exception type is checked.
			try
			{
				Res repponse = null;
				using (IFetchObjectsClient fetchClient = SecurityOnlineFactory.GetFetchObjectInfoClient(
					folderModel.InjectionModel.InternetProtocol, TargetStrageType == StrageType.Online))
				{
					await CommonUtil.ExecuteApiWithRetryAsync(async () =>
					{
						var response = await fetchClient.GetAsync(
							folderModel.InjectionModel,
							objectId,
							new Req()
							{
								Limit = FetchLimit,
								Offset = offset
							});
						repponse = response;
					}
					);
				}
				return repponse;
			}
			catch (Exception ex)
			{
				LogSingleton.Instance.Error(ex);
				var message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
				if (ex is OperationCanceledException)
				{
					//終了
				}
				else if (ex is ApiErrorException apiErr)
				{
					message = GenerateFetchAllErrorMessage(apiErr);
				}
				ErrMessages.Add(message);

				return null;
			}
		}

		/// <summary>
		/// フォルダ・ファイル数とフォルダ・ファイルサイズを取得
		/// </summary>
		/// <param name="objectItemModel"></param>
		/// <param name="ct"></param>
		/// <returns></returns>
		private async Task<(long totalCount, long totalSize)?> GetFileCountAndFileSize(IObjectItemModel objectItemModel, CancellationToken ct)
		{
			// For a folder, the server supplies the totals. Security storage uses its own client
			// with a -1 argument and 3 attempts; other storage uses a 3600 argument and the retry
			// call's defaults. A file counts as one object of its own Size. Any failure records a
			// message, including the generic one on cancellation, and returns null.
			long totalCount = 0;
			long totalSize = 0;
			try
			{
				if (objectItemModel.ObjectType == EnumObjectType.Folder)
				{
					if (objectItemModel.StrageType == StrageType.Security)
					{
						using (FetchSecurityFolderAllObjectsClient client = new FetchSecurityFolderAllObjectInfoRepository().GetClient(folderModel.InjectionModel.InternetProtocol))
						{
							await CommonUtil.ExecuteApiWithRetryAsync(async () =>
							{
								FetchAllObjectInfoResponseModel responseModel = await client.GetAsync(
									folderModel.InjectionModel,
									objectItemModel.ObjectId,
									new FetchAllObjectInfoRequestModel(),
									ct, -1);
								// Example: 40 subfolders plus 9960 files give 10000, which both
								// copy and move refuse.
								totalCount = responseModel.TotalFolderCount + responseModel.TotalFileCount;
								totalSize = responseModel.TotalFileSize;
							}
							, 3, 5, ct);
						}
					}
					else
					{
						using (FetchAllObjectsClient client = new FetchAllObjectInfoRepository().GetClient(folderModel.InjectionModel.InternetProtocol))
						{
							await CommonUtil.ExecuteApiWithRetryAsync(async () =>
							{
								FetchAllObjectInfoResponseModel responseModel = await client.GetAsync(
									folderModel.InjectionModel,
									objectItemModel.ObjectId,
									new FetchAllObjectInfoRequestModel(),
									ct, 3600);
								totalCount = responseModel.TotalFolderCount + responseModel.TotalFileCount;
								totalSize = responseModel.TotalFileSize;
							}
							);
						}
					}
				}
				else
				{
					totalCount = totalCount + 1;
					totalSize = objectItemModel.Size;
				}

				return (totalCount, totalSize);
			}
			catch (Exception ex)
			{
				LogSingleton.Instance.Error(ex);
				var message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
				if (ex is OperationCanceledException)
				{
					//終了
				}
				else if (ex is ApiErrorException apiErr)
				{
					message = GenerateFetchAllErrorMessage(apiErr);
				}
				ErrMessages.Add(message);

				return null;
			}
		}

		/// <summary>
		/// HTTPレスポンスコードからエラーメッセージを生成
		/// </summary>
		/// <param name="ex">APIエラー例外</param>
		/// <returns>ユーザー向けエラーメッセージ</returns>
		private static MessagesForUsers GenerateCopyErrorMessage(ApiErrorException ex)
		{
			// Maps copy failures. 404, and a 409 with a bad destination path, give the not-found
			// message; other 409s depend on XFBSErrorCode; 502 has its own informational message;
			// every other status falls back to the generic system error.
			switch (ex.StatusCode)
			{
				case HttpStatusCode.NotFound:
					return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;

				case HttpStatusCode.Conflict:
					// A _21_ResourceExist here comes from the copies sent in RecursiveCopy, since
					// DuplicateCheck turns it into true at the probe step.
					switch (ex.XFBSErrorCode)
					{
						case XFBSErrorCode.InternalComputationErrorOccurred:
							return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
						case XFBSErrorCode._71_CopyImpossible: // フォルダ配下にコピー先は指定不可
							return MessagesForUsers.E_PROJ0000_110029__コピー__禁止動作;
						case XFBSErrorCode._21_ResourceExist:
							return MessagesForUsers.E_PROJ0000_110013__貼り付け__一部移動不可;
						case XFBSErrorCode.AlreadyExistsTheSameCommentObject: // OverWrite以外にオーバーライドを指定した場合
							return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
						case XFBSErrorCode.DestinationDirIdPathUnsatisfyingPath: // コピー先のObjectIdPathが正しくなかったら
							return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
						case XFBSErrorCode._29_NonAuthority:
							return MessagesForUsers.E_PROJ0000_110011__コピー移動貼り付け名前変更削除__フレッツ閲覧制限;
						case XFBSErrorCode.CompressionNotComplete:
						case XFBSErrorCode.CompressionCancel:
						case XFBSErrorCode.CompressionInProgress:
						case XFBSErrorCode.CompressionFail:
							return MessagesForUsers.FileIsBeingCompressed;
						case XFBSErrorCode.ErrorOccurredDuringCompression:
							return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
						case XFBSErrorCode.AnErrorOccurredInLockFile:
							return MessagesForUsers.E_PROJ0000_110016__名前変更移動削除__MSO編集中;
						case XFBSErrorCode.UnableToTryToLockFile:
							return MessagesForUsers.E_PROJ0000_110016__名前変更移動削除__MSO編集中;
						default:
							return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
					}
				case HttpStatusCode.BadGateway:
					return MessagesForUsers.I_PROJ0000_110002__コピー__502エラー発生;
				default:
					return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
			}
		}
		/// <summary>
		/// HTTPレスポンスコードからエラーメッセージを生成
		/// </summary>
		/// <param name="ex">APIエラー例外</param>
		/// <returns>ユーザー向けエラーメッセージ</returns>
		private static MessagesForUsers GenerateMoveErrorMessage(ApiErrorException ex)
		{
			// Same shape as the copy mapping but with move-specific 409 codes; there is no 502
			// case, so a 502 gives the generic error.
			switch (ex.StatusCode)
			{
				case HttpStatusCode.NotFound:
					return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;

				case HttpStatusCode.Conflict:
					switch (ex.XFBSErrorCode)
					{
						case XFBSErrorCode._8_MovementImpossible:
							return MessagesForUsers.YouCannotMoveYourselfToAnyOfThe;
						case XFBSErrorCode._21_ResourceExist:
							return MessagesForUsers.E_PROJ0000_110013__貼り付け__一部移動不可;
						case XFBSErrorCode.MoveDestinationIsSameFolder:
							return MessagesForUsers.CannotMoveToSameFolder;
						case XFBSErrorCode.CouldNotSatisfyRequestHeaders:
							return MessagesForUsers.E_PROJ0000_110013__貼り付け__一部移動不可;
						case XFBSErrorCode._29_NonAuthority:
							return MessagesForUsers.E_PROJ0000_110011__コピー移動貼り付け名前変更削除__フレッツ閲覧制限;
						case XFBSErrorCode.CompressionNotComplete:
						case XFBSErrorCode.CompressionCancel:
						case XFBSErrorCode.CompressionFail:
							return MessagesForUsers.FileIsBeingCompressed;
						case XFBSErrorCode.AnErrorOccurredInLockFile:
							return MessagesForUsers.E_PROJ0000_110016__名前変更移動削除__MSO編集中;
						case XFBSErrorCode.UnableToTryToLockFile:
							return MessagesForUsers.E_PROJ0000_110016__名前変更移動削除__MSO編集中;
						default:
							return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
					}
				default:
					return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
			}
		}
		/// <summary>
		/// HTTPレスポンスコードからエラーメッセージを生成
		/// </summary>
		/// <param name="ex">APIエラー例外</param>
		/// <returns>ユーザー向けエラーメッセージ</returns>
		private static MessagesForUsers GenerateFetchAllErrorMessage(ApiErrorException ex)
		{
			// Used for listing and total-count failures; only 404 and some 409 codes get specific
			// messages.
			switch (ex.StatusCode)
			{
				case HttpStatusCode.NotFound:
					return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;

				case HttpStatusCode.Conflict:
					switch (ex.XFBSErrorCode)
					{
						// HTTP409 errorCode : 009
						case XFBSErrorCode.InternalComputationErrorOccurred:
							return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
						// HTTP409 errorCode : 031
						case XFBSErrorCode._21_ResourceExist:
							return MessagesForUsers.E_PROJ0000_110013__貼り付け__一部移動不可;
						// HTTP409 errorCode : 110
						case XFBSErrorCode.CompressionNotComplete:
						case XFBSErrorCode.CompressionCancel:
						case XFBSErrorCode.CompressionFail:
							return MessagesForUsers.FileIsBeingCompressed;
						case XFBSErrorCode.AnErrorOccurredInLockFile:
							return MessagesForUsers.E_PROJ0000_110016__名前変更移動削除__MSO編集中;
						case XFBSErrorCode.UnableToTryToLockFile:
							return MessagesForUsers.E_PROJ0000_110016__名前変更移動削除__MSO編集中;
						default:
							return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
					}
				default:
					return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
			}
		}

		/// <summary>
		/// Runs on the dispatcher thread after a copy or move. It shows one dialog for a single
		/// error, or a combined dialog headed by message for several. It then works out which
		/// folder to select, how to refresh the list and which object ids to reload, and publishes
		/// all of that as one reload event.
		/// </summary>
		private void PasteCompleteNotify(IObjectItemModel destinationObject, List<IObjectItemModel> sourceObjects, List<MessagesForUsers> errorMessages, FolderTreeItemViewModel selectedFolderBeforePaste, int tmpPage, MessagesForUsers message, bool isSearchResultDisplayed, OperationType operationType)
		{
			// エラーメッセージを表示
			if (errorMessages.Count > 0)
			{
				if (1 < errorMessages.Count)
				{
					MultiErrorShowDialogHelper.ShowErrorDialog(message, errorMessages);
				}
				else
				{
					messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, errorMessages.First());
				}
			}

			//追加したオブジェクトも一緒に画面を表示更新させる
			if (FolderModel.ObjectIdTreeItems.Count == 0)
			{
				//クリアされており、直接貼り付ける方法なし
			}
			// すべてのツリーが展開されている状態で、フォルダ検索などを実行して、「フォルダを開く」をクリックで、ツリーの更新処理にて選択しているフォルダ更新化を発火させたい
			else if (selectedFolderBeforePaste == null)
			{
				// With no folder selected before the paste, a plain reload built from folderModel
				// is published. When the static ObjectIdTreeItems is empty, nothing is published
				// at all.
				eventAggregator.GetEvent<OnClickFolderListHeaderReloadButtonEvent>().Publish(new ReloadParam(folderModel));
			}
			else
			{
				bool isInFolderSelected = sourceObjects.Any(v => v.ObjectType == EnumObjectType.Folder);
				bool isSameTargetFolder = destinationObject.ObjectId == selectedFolderBeforePaste.ObjectId;
				// This flag and isParentFolderInnerSelected are plain string-prefix tests on
				// ObjectIdPath, so each holds for the selected folder itself as well as for
				// anything beneath it.
				bool isTargetFolderInnerSelected = destinationObject.ObjectIdPath.StartsWith(selectedFolderBeforePaste.ObjectIdPath);
				// True when any source sat directly inside the selected folder.
				bool isSourceRootFolderSelected = sourceObjects.Where(item => selectedFolderBeforePaste.ObjectIdPath == item.Parent?.ObjectIdPath).Any();
				bool isParentFolderInnerSelected = sourceObjects.Where(item => item.ObjectIdPath.StartsWith(selectedFolderBeforePaste.ObjectIdPath)).Any();

				// Starts from the folder and page captured before the paste.
				ReloadParam param = new ReloadParam() { prevtSelectFolderId = selectedFolderBeforePaste.ObjectId, prevPage = tmpPage };

				// コピーした場合は、親フォルダ更新
				// 移動した場合は、親フォルダ更新
				if (operationType == OperationType.Cut)
				{
					// 移動先の親フォルダを取得
					var nextFolder = sourceObjects
					.Where(item => item.ObjectType == EnumObjectType.Folder && item.Parent != null && selectedFolderBeforePaste.ObjectIdPath.StartsWith(item.ObjectIdPath))
					.Select(item => item.Parent)
					.OrderBy(item => item.ObjectIdPath.Split('/').Length - 1)
					.FirstOrDefault();

					// nextFolder is the parent of a moved folder that was the selected folder or
					// one of its ancestors, taking the parent with the fewest '/' separators.
					// Example: with a/b/c selected, moving folder a/b, whose parent is a, selects
					// a, because the old selection has moved away; otherwise the selection stays.
					if (nextFolder != null)
					{
						param.nextSelectFolderId = nextFolder.ObjectId;
					}
					else
					{
						param.nextSelectFolderId = selectedFolderBeforePaste.ObjectId;
					}

					if (!isSearchResultDisplayed)
					{
						// フォルダ選択状態
						// フォルダ検索結果を表示していない場合
						// ・同フォルダの移動の場合、表示を更新させる
						// ・選択しているフォルダに移動先がある場合
						// ・移動元に選択しているフォルダが含まれる場合
						param.listReloadType = ReloadParam.ListReloadType.Reload;
						// Outside search, the list reloads unless the selection stayed in place,
						// the destination is another folder and no item came directly from the
						// selected folder.
						if (nextFolder == null)
						{
							if (!isSameTargetFolder && !isSourceRootFolderSelected)
							{
								param.listReloadType = ReloadParam.ListReloadType.None;
							}
						}
					}
					else
					{
						// フォルダ検索結果を表示している場合
						// ・移動先が親フォルダの場合、表示を更新させる
						if (nextFolder != null)
						{
							// In search results, moving the selection away always reloads.
							param.listReloadType = ReloadParam.ListReloadType.Reload;
						}
						else
						{
							// ・選択しているフォルダに移動先がある場合
							// ・移動元が、選択しているフォルダの配下に存在する場合
							if (!isTargetFolderInnerSelected && !isParentFolderInnerSelected)
							{
								// Neither the destination nor any source lies in or under the
								// selected folder, so the results stay as they are; otherwise the
								// search is rerun.
								param.listReloadType = ReloadParam.ListReloadType.None;
							}
							else
							{
								param.listReloadType = ReloadParam.ListReloadType.Search;
							}
						}
					}

					if (isInFolderSelected)
					{
						// The HashSet removes duplicate parent ids, and the destination is added
						// only if it is not already among them.
						var parentFolder = sourceObjects.Where(item => item.ObjectType == EnumObjectType.Folder && item.Parent != null).Select(item => item.Parent.ObjectId).ToHashSet();
						param.reloadObjectIds.AddRange(parentFolder);
						if (!parentFolder.Contains(destinationObject.ObjectId))
						{
							param.reloadObjectIds.Add(destinationObject.ObjectId);
						}
						if (nextFolder != null && !parentFolder.Contains(param.nextSelectFolderId))
						{
							param.reloadObjectIds.Add(param.nextSelectFolderId);
						}
					}
					else
					{
						// Moving only files reloads no object ids.
						param.reloadObjectIds.Clear();
					}
				}
				else
				{
					// 親フォルダないフォルダ・ファイル選択状態
					param.nextSelectFolderId = selectedFolderBeforePaste.ObjectId;
					// A copy never changes the selection. Outside search the list reloads only
					// when the destination is the selected folder; in search the search is rerun
					// when the destination lies in or under it.
					if (!isSearchResultDisplayed)
					{
						// フォルダ検索結果を表示していない場合
						// ・同フォルダの移動の場合、表示を更新させる
						if (isSameTargetFolder)
						{
							param.listReloadType = ReloadParam.ListReloadType.Reload;
						}
						else
						{
							param.listReloadType = ReloadParam.ListReloadType.None;
						}
					}
					else
					{
						// フォルダ検索結果を表示している場合
						// ・選択しているフォルダに移動先がある場合
						if (isTargetFolderInnerSelected)
						{
							param.listReloadType = ReloadParam.ListReloadType.Search;
						}
						else
						{
							param.listReloadType = ReloadParam.ListReloadType.None;
						}
					}

					if (isInFolderSelected)
					{
						// After folders are copied only the destination's id is reloaded; copying
						// only files reloads none.
						param.reloadObjectIds.Add(destinationObject.ObjectId);
					}
					else
					{
						param.reloadObjectIds.Clear();
					}
				}

				// 一覧を再取得する
				eventAggregator.GetEvent<OnClickFolderListHeaderReloadButtonEvent>().Publish(param);
			}
		}

		/// <summary>
		/// One copy request: the destination folder's id and path, the source's id and name, and
		/// whether the source is a folder or a file. Used both for top-level items and for children
		/// built in CopyTargetListAsync.
		/// </summary>
		public class CopyModel
		{
			public string DestinationObjectId;
			public string DestinationPath;
			public string SourceObjectId;
			public string SourceText;
			public EnumObjectType ObjectType;

			public CopyModel(string destinationObjectId, string destinationPath, string sourceObjectId, string sourceText, EnumObjectType objectType)
			{
				DestinationObjectId = destinationObjectId;
				DestinationPath = destinationPath;
				SourceObjectId = sourceObjectId;
				SourceText = sourceText;
				ObjectType = objectType;
			}
		}
	}
}
