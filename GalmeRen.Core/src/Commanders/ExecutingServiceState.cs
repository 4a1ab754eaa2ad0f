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

        // GUI（タスクトレイ終了確認、アップデート通知）が参照する状態。他の追加と重ならないよう上位ビットに置く
        [ExecutingServiceStateType("認証処理")]
        Auth = 1UL << 40,

        [ExecutingServiceStateType("バックアップ履歴取得処理")]
        FetchBackupHistory = 1UL << 41,

        [ExecutingServiceStateType("終了抑止")]
        BlockShutdown = 1UL << 42,

        [ExecutingServiceStateType("企業設定更新処理")]
        UpdateCompanySetting = 1UL << 43,

        [ExecutingServiceStateType("設定変更処理")]
        PreferenceSetting = 1UL << 44,

        [ExecutingServiceStateType("前処理")]
        PreProcess = 1UL << 45,

        [ExecutingServiceStateType("更新確認処理")]
        UpdateCheck = 1UL << 46,

        [ExecutingServiceStateType("使用量確認処理")]
        UsageCheck = 1UL << 47,

        [ExecutingServiceStateType("検索処理")]
        Searching = 1UL << 48,

        [ExecutingServiceStateType("クリーンアップ処理")]
        Cleanuping = 1UL << 49,

        /// <summary>
        /// ストレージへのバックアップ処理 (GUI の終了確認が扱う状態)
        /// </summary>
        [ExecutingServiceStateType("ストレージへのバックアップ処理")]
        BackupStorage = 1 << 12,

        /// <summary>
        /// 自動バックアップ機能の切断 (GUI の終了確認が扱う状態)
        /// </summary>
        [ExecutingServiceStateType("自動バックアップ機能の切断")]
        Disable = 1 << 13,

        /// <summary>
        /// ローカルへのバックアップ処理 (GUI の終了確認が扱う状態)
        /// </summary>
        [ExecutingServiceStateType("ローカルへのバックアップ処理")]
        BackupLocalRepository = 1 << 14,

        /// <summary>
        /// アーカイブファイル作成処理 (GUI の終了確認が扱う状態)
        /// </summary>
        [ExecutingServiceStateType("アーカイブファイル作成処理")]
        CreateArchiveFile = 1 << 15,

        /// <summary>
        /// アーカイブファイルからの復元処理 (GUI の終了確認が扱う状態)
        /// </summary>
        [ExecutingServiceStateType("アーカイブファイルからの復元処理")]
        RestoreArchiveFile = 1 << 16,

        /// <summary>
        /// バックグラウンドでのサイズ集計処理 (GUI の終了確認が扱う状態)
        /// </summary>
        [ExecutingServiceStateType("バックグラウンドでのサイズ集計処理")]
        CollectingSizeInTheBackground = 1 << 17,

        /// <summary>
        /// アーカイブファイルからの復元処理（保護のみ） (GUI の終了確認が扱う状態)
        /// </summary>
        [ExecutingServiceStateType("アーカイブファイルからの復元処理（保護のみ）")]
        RestoreArchiveFileOnlyProtect = 1 << 18,

        /// <summary>
        /// エラー発生 (GUI の終了確認が扱う状態)
        /// </summary>
        [ExecutingServiceStateType("エラー発生")]
        Error = 1 << 19,

        /// <summary>
        /// バックアップ一時停止 (GUI の終了確認が扱う状態)
        /// </summary>
        [ExecutingServiceStateType("バックアップ一時停止")]
        BackupPause = 1 << 20,

        /// <summary>
        /// ファイル・フォルダ復元の隔離 (GUI の終了確認が扱う状態)
        /// </summary>
        [ExecutingServiceStateType("ファイル・フォルダ復元の隔離")]
        RestoreFileItemQuarantine = 1 << 21,
    }
}
