using System;

namespace GalmeRen.Core.Commanders
{
    /// <summary>
    /// 実行中処理状態
    /// </summary>
    [Flags]
    public enum ExecutingServiceState : ulong
    {
        /// <summary>
        /// 未実行
        /// </summary>
        [ExecutingServiceStateType("未実行")]
        NotExecuting = 0,

        /// <summary>
        /// ダウンロード処理
        /// </summary>
        [ExecutingServiceStateType("ダウンロード処理")]
        NowDownloading = 1 << 0,

        /// <summary>
        /// ファイル・フォルダ復元処理
        /// </summary>
        [ExecutingServiceStateType("ファイル・フォルダ復元処理")]
        NowRestoringItems = 1 << 1,

        /// <summary>
        /// コピー処理
        /// </summary>
        [ExecutingServiceStateType("コピー処理")]
        NowCoping = 1 << 2,

        /// <summary>
        /// 移動処理
        /// </summary>
        [ExecutingServiceStateType("移動処理")]
        NowMoving = 1 << 3,

        /// <summary>
        /// アップロード処理
        /// </summary>
        [ExecutingServiceStateType("アップロード処理")]
        NowUploading = 1 << 4,

        /// <summary>
        /// 名前変更処理
        /// </summary>
        [ExecutingServiceStateType("名前変更処理")]
        NowChangingName = 1 << 5,

        /// <summary>
        /// 削除（オンライン領域）処理
        /// </summary>
        [ExecutingServiceStateType("削除（オンライン領域）処理")]
        NowOnlineDeleting = 1 << 6,

        /// <summary>
        /// ファイル・フォルダ削除処理
        /// </summary>
        [ExecutingServiceStateType("ファイル・フォルダ削除処理")]
        NowDeletingItems = 1 << 7,

        /// <summary>
        /// フォルダ作成処理
        /// </summary>
        [ExecutingServiceStateType("フォルダ作成処理")]
        NowCreatingFolder = 1 << 8,

        /// <summary>
        /// バックアップ処理
        /// </summary>
        [ExecutingServiceStateType("バックアップ処理")]
        NowRunngingBackup = 1 << 9,

        /// <summary>
        /// 契約者間同期設定処理
        /// </summary>
        [ExecutingServiceStateType("契約者間同期設定処理")]
        NowContractorSyncSetting = 1 << 10,

        /// <summary>
        /// アップデート処理
        /// </summary>
        [ExecutingServiceStateType("アップデート処理")]
        NowUpdating = 1 << 11,
    }
}
