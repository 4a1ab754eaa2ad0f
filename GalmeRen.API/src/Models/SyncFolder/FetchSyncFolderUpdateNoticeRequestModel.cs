using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models.SyncFolder
{
    /// <summary>
    ///     更新通知内容取得コマンドのリクエストモデルです。
    /// </summary>
    public record FetchSyncFolderUpdateNoticeRequestModel
        : RequestModelBase<FetchSyncFolderUpdateNoticeRequestModel>
    {
        #region プロパティ

        /// <summary>
        ///     フラグを設定、または取得します。
        /// </summary>
        [QueryStringKey(0, "mark_read", false, false)]
        public int MarkRead { get; set; }

        #endregion
    }
}
