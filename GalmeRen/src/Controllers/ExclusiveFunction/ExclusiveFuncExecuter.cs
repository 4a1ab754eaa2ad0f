/*
 * Lets an action run only when the gRPC backup service agrees that the requested state does not
 * clash with work already running. TryExecute asks the service for rights and runs the action on
 * the thread pool. The action's token is linked to both the caller's token and a controller-wide
 * source, and the rights are released when the action ends. Tracked tasks let Cancel stop all
 * actions and await them. Refusals come back as a user message built by GetMessage, which
 * CanExecute also uses to check without acquiring rights.
 */
using GalmeRen.Controllers.Grpc;
using GalmeRen.Core.Commanders;
using System.Threading;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using Google.Protobuf.WellKnownTypes;

namespace GalmeRen.Controllers.ExclusiveFunction
{
	public class ExclusiveFuncController
	{
		/// <summary>
		/// Process-wide instance; its gRPC client is taken from GrpcClientSingleton once, when this
		/// instance is built.
		/// </summary>
		public static readonly ExclusiveFuncController Instance = new ExclusiveFuncController();

		/// <summary>
		/// Parent of every action's token; Cancel replaces it with a fresh source, or with null
		/// when the application exits.
		/// </summary>
		private CancellationTokenSource exclusiveCts = new CancellationTokenSource();
		/// <summary>
		/// Tasks still running; each one removes itself when its action finishes.
		/// </summary>
		private readonly List<ExclusiveTask> executingTaskList = new List<ExclusiveTask>();

		private readonly AutoBackupCommander.AutoBackupCommanderClient client = GrpcClientSingleton.Instance.Client;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="stateToChange"></param>
		/// <param name="action"></param>
		/// <returns></returns>
		public ExclusiveTask TryExecute(ExecutingServiceState stateToChange, Action<CancellationToken> action)
		{
			return TryExecute(stateToChange, CancellationToken.None, action);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="stateToChange"></param>
		/// <param name="action"></param>
		/// <returns></returns>
		public ExclusiveTask TryExecute(ExecutingServiceState stateToChange, CancellationToken ct, Action<CancellationToken> action)
		{
			CancellationTokenSource? cts = null;
			bool mustRelease = false;

			// Always returned. If cancellation was already requested, Task and Message both stay
			// null. If the service refused, Message is set and Task is null. If rights were
			// granted, Task is set.
			var exTask = new ExclusiveTask(stateToChange);
			try
			{
				lock (this)
				{
					// A null source means the application has exited, so nothing new may start.
					if (exclusiveCts == null || exclusiveCts.IsCancellationRequested == true || ct.IsCancellationRequested == true)
					{
						return exTask;
					}

					// The linked source lets either Cancel or the caller's own token stop the
					// action.
					cts = CancellationTokenSource.CreateLinkedTokenSource(exclusiveCts.Token, ct);


				}

				var result = client.TryGetFuncExecutingRights(new ExecuteFuncType() { Status = (ulong)(stateToChange) });
				var excludedResult = (ExecutingServiceState)(result.ExcludedReason);
				var executingStatus = (ExecutingServiceState)(result.ExecutingFunctions);

				// A nonzero exclusion reason means the rights were refused; ExecutingFunctions
				// tells what is running, for the message.
				if ((ulong)excludedResult != 0x0)
				{
					exTask.Message = GetMessage(excludedResult, executingStatus);
					cts.Dispose();
				}
				else
				{
					exTask.Message = null;
					// Between here and the start of the worker, a failure must release the granted
					// rights in the catch block, since no worker exists yet to do it.
					mustRelease = true;
					exTask.SetCts(cts);

					exTask.Task = Task.Run(
						() => 
						{
							try
							{

								action(cts.Token);
							}
							catch (Exception ex)
							{
								LogSingleton.Instance.Error(ex);
							}
							finally
							{
								// Removal and release run after the action ends even if it threw;
								// the release call is made even when removal throws.
								try
								{
									lock (this)
									{
										executingTaskList.Remove(exTask);
									}
								}
								finally
								{
									client.ReleaseFuncExecutingRights(new ExecuteFuncType() { Status = (ulong)(stateToChange) });

								}
								cts.Dispose();
							}
						});
					// The worker now owns the release, so the catch block must not send it a
					// second time.
					mustRelease = false;

					lock (this)
					{
						// Added only after Task is set, so Cancel finds a task to wait on.
						executingTaskList.Add(exTask);
					}
				}
				return exTask;

			}
			catch (Exception ex)
			{
				// Reached on any exception; release is sent only when rights were granted
				// and the worker that would release them was not started.
				if (mustRelease)
				{
					try
					{
						client.ReleaseFuncExecutingRights(new ExecuteFuncType() { Status = (ulong)(stateToChange) });
					}
					catch (Exception releaseEx)
					{
						LogSingleton.Instance.Error(releaseEx);
					}
				}
				cts?.Dispose();
				LogSingleton.Instance.Error(ex);
			}

			return exTask;
		}

		public void ReleaseGUIFuncExecutingRights()
		{
			// Releases every GUI state bit at once through ALL_GUI_MASK; this is not tied to any
			// ExclusiveTask.
			client.ReleaseFuncExecutingRights(new ExecuteFuncType() { Status = (ulong)(ExecutingStates.ALL_GUI_MASK) });
		}

		public Task Cancel(bool exitingApp)
		{
			Task[] tasks;
			lock (this)
			{
				if (exclusiveCts == null)
				{
					return Task.CompletedTask;
				}
				// Cancelling the parent cancels every linked token handed to running actions.
				exclusiveCts.Cancel();
				exclusiveCts.Dispose();
				// With null, TryExecute refuses all later requests and IsAppExited reports true.
				exclusiveCts = exitingApp ? null : new CancellationTokenSource();
				// Snapshot taken under the lock; tasks started after this point are not waited on.
				tasks = executingTaskList.Select(x => x.Task).ToArray();
			}

			// The returned task completes once every action in the snapshot has finished.
			return Task.Run(
				() =>
				{
					if (tasks.Length > 0)
						Task.WhenAll(tasks).Wait();
				});
		}

		public bool IsAppExited()
		{
			lock (this)
			{
				return exclusiveCts == null;
			}
		}

		public MessagesForUsers? CanExecute(ExecutingServiceState nextState)
		{

			var asyncCall = client.FetchExecutingServiceAsync(new Empty());
			// Blocks on the asynchronous call to read the service's current executing state.
			var resultWrapper = new ExecutingServiceResultWrapper(asyncCall.GetAwaiter().GetResult());
			var resultStatus = resultWrapper.Status;
			// The message is null when nextState may run now, otherwise it names the clash.
			var exclusiveState = ExecutingServiceFunction.CanExecute(resultStatus, nextState);
			return GetMessage(exclusiveState, resultStatus);
		}

		public static MessagesForUsers? GetMessage(ExecutingServiceState excludeState, ExecutingServiceState executingState)
		{
			if (excludeState == ExecutingServiceState.NotExecuting)
			{
				return null;
			}
			var count = 0;

			var candidates = false;
			// Counts the enum values for which executingState.Includes is true, stopping at the
			// second; for example, if it is true for both NowRunngingBackup and NowUploading, the
			// loop breaks with count 2.
			foreach (ExecutingServiceState state in System.Enum.GetValues(typeof(ExecutingServiceState)))
			{

				if (executingState.Includes(state))
				{
					count++;
					if (count > 1)
					{
						candidates = true;
						break;
					}
				}
			}
			if (candidates == true)
			{

				// When more than one function is running, one generic message replaces the
				// state-specific one.
				return MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中;
			}

			if (ExecutingStates.ExculdedStatesToMessages.ContainsKey(excludeState))
			{
				return ExecutingStates.ExculdedStatesToMessages[excludeState];
			}

			// An exclusion state with no mapped message has no fallback and throws.
			throw new ArgumentException();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="resultStatus"></param>
		/// <returns></returns>
		public List<string> GetStatusTextList(ExecutingServiceState resultStatus)
		{
			// Adds one text per running state in a fixed order. Deleting and online deleting share
			// one text, so the list holds at most nine entries, and it is empty when nothing
			// matches.
			var statusTextList = new List<string>();

			if (resultStatus.Includes(ExecutingServiceState.NowRestoringItems))
			{
				statusTextList.Add("復元中です");
			}
			if (resultStatus.Includes(ExecutingServiceState.NowRunngingBackup))
			{
				statusTextList.Add("バックアップ中です");
			}
			if (resultStatus.Includes(ExecutingServiceState.NowDownloading))
			{
				statusTextList.Add("ダウンロード中です");
			}
			if (resultStatus.Includes(ExecutingServiceState.NowUploading))
			{
				statusTextList.Add("アップロード中です");
			}
			if (resultStatus.Includes(ExecutingServiceState.NowDeletingItems) || resultStatus.Includes(ExecutingServiceState.NowOnlineDeleting))
			{
				statusTextList.Add("削除中です");
			}
			if (resultStatus.Includes(ExecutingServiceState.NowCoping))
			{
				statusTextList.Add("コピー中です");
			}
			if (resultStatus.Includes(ExecutingServiceState.NowMoving))
			{
				statusTextList.Add("移動中です");
			}
			if (resultStatus.Includes(ExecutingServiceState.NowChangingName))
			{
				statusTextList.Add("名前変更中です");
			}
			if (resultStatus.Includes(ExecutingServiceState.NowCreatingFolder))
			{
				statusTextList.Add("フォルダ作成中です");
			}


			return statusTextList;
		}
	}

	/// <summary>
	/// Result of one TryExecute call and, when rights were granted, the handle for cancelling its
	/// action.
	/// </summary>
	public class ExclusiveTask
	{
		/// <summary>
		/// Set only when rights were granted; lock(this) keeps SetCts and Cancel from interleaving.
		/// </summary>
		private CancellationTokenSource? Cts = null;

		public readonly ExecutingServiceState State;
		public MessagesForUsers? Message = null;
		public Task? Task = null;

		public ExclusiveTask(ExecutingServiceState state)
		{
			State = state;
		}

		public void SetCts(CancellationTokenSource cts)
		{
			lock (this)
			{
				Cts = cts;
			}
		}

		public void Cancel()
		{
			lock (this)
			{
				// Cancels only this action; without granted rights it does nothing.
				Cts?.Cancel();
			}
		}

		public MessagesForUsers? GetMessage()
		{
			return Message;
		}
	}
}
