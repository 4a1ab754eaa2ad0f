/*
 * Immutable description of one file to restore: its id, relative path, access and modification
 * times, hidden flag, and a retry counter. Built from a BackupFile with the counter at 0;
 * CreateOneMoreRetry returns a copy with the counter raised by one.
 */
using GalmeRen.API.Models.FileSystemObject;

namespace GalmeRen.Core.Repositories
{
    /// <summary>
    /// 復元用ファイル情報を各リポジトリ個別に持たなくてよいように分割済み
    /// </summary>
    public record RestoreDownloadFile
    {
        public readonly string FileId;
        public readonly string FileRelativePath;
        public readonly DateTime Atime;
        public readonly DateTime Mtime;
        public readonly bool IsHidden;
        /// <summary>
        /// Record equality includes this field, so a retry copy never equals its source.
        /// </summary>
        public readonly uint oneMoreRetryCount;

        public RestoreDownloadFile(BackupFile file)
            : this(file.FileId, file.FileRelativePath, file.Atime, file.Mtime, file.IsHidden, 0)
        {
        }

        /// <param name="fileId"></param>
        /// <param name="fileRelativePath"></param>
        /// <param name="aTime"></param>
        /// <param name="mTime"></param>
        /// <param name="isHidden"></param>
        /// <param name="oneMoreRetryCount"></param>
        public RestoreDownloadFile(string fileId, string fileRelativePath, DateTime aTime, DateTime mTime, bool isHidden, uint oneMoreRetryCount)
        {
            FileId = fileId;
            FileRelativePath = fileRelativePath;
            Atime = aTime;
            Mtime = mTime;
            IsHidden = isHidden;
            this.oneMoreRetryCount = oneMoreRetryCount;
        }

        public static RestoreDownloadFile CreateOneMoreRetry(RestoreDownloadFile file)
        {
            // Copies every field and adds one to the counter; the source instance is not changed.
            return new RestoreDownloadFile(file.FileId, file.FileRelativePath, file.Atime, file.Mtime, file.IsHidden, file.oneMoreRetryCount + 1);
        }
    }
}
