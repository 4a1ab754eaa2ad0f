/*
 * Holds fixed tables for deciding which service operations may run at the same time. ALL_GUI_MASK
 * ORs eight ExecutingServiceState flags into one mask. ExcludeMask maps 13 states to a mask of the
 * states that conflict with each one. Every entry except NotExecuting includes its own key, and
 * the rules are not always symmetric: NowContractorSyncSetting blocks only itself and NowUpdating,
 * yet most GUI operations list it as a conflict. ExculdedStatesToMessages maps 12 states, every
 * ExcludeMask key except NotExecuting, to the MessagesForUsers value for that conflict.
 * ExecutingServiceStateTypeAttribute attaches a text comment to a field.
 */
using GalmeRen.Core.Const;

namespace GalmeRen.Core.Commanders
{
	/// <summary>
	/// 実行状態に関するUtility
	/// </summary>
	public static class ExecutingStates
	{

		#region フィールド

		/// <summary>
		/// すべてのGUIサービス状態マスク
		/// </summary>
		public static readonly ExecutingServiceState ALL_GUI_MASK = ExecutingServiceState.NowDownloading 
									| ExecutingServiceState.NowCoping 
									| ExecutingServiceState.NowMoving 
									| ExecutingServiceState.NowUploading
									| ExecutingServiceState.NowChangingName
									| ExecutingServiceState.NowOnlineDeleting
									| ExecutingServiceState.NowCreatingFolder
									| ExecutingServiceState.NowContractorSyncSetting;

		// 排他対象一覧
		internal static readonly Dictionary<ExecutingServiceState, ExecutingServiceState> ExcludeMask = new()
		{
			// 全部受け入れを設定しているため、自身を含む全部を除外対象に設定する
			{ ExecutingServiceState.NotExecuting,               ExecutingServiceState.NotExecuting },

			{ ExecutingServiceState.NowDownloading,             ExecutingServiceState.NowDownloading
			                                                  | ExecutingServiceState.NowCoping
			                                                  | ExecutingServiceState.NowMoving
			                                                  | ExecutingServiceState.NowUploading
			                                                  | ExecutingServiceState.NowChangingName
			                                                  | ExecutingServiceState.NowOnlineDeleting
			                                                  | ExecutingServiceState.NowDeletingItems
			                                                  | ExecutingServiceState.NowCreatingFolder
			                                                  | ExecutingServiceState.NowContractorSyncSetting
			                                                  | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowRestoringItems,          ExecutingServiceState.NowRestoringItems
																| ExecutingServiceState.NowDeletingItems
			                                                    | ExecutingServiceState.NowRunngingBackup
				                                                | ExecutingServiceState.NowContractorSyncSetting
				                                                | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowCoping,                  ExecutingServiceState.NowDownloading 
			                                                  | ExecutingServiceState.NowCoping
			                                                  | ExecutingServiceState.NowMoving
			                                                  | ExecutingServiceState.NowUploading
			                                                  | ExecutingServiceState.NowChangingName
			                                                  | ExecutingServiceState.NowOnlineDeleting
			                                                  | ExecutingServiceState.NowDeletingItems
			                                                  | ExecutingServiceState.NowCreatingFolder
			                                                  | ExecutingServiceState.NowContractorSyncSetting
			                                                  | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowMoving,                  ExecutingServiceState.NowDownloading 
			                                                  | ExecutingServiceState.NowCoping
			                                                  | ExecutingServiceState.NowMoving
			                                                  | ExecutingServiceState.NowUploading
			                                                  | ExecutingServiceState.NowChangingName
			                                                  | ExecutingServiceState.NowOnlineDeleting
			                                                  | ExecutingServiceState.NowDeletingItems
			                                                  | ExecutingServiceState.NowCreatingFolder
			                                                  | ExecutingServiceState.NowContractorSyncSetting
			                                                  | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowUploading,               ExecutingServiceState.NowDownloading 
			                                                  | ExecutingServiceState.NowCoping
			                                                  | ExecutingServiceState.NowMoving
			                                                  | ExecutingServiceState.NowUploading
			                                                  | ExecutingServiceState.NowChangingName
			                                                  | ExecutingServiceState.NowOnlineDeleting
			                                                  | ExecutingServiceState.NowDeletingItems
			                                                  | ExecutingServiceState.NowCreatingFolder
			                                                  | ExecutingServiceState.NowContractorSyncSetting
			                                                  | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowChangingName,            ExecutingServiceState.NowDownloading 
			                                                  | ExecutingServiceState.NowCoping
			                                                  | ExecutingServiceState.NowMoving
			                                                  | ExecutingServiceState.NowUploading
			                                                  | ExecutingServiceState.NowChangingName
			                                                  | ExecutingServiceState.NowOnlineDeleting
			                                                  | ExecutingServiceState.NowDeletingItems
			                                                  | ExecutingServiceState.NowCreatingFolder
			                                                  | ExecutingServiceState.NowContractorSyncSetting
			                                                  | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowOnlineDeleting,          ExecutingServiceState.NowDownloading 
			                                                  | ExecutingServiceState.NowCoping
			                                                  | ExecutingServiceState.NowMoving
			                                                  | ExecutingServiceState.NowUploading
			                                                  | ExecutingServiceState.NowChangingName
			                                                  | ExecutingServiceState.NowOnlineDeleting
			                                                  | ExecutingServiceState.NowCreatingFolder
			                                                  | ExecutingServiceState.NowContractorSyncSetting
			                                                  | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowDeletingItems,           ExecutingServiceState.NowDownloading
			                                                  | ExecutingServiceState.NowRestoringItems
			                                                  | ExecutingServiceState.NowCoping
			                                                  | ExecutingServiceState.NowMoving
			                                                  | ExecutingServiceState.NowUploading
			                                                  | ExecutingServiceState.NowChangingName
			                                                  | ExecutingServiceState.NowDeletingItems
			                                                  | ExecutingServiceState.NowCreatingFolder 
			                                                  | ExecutingServiceState.NowRunngingBackup
			                                                  | ExecutingServiceState.NowContractorSyncSetting
			                                                  | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowCreatingFolder,          ExecutingServiceState.NowDownloading
			                                                  | ExecutingServiceState.NowCoping
			                                                  | ExecutingServiceState.NowMoving
			                                                  | ExecutingServiceState.NowUploading
			                                                  | ExecutingServiceState.NowChangingName
			                                                  | ExecutingServiceState.NowOnlineDeleting
			                                                  | ExecutingServiceState.NowDeletingItems
			                                                  | ExecutingServiceState.NowCreatingFolder
			                                                  | ExecutingServiceState.NowContractorSyncSetting
			                                                  | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowContractorSyncSetting,   ExecutingServiceState.NowContractorSyncSetting
			                                                  | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowRunngingBackup,          ExecutingServiceState.NowRestoringItems
				                                                | ExecutingServiceState.NowDeletingItems
				                                                | ExecutingServiceState.NowRunngingBackup
				                                                | ExecutingServiceState.NowUpdating },

			{ ExecutingServiceState.NowUpdating,                ExecutingServiceState.NowDownloading
				                                                | ExecutingServiceState.NowRestoringItems
				                                                | ExecutingServiceState.NowCoping
				                                                | ExecutingServiceState.NowMoving
				                                                | ExecutingServiceState.NowUploading
				                                                | ExecutingServiceState.NowChangingName
				                                                | ExecutingServiceState.NowOnlineDeleting
				                                                | ExecutingServiceState.NowDeletingItems
				                                                | ExecutingServiceState.NowCreatingFolder
				                                                | ExecutingServiceState.NowRunngingBackup
				                                                | ExecutingServiceState.NowContractorSyncSetting
				                                                | ExecutingServiceState.NowUpdating },
		};

		// 排他対象一覧(値：メッセージ)
		public static readonly Dictionary<ExecutingServiceState, MessagesForUsers> ExculdedStatesToMessages = new()
		{
			{ ExecutingServiceState.NowDownloading,             MessagesForUsers.E_PROJ0000_110003__同時操作__ダウンロード中 },
			{ ExecutingServiceState.NowRestoringItems,          MessagesForUsers.E_PROJ0000_100004__サービス機能__復元中メッセージ },
			{ ExecutingServiceState.NowCoping,                  MessagesForUsers.E_PROJ0000_110001__同時操作__コピー中 },
			{ ExecutingServiceState.NowMoving,                  MessagesForUsers.E_PROJ0000_110002__同時操作__移動中 },
			{ ExecutingServiceState.NowUploading,               MessagesForUsers.E_PROJ0000_110004__同時操作__アップロード中 },
			{ ExecutingServiceState.NowChangingName,            MessagesForUsers.E_PROJ0000_110034__同時操作__名前変更中 },
			{ ExecutingServiceState.NowOnlineDeleting,          MessagesForUsers.E_PROJ0000_110033__同時操作__オンライン削除中 },
			{ ExecutingServiceState.NowDeletingItems,           MessagesForUsers.E_PROJ0000_100003__サービス機能__削除中メッセージ },
			{ ExecutingServiceState.NowCreatingFolder,          MessagesForUsers.E_PROJ0000_110035__同時操作__フォルダ作成中 },
			{ ExecutingServiceState.NowRunngingBackup,          MessagesForUsers.E_PROJ0000_100005__サービス機能__自動バックアップ中メッセージ },
			{ ExecutingServiceState.NowContractorSyncSetting,   MessagesForUsers.E_PROJ0000_110037__同時操作__契約者間同期設定中 },
			{ ExecutingServiceState.NowUpdating,                MessagesForUsers.E_PROJ0000_110038__同時操作__アップデート中 },
		};

		#endregion
	}

	/// <summary>
	/// 実行状態アトリビュート
	/// </summary>
	/// <param name="comment">コメント</param>
	[AttributeUsage(AttributeTargets.Field)]
	public class ExecutingServiceStateTypeAttribute(string comment) : Attribute
	{
		/// <summary>
		/// The primary-constructor argument is copied into this public readonly field when the
		/// attribute is built, so the text can be read later through reflection but not changed.
		/// AttributeUsage allows the attribute only on fields, such as enum members. It sets
		/// neither AllowMultiple nor Inherited, so the defaults apply: at most one comment per
		/// field.
		/// </summary>
		public readonly string Comment = comment;
	}
}
