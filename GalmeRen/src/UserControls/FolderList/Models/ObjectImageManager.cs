/*
 * Supplies the icons and thumbnails shown for folder-list items. SetThumbnail queues work on a
 * lightweight parallel executer that downloads a thumbnail, decodes it at 70x70 in
 * StreamBitmapImage, registers it with the nested DownloadedImageManager, and posts SetIconImage
 * to the UI thread. SetIconImage picks a bundled resource icon from the folder kind or file
 * extension when it needs one, then hands the bitmap to DownloadedImageManager, which records
 * which models show each downloaded bitmap. A 30-second timer sweeps those weak references and
 * disposes the wrapped stream of any downloaded bitmap that no live model still shows. Instance
 * must be read before use, because that getter wires the dispatcher and executer and starts the
 * timer.
 */
using System.Collections.Generic;
using System.Net;
using System.Windows.Threading;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Core;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.ViewModels;
using System.Collections.Concurrent;
using System.Windows.Media.Imaging;
using System.IO;
using System.Threading;
using System.Windows;
using System.Net.Http;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Utils;
using GalmeRen.API.Models;
using log4net;
using System.Security.Cryptography;
using System;
using System.Timers;
using GalmeRen.API.Const;

namespace GalmeRen.UserControls.FolderList.Models
{
	/// <summary>
	/// Singleton; the constructor leaves dispatcher and lightWeightExecuter null, so only the
	/// Instance getter produces a usable object.
	/// </summary>
	public class ObjectImageManager
	{
		#region メンバー変数
		/// <summary>シングルトンインスタンス</summary>
		private static ObjectImageManager instance = null;

		/// <summary>軽量処理用データ処理優先度付き実行器</summary>
		private DefaultParallelActionExecuter lightWeightExecuter = null;

		/// <summary>
		/// Lightweight-task dispatcher; its cancellation token is linked into every thumbnail job
		/// in SetThumbnail.
		/// </summary>
		private ParallelActionDispatcher dispatcher;

		/// <summary>
		/// Tracks downloaded thumbnails and the models that show them; its sweep timer is enabled
		/// in the Instance getter.
		/// </summary>
		private readonly DownloadedImageManager dlImageManager = new DownloadedImageManager();
		#endregion

		#region インスタンス
		/// <summary>
		/// シングルトンインスタンスを取得する
		/// </summary>
		/// <returns></returns>
		public static ObjectImageManager Instance
		{
			get
			{
				if (instance == null)
				{
					// Fields are assigned after construction, so the executer and the running
					// timer exist only once this branch has run.
					instance = new ObjectImageManager();
					instance.dispatcher = ParallelActionDispatcherSingleton.GetInst(DispatchType.ForLightWeightTask);
					instance.lightWeightExecuter = new DefaultParallelActionExecuter(instance.dispatcher);
					// Enabling the timer here starts the periodic RemoveUnreferencedImage sweep on
					// a thread-pool thread.
					instance.dlImageManager.WatchTimer.Enabled = true;
				}

				return instance;
			}
		}
		#endregion

		/// <summary>
		/// Instance を破棄する
		/// </summary>
		public static void Reset()
		{
			// The next Instance access builds a fresh manager with a new executer and a new
			// DownloadedImageManager.
			instance = null;
		}

		/// <summary>ローディング用のBitmapImage</summary>
		public readonly BitmapImage LoadingBitmp = new BitmapImage(new Uri("pack://application:,,,/Resources/Loading.gif", UriKind.Absolute));

		#region サムネイル取得処理
		/// <summary>
		/// オブジェクトに対するサムネイルを取得する
		/// </summary>
		/// <param name="uiThread">UIスレッド</param>
		/// <param name="item">モデル</param>
		/// <param name="isFolderListIconMode">アイコンモードか</param>
		public void SetThumbnail(Dispatcher uiThread, InternetProtocolType InternetProtocol, CommonInjectionModel InjectionModel, ObjectItemModel item, bool isFolderListIconMode, CancellationToken token1)
		{
			bool isOnline = item.StrageType == Core.Commanders.StrageType.Online;
			// The job stops if either the caller's token or the executer's dispatcher token is
			// cancelled.
			var token = CancellationTokenSource.CreateLinkedTokenSource(token1, lightWeightExecuter.GetDispatcherCancellationToken()).Token;
			// Model properties are set on the UI thread through BeginInvoke; the worker does not
			// wait for SetIconImage to finish.
			Action<BitmapImage> setThumbnail = new Action<BitmapImage>((BitmapImage bmpImg) => {
				uiThread.BeginInvoke(() => {
					SetIconImage(item, bmpImg, isFolderListIconMode);
				});
			});
			Action func = new Action(() =>
			{
				// Checked first because the queued action may run long after it was added.
				if (token.IsCancellationRequested)
					return;

				using (var thumbnailClient = SecurityOnlineFactory.GetDownloadFileClient(InternetProtocol, isOnline))
				{
					// An empty ThumbUrl skips the download. Passing null makes SetIconImage
					// fall back to the file-type icon.
					if (String.IsNullOrEmpty(item.ThumbUrl))
					{
						setThumbnail(null);
						return;
					}

					var downloadFileParameter = SecurityOnlineFactory.GetDownloadFileParameter(isOnline);
					downloadFileParameter.ImageSize = ImageSize.Thumb;
					thumbnailClient.CancelToken = token;

					try
					{
						token.ThrowIfCancellationRequested();
						// The worker thread blocks on the async retry wrapper;
						// GetAwaiter().GetResult() rethrows the original exception, so the typed
						// catches below see it directly.
						CommonUtil.ExecuteApiWithRetryAsync(async () =>
						{
							await thumbnailClient.DownloadAsync(InjectionModel, item.ObjectId, "", downloadFileParameter);
						}, token: token).GetAwaiter().GetResult();

						BitmapImage bmp = null;
						// When the download leaves memoryStream null, bmp stays null and
						// SetIconImage falls back to the file-type icon.
						if (thumbnailClient.memoryStream != null)
						{
							// If decoding throws, bmp stays null and the file-type icon is used;
							// if AddDownloadedImage throws, the decoded bitmap is still shown but
							// is not tracked for cleanup.
							try
							{
								bmp = StreamBitmapImage(thumbnailClient.memoryStream, this.iconSize);
								dlImageManager.AddDownloadedImage(bmp, item.ObjectPath);
							}
							catch { }
						}

						setThumbnail(bmp);
					}
					catch (OperationCanceledException) { }
					catch (ApiErrorException exception)
					{
						// The raw exception is logged first, then OutputGetImagedExceptionLog logs
						// a user-facing message; exception types other than these two leave the
						// action unhandled.
						LogSingleton.Instance.Error(exception);
						this.OutputGetImagedExceptionLog(exception);
						setThumbnail(null);
					}
				}
			});
			// Only queues the job, so SetThumbnail returns before any download starts.
			lightWeightExecuter.AddAction(func);
		}

		#region PluginModule
		/// <summary>
		/// Wrapping the stream in WrapperStream lets RemoveUnreferencedImage recognise and dispose
		/// it later. OnLoad reads the whole stream at EndInit. Because both decode dimensions are
		/// set, the image is scaled to exactly 70x70 without keeping its aspect ratio. Freeze makes
		/// the bitmap usable from the UI thread, though it was built on a worker thread.
		/// </summary>
		private BitmapImage StreamBitmapImage(MemoryStream memoryStream, Size size)
		{
			var ws = new WrapperStream(memoryStream);

			BitmapImage bitmap = new BitmapImage();
			bitmap.BeginInit();
			bitmap.CacheOption = BitmapCacheOption.OnLoad;
			bitmap.CreateOptions = BitmapCreateOptions.None;
			bitmap.StreamSource = ws;
			bitmap.Rotation = Rotation.Rotate0;
			bitmap.DecodePixelHeight = (int)size.Height; // 縮小サイズ
			bitmap.DecodePixelWidth = (int)size.Width; // 縮小サイズ
			bitmap.EndInit();
			bitmap.Freeze();
			return bitmap;
		}
		#endregion
		/// <summary>
		/// 画像取得時のエラー
		/// </summary>
		/// <param name="ex"></param>
		private void OutputGetImagedExceptionLog(ApiErrorException ex)
		{
			// E_COMMON_090012 is the default for any status code not listed below. An OK status returns
			// without logging.
			var messageType = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;

			// Maps the HTTP status to a user message; for example, NotFound selects
			// E_COMMON_090007 and ServiceUnavailable keeps E_COMMON_090012.
			switch (ex.StatusCode)
			{
				// 正常時
				case System.Net.HttpStatusCode.OK:
					return;
				case System.Net.HttpStatusCode.Unauthorized:
					messageType = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    break;
				case System.Net.HttpStatusCode.NotFound:
					messageType = MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
					break;
				case System.Net.HttpStatusCode.MethodNotAllowed:
                    messageType = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    break;
				case System.Net.HttpStatusCode.Conflict:
					// A Conflict with an error code that is not listed keeps the E_COMMON_090012 default.
					switch (ex.XFBSErrorCode)
					{
						case XFBSErrorCode.ADMIN_ACCOUNT_EXIST:
							messageType = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
							break;
						case XFBSErrorCode.ILLEGAL_FILE_NAME:
							messageType = MessagesForUsers.E_PROB0100_090001__バックアップ設定失敗__ファイル指定失敗_無効な文字列;
							break;
						case XFBSErrorCode._10_Inaccessible:
							messageType = MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない;
							break;
						case XFBSErrorCode._29_NonAuthority:
							messageType = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
							break;
						case XFBSErrorCode.BAD_REQUEST:
							messageType = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
							break;
						case XFBSErrorCode.NOT_AD_ACCOUNT:
							messageType = MessagesForUsers.E_PROM0000_110001__同期フォルダ__作成者都合;
							break;
						case XFBSErrorCode.SYNCFOLDER_ERROR:
							messageType = MessagesForUsers.E_PROM0000_110001__同期フォルダ__作成者都合;
							break;
						case XFBSErrorCode._121_SyncQuotalimitOver:
							messageType = MessagesForUsers.E_PROM0000_110002__同期フォルダ__設定容量超過;
							break;
						case XFBSErrorCode.REGIST_USER_STANDARD_SYNCFOLDER_ERROR:
							messageType = MessagesForUsers.E_PROM0000_110004__同期フォルダ__プラン変更無料;
							break;
						case XFBSErrorCode.SMARTPHONE_UPLOAD_ERROR:
							messageType = MessagesForUsers.E_PROM0000_110001__同期フォルダ__作成者都合;
							break;
					}
					break;
				case System.Net.HttpStatusCode.ServiceUnavailable:
					messageType = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
					break;
			}

			// Only the generated text of the chosen message is logged; it is not shown to the user
			// here.
			LogSingleton.Instance.Error(messageType.GenerateMessage());
		}
		#endregion
		#region オブジェクトの種類別に画像を設定する
		/// <summary>
		/// ファイルオブジェクトに対してアイコン画像を設定する
		/// </summary>
		/// <param name="model">モデル</param>
		/// <param name="isFolderListIconMode">アイコンモードかどうか</param>
		public void SetIconImage(ObjectItemModel model, BitmapImage iconBitmapImage, bool isFolderListIconMode, bool isInitialize = false)
		{
			// A non-null iconBitmapImage is kept as the image shown; a resource icon is loaded
			// only when none is given and a file name is chosen below.
			var bmpImg = iconBitmapImage;
			string filename = "";
			// Concatenating a null suffix adds nothing, so icon mode gives "icnFolder.png" and
			// list mode gives "icnFolderSmall.png".
			string suffixSize = isFolderListIconMode ? null : "Small";
			if (model is FolderTreeItemViewModel)
			{
				// Tree items always use the small icons, whatever isFolderListIconMode says.
				suffixSize = "Small";
			}
			// オンラインストレージオブジェクトの場合
			if (model.ObjectType == Core.Commanders.EnumObjectType.Folder)
			{
				// フォルダ処理
				switch (model.VirtualFolderType)
				{
					case VirtualFolderType.OnlineRootFolder:
						filename = "icnOnlineStorage" + suffixSize + ".png";
						break;
					case VirtualFolderType.SecurityRootFolder:
						filename = "icnSecurityArea" + suffixSize + ".png";
						break;
					case VirtualFolderType.AutoBackupRootFolder:
						filename = "icnAutoBackupFolder" + suffixSize + ".png";
						break;
					case VirtualFolderType.AutoBackupUserRootFolder:
						filename = "icnAutoUserFolder" + suffixSize + ".png";
						break;
					case VirtualFolderType.ManualBackupRootFolder:
						filename = "icnManualBackupFolder" + suffixSize + ".png";
						break;
					case VirtualFolderType.ManualBackupUserRootFolder:
						filename = "icnManualUserFolder" + suffixSize + ".png";
						break;
					default:
						// Folders that are not virtual roots are told apart by their folder type.
						switch (model.Type)
						{
							case FolderType.MyFolder:
								filename = "icnMyFolder" + suffixSize + ".png";
								break;
							case FolderType.GroupFolder:
								filename = "icnGroupFolder" + suffixSize + ".png";
								break;
							case FolderType.AutoBackUpFolder:
								filename = "icnAutoBackupFolder" + suffixSize + ".png";
								break;
							case FolderType.SmartPhoneFolder:
								filename = "icnSmartPhoneFolder" + suffixSize + ".png";
								break;
							case FolderType.MailUploadFolder:
								filename = "icnMailUploadFolder" + suffixSize + ".png";
								break;
							case FolderType.DeviceFolder:
								filename = "icnDeviceFolder" + suffixSize + ".png";
								break;
							case FolderType.SyncFolder:
								filename = "icnSyncFolderRoot" + suffixSize + ".png";
								break;
							case FolderType.AzukeruInfo:
								filename = "icnNoticeFolder" + suffixSize + ".png";
								break;
							case FolderType.FTPFolder:
								filename = "icnFtpUploadFolder" + suffixSize + ".png";
								break;
							default:
								// Children of a sync folder get a creator or participant icon from
								// IsSyncFolderCreator; other folders get the plain icon.
								if (model.Parent != null && model.Parent.Type == FolderType.SyncFolder)
								{
									if (model.IsSyncFolderCreator) // ユーザフォルダ作成者
									{
										filename = "icnSyncFolderAuth" + suffixSize + ".png";
									}
									else
									{
										filename = "icnSyncFolderPart" + suffixSize + ".png";
									}
								}
								else
								{
									filename = "icnFolder" + suffixSize + ".png";
								}
								break;
						}
						break;
				}
			}
			else
			{
				// ファイル処理
				if (iconBitmapImage == null && !isInitialize)
				{
					// The extension comes from the displayed text; any type not listed here gets
					// icnFile.
					switch (FileType.GetFileType(Path.GetExtension(model.Text.Value)))
					{
						case EnumFileType.Image:
							filename = "icnImage" + suffixSize + ".png";
							break;
						case EnumFileType.Movie:
							filename = "icnMovie" + suffixSize + ".png";
							break;
						case EnumFileType.Sound:
							filename = "icnSound" + suffixSize + ".png";
							break;
						case EnumFileType.Word:
							filename = "icnWord" + suffixSize + ".png";
							break;
						case EnumFileType.PowerPoint:
							filename = "icnPowerpoint" + suffixSize + ".png";
							break;
						case EnumFileType.Excel:
							filename = "icnExcel" + suffixSize + ".png";
							break;
						case EnumFileType.Pdf:
							filename = "icnPdf" + suffixSize + ".png";
							break;
						default:
							filename = "icnFile" + suffixSize + ".png";
							break;
					}
				}
			}

			if (!String.IsNullOrEmpty(filename))
			{
				model.InnerIconSource = "/Resources/FolderList/" + filename;
				if (bmpImg == null)
					bmpImg = GetResourceImage(filename);
			}
			// Runs on every path, null included, so IconBitmapImage is always replaced.
			dlImageManager.SetImageReference(model, bmpImg);
			return;
		}

		/// <summary>
		/// Cache keyed by file name, so each resource icon is created once and the same instance is
		/// shared by every model that uses it.
		/// </summary>
		private readonly Dictionary<string, BitmapImage> ResourceImages = new Dictionary<string, BitmapImage>();
		public BitmapImage GetResourceImage(string iconResourceName)
		{
			BitmapImage bmpImg;
			if (!ResourceImages.TryGetValue(iconResourceName, out bmpImg))
			{
				bmpImg = new BitmapImage(new Uri(string.Format("pack://application:,,,/Resources/FolderList/{0}", iconResourceName), UriKind.Absolute));
				ResourceImages.Add(iconResourceName, bmpImg);
			}
			return bmpImg;
		}

		/// <summary>
		/// Decode size used by StreamBitmapImage for downloaded thumbnails.
		/// </summary>
		private readonly Size iconSize = new Size(70, 70);
		#endregion

		/// <summary>
		/// Uses two maps: downloadedImages (bitmap to object path) marks which bitmaps came from a
		/// download, and dlImgToFileObjects holds weak references to the models that show each of
		/// those bitmaps.
		/// </summary>
		private class DownloadedImageManager
		{
			// アクセスしたObjectごとに画像をフォルダ内に保存していると、
			// Object数に比例してストレージに画像がキャッシュされ、
			// Object数の多いフォルダ閲覧で無視できないサイズになる。
			// Objectごとの画像をDisk保存すると無駄が大きいため、
			// 書き込みを最低限に抑えたい。
			// 最後にアクセスしたObjectの画像のみをファイルキャッシュする
			// ことを考えたが、削除対象の画像ファイルがOS側Lockによって
			// 削除できないリスクが存在し、複数のTreeで操作された場合に
			// 問題が発生する。
			// そのため、キャッシュを一切せずにメモリのみで編集する
			// ことにした。ファイルサイズは63KByte程度だが、形式が
			// 分からないのでメモリに展開後して何%になるかは不明。

			private const int WATCH_TIMER_INTERVAL = 30000;
			private readonly Dictionary<BitmapImage, string> downloadedImages = new Dictionary<BitmapImage, string>();
			private readonly Dictionary<BitmapImage, HashSet<WeakReference<ObjectItemModel>>> dlImgToFileObjects
				= new Dictionary<BitmapImage, HashSet<WeakReference<ObjectItemModel>>>();
			/// <summary>
			/// Elapsed fires on a thread-pool thread, which is why every member that touches the
			/// maps locks on this instance.
			/// </summary>
			public readonly System.Timers.Timer WatchTimer = new System.Timers.Timer(WATCH_TIMER_INTERVAL);

			public DownloadedImageManager()
			{
				this.WatchTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
				this.WatchTimer.AutoReset = true;
			}

			/// <summary>
			/// 定期的に画像の参照元を確認し、
			/// 参照元が無い場合、該当画像のMemory領域を破棄する
			/// </summary>
			/// <param name="source"></param>
			/// <param name="e"></param>
			private void OnTimedEvent(object source, ElapsedEventArgs e)
			{
				RemoveUnreferencedImage();
			}

			/// <summary>
			/// Thumbnailのダウンロード完了時BitmapImage側Contextに
			/// ファイルのパスを紐づける
			/// </summary>
			public void AddDownloadedImage(BitmapImage img, string path)
			{
				lock (this)
				{
					// Dictionary.Add throws if the same bitmap instance is registered twice.
					downloadedImages.Add(img, path);
				}
			}

			/// <summary>
			/// 画像とRefTableのPairを保管し、LvObjectItemのIconへ設定する
			/// </summary>
			/// <param name="model"></param>
			/// <param name="img"></param>
			public void SetImageReference(ObjectItemModel model, BitmapImage img)
			{
				lock (this)
				{
					// The model's image is set inside the lock, before any early return, so
					// resource icons and null are also applied.
					model.IconBitmapImage.Value = img;
					if (img == null)
					{
						return;
					}
					// Resource icons are never in downloadedImages, so they are not tracked and
					// never swept.
					if (!downloadedImages.ContainsKey(img))
					{
						return;
					}
					if (!dlImgToFileObjects.TryGetValue(img, out var refTable))
					{
						var value = new HashSet<WeakReference<ObjectItemModel>>();
						value.Add(new WeakReference<ObjectItemModel>(model));
						dlImgToFileObjects.Add(img,
							value
						);
					}
					else
					{
						// WeakReference uses reference equality, so the HashSet alone would not
						// detect a duplicate; the loop compares the live targets. Collected
						// entries yield null and never match the model.
						bool isDuplicated = false;
						foreach (var fileListObject in refTable)
						{
							ObjectItemModel model_;
							fileListObject.TryGetTarget(out model_);
							if (model_ == model)
							{
								isDuplicated = true;
								break;
							}
						}
						if (!isDuplicated)
						{
							refTable.Add(new WeakReference<ObjectItemModel>(model));
						}
					}
				}
			}

			/// <summary>
			/// Viewを参照するObjectが無くなった、
			/// Unrefenced画像のダウンロードMemory領域を削除する
			/// </summary>
			public void RemoveUnreferencedImage()
			{
				lock (this)
				{
					var removeKeys = new List<BitmapImage>();
					// Only the HashSet values change inside this loop; dictionary removals wait
					// for the removeKeys pass, so the Keys enumeration stays valid.
					foreach (var imgRef in dlImgToFileObjects.Keys)
					{
						var refTable = dlImgToFileObjects[imgRef];
						var removeKeysRef = new List<WeakReference<ObjectItemModel>>();
						foreach (var fileObjectRef in refTable)
						{
							// A failed TryGetTarget means the model has been garbage collected.
							if (!fileObjectRef.TryGetTarget(out ObjectItemModel item))
							{
								removeKeysRef.Add(fileObjectRef);
							}
						}
						foreach (var removeRef in removeKeysRef)
						{
							refTable.Remove(removeRef);
						}
						// For example, a bitmap shown by two models keeps its entry while one is
						// still alive and is dropped once both have been collected.
						if (refTable.Count == 0)
						{
							removeKeys.Add(imgRef);
						}
					}
					foreach (var removeKey in removeKeys)
					{
						dlImgToFileObjects.Remove(removeKey);
						var path = string.Empty;
						downloadedImages.TryGetValue(removeKey, out path);
						downloadedImages.Remove(removeKey);
						// Only streams wrapped by StreamBitmapImage are disposed; with OnLoad the
						// decoded pixels no longer need the stream.
						if (removeKey.StreamSource is WrapperStream)
						{
							removeKey.StreamSource.Dispose();
						}
					}
				}
			}
		}
	}
}
