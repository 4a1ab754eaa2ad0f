/*
 * Turns a download's task and controller counters into status flags. Both fields must be assigned
 * before any flag is read.
 */
using GalmeRen.Controllers.Download;
using GalmeRen.Controllers.ExclusiveFunction;

namespace GalmeRen.UserControls.Download.Models
{
    public class DownloadProgressDialogModel
    {
        public ExclusiveTask downloadInfo = null;
        public DownloadController downloader = null;
        public bool IsCompleted => this.downloadInfo.Task.IsCompleted;
        /// <summary>
        /// A run with zero files and zero failures also counts as succeeded.
        /// </summary>
        public bool IsSucceeded => this.downloader.TotalFileCnt >= 0 && this.downloader.FailedCnt == 0;
        public bool IsPartiallyFailed => this.downloader.SucceededFileCnt > 0 && this.downloader.FailedCnt > 0;
        public bool IsCancelled => this.downloader.Cancelled;
    }
}
