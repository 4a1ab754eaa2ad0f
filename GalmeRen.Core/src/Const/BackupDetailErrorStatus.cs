namespace GalmeRen.Core.Const
{
    /// <summary>
    /// バックアップの詳細のエラーバックアップ状態を指す値。
    /// </summary>
    public enum BackupDetailErrorStatus
    {
        /// <summary>
        /// ファイルの容量不足
        /// </summary>
        CapacityShortage,
        /// <summary>
        /// ファイルに禁止文字が含まれているため実行不可
        /// </summary>
        ProhibitedCharacter,

        /// <summary>
        /// 権限がないため実行不可
        /// </summary>
        NoAuthority,

        /// <summary>
        /// 通信エラー
        /// </summary>
        CommunicationError,

        /// <summary>
        /// 端末のメモリが足りない
        /// </summary>
        MemoryShortage,

        /// <summary>
        /// ファイルがアクセス不可
        /// </summary>
        PreferenceFraud,

        /// <summary>
        /// パスの長さが長すぎる
        /// </summary>
        PathLengthTooLong,

        /// <summary>
        /// ネットワークドライブへアクセス不可
        /// </summary>
        NetworkDriveInaccessible,

        /// <summary>
        /// 電源断が起きたためセッション復元できない
        /// </summary>
        PowerOffInterruption,

        /// <summary>
        /// ファイルサイズ過剰
        /// </summary>
        FileSizeOver,

        /// <summary>
        /// ターミナル認証でアクセス不可
        /// </summary>
        TerminalAuthAccessRestrict,

        /// <summary>
        /// フォルダの作成エラー
        /// </summary>
        FolderCreateError,

        /// <summary>
        /// 予期しないエラー
        /// </summary>
        UnexpectedError,
    }
}
