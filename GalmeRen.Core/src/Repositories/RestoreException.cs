/*
 * Carries the details of one file's restore failure: relative and full path, per-file status, an
 * optional user-facing message, the underlying exception and the download information for that
 * file.
 */
using System;
using GalmeRen.Core.Const;

namespace GalmeRen.Core.Repositories
{
    public class RestoreException : Exception
    {
        public readonly string relativeFilePath;
        public readonly string fullFilePath;
        public readonly RestoreIndivisualStatus status;
        public readonly MessagesForUsers? apiLogMsg;
        public readonly Exception baseException;
        public readonly RestoreDownloadFile restoreFileInfo;

        /// <summary>
        /// Nothing is passed to the Exception base constructor, so Message is the default text and
        /// InnerException stays null; the cause is kept only in baseException.
        /// </summary>
        public RestoreException(string relativeFilePath
            , string fullFilePath
            , RestoreIndivisualStatus status
            , MessagesForUsers? apiLogMsg
            , Exception baseException
            , RestoreDownloadFile restoreFileInfo)
        {
            this.status = status;
            this.relativeFilePath = relativeFilePath;
            this.fullFilePath = fullFilePath;
            this.apiLogMsg = apiLogMsg;
            this.baseException = baseException;
            this.restoreFileInfo = restoreFileInfo;
        }
    }
}
