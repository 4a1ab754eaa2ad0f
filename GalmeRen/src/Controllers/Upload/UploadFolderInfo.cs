/*
 * Supplies the files and subfolders of an upload in batches, and collects the error messages shown
 * afterwards. UploadTopFolderInfo sorts the chosen paths into files and subfolders up front and
 * hands them out from in-memory lists. Each UploadSubFolderInfo reads its directory lazily through
 * enumerators opened in its constructor, and yields entries only once the base class's
 * createFolderStatus is Created. Both GetNext methods lock the instance, so each entry goes into
 * exactly one batch, and one ErrorMessagesForUpload gathers deduplicated messages across all of
 * them.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.Upload;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GalmeRen.Controllers.Upload
{
    public class UploadSubFolderInfo : AUploadFolderInfo
    {
        readonly IEnumerator<string> folderEnumerator;
        EnumeratingStatus folderEnumeratingStatus;
        readonly IEnumerator<string> fileEnumerator;
        EnumeratingStatus fileEnumeratingStatus;

        public UploadSubFolderInfo(string parentObjectId, string path) : base(parentObjectId, path)
        {
            try
            {
                // Both enumerators are opened here, so a missing or unreadable folder throws from
                // the constructor. The statuses are set to completed, the error is logged and the
                // exception is rethrown to whoever creates the folder info.
                folderEnumerator = Directory.EnumerateDirectories(path, "*.*").GetEnumerator();
                fileEnumerator = Directory.EnumerateFiles(path, "*.*").GetEnumerator();
                folderEnumeratingStatus = EnumeratingStatus.Enumerating;
                fileEnumeratingStatus = EnumeratingStatus.Enumerating;
            }
            catch (Exception ex)
            {
                folderEnumeratingStatus = EnumeratingStatus.EnumerateCompleted;
                fileEnumeratingStatus = EnumeratingStatus.EnumerateCompleted;
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        public override bool GetNextFiles(int maxNum, List<UploadFileInfo> list, ErrorMessagesForUpload errMessages)
        {
            return GetNext(maxNum, list, ref fileEnumeratingStatus, fileEnumerator, errMessages,
                (string objId,string path) => new UploadFileInfo(objId, path));
        }

        public override bool GetNextFolders(int maxNum, List<AUploadFolderInfo> list, ErrorMessagesForUpload errMessages)
        {
            // The lambda ignores its arguments and reads ObjectId and folderEnumerator.Current
            // directly, which are the same values GetNext passes in.
            return GetNext(maxNum, list, ref folderEnumeratingStatus, folderEnumerator, errMessages,
                (string objId, string path) => new UploadSubFolderInfo(ObjectId, folderEnumerator.Current));
        }

        /// <summary>
        /// Returns true when the caller should ask again and false when this source is finished.
        /// Until the folder is created, nothing is read and true is returned; after a failed
        /// creation, false is returned. For example, with maxNum 3 and five entries, the first call
        /// adds three and returns true. The second call adds two, reaches the end, marks the status
        /// completed and returns false.
        /// </summary>
        public bool GetNext<T>(int maxNum, List<T> list, ref EnumeratingStatus enumeratingStatus, IEnumerator<string> enumerator, ErrorMessagesForUpload errMessages,
            Func<string, string, T> createFunc) where T : class
        {
            lock (this)
            {
                switch (createFolderStatus)
                {
                    case CreateFolderStatus.Failed:
                        return false;
                    case CreateFolderStatus.Created:
                        break;
                    default:
                        return true;
                }
                if (enumeratingStatus == EnumeratingStatus.EnumerateCompleted)
                {
                    return false;
                }
                int count = 0;

                while (enumerator.MoveNext())
                {
                    T info = null;
                    try
                    {
                        info = createFunc(ObjectId, enumerator.Current);
                        list.Add(info);
                        count++;
                        // When exactly maxNum entries remain, this call returns true, and the next
                        // call adds nothing and returns false.
                        if (count >= maxNum)
                        {
                            return true;
                        }
                    }
                    catch(Exception e)
                    {
                        // An entry whose info cannot be built, such as a subfolder whose
                        // constructor throws, is skipped and not counted. The permission message
                        // is stored only once, however many entries fail.
                        var message = MessagesForUsers.E_PROJ0300_110005__アップロード__一部権限なし;
                        errMessages.Add(message);
                        LogSingleton.Instance.Error(message.Message());
                        LogSingleton.Instance.Error(e);
                    }
                }
                enumeratingStatus = EnumeratingStatus.EnumerateCompleted;
                return false;
            }
        }
    }

    public class UploadTopFolderInfo : AUploadFolderInfo
    {
        readonly List<AUploadFolderInfo> subDirectories = new List<AUploadFolderInfo>();
        readonly List<UploadFileInfo> files = new List<UploadFileInfo>();

        public UploadTopFolderInfo(UploadParams uploadParams, ErrorMessagesForUpload errMessages)
            : base(null, uploadParams.ParentLocalFolder)
        {
            // Takes the given upload folder ID as its object ID and is marked as created, so no
            // folder is created for it here.
            objectId = uploadParams.UploadFolderId;
            createFolderStatus = CreateFolderStatus.Created;

            foreach (var path in uploadParams.UploadItemPathList)
            {
                try
                {
                    DirectoryInfo di = new DirectoryInfo(path);
                    // Reading Attributes throws for a path that does not exist. That exception, or
                    // any exception from the subfolder constructor, lands in the catch below,
                    // which records the not-exist message and skips the path.
                    if (di.Attributes.HasFlag(FileAttributes.Directory))
                    {
                        subDirectories.Add(new UploadSubFolderInfo(objectId, path));
                    }
                    else
                    {
                        files.Add(new UploadFileInfo(objectId, path));
                    }
                }
                catch
                {
                    var message = MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                    errMessages.Add(message);
                    LogSingleton.Instance.Error(message.Message());
                }
            }
        }

        public override bool GetNextFiles(int maxNum, List<UploadFileInfo> addToList, ErrorMessagesForUpload errMessages)
        {
            return GetNext(maxNum, addToList, files);
        }

        public override bool GetNextFolders(int maxNum, List<AUploadFolderInfo> addToList, ErrorMessagesForUpload errMessages)
        {
            return GetNext(maxNum, addToList, subDirectories);
        }

        /// <summary>
        /// Moves up to maxNum items from the end of addFromList, so items come out in reverse
        /// order, and returns whether any remain. Five items with maxNum 2 give indexes 4 and 3,
        /// then 2 and 1, then 0, returning true, true, false. Because the limit is tested after
        /// adding, a maxNum of 0 still moves one item; an empty list moves none and returns false.
        /// </summary>
        public bool GetNext<T>(int maxNum, List<T> addToList, List<T> addFromList)
        {
            lock (this)
            {
                int count = 0;
                for (int i = addFromList.Count - 1; i >= 0; i--)
                {
                    addToList.Add(addFromList[i]);
                    addFromList.RemoveAt(i);
                    count++;
                    if (count >= maxNum)
                    {
                        break;
                    }
                }
                return addFromList.Count != 0;
            }
        }
    }

    public class ErrorMessagesForUpload
    {
        readonly HashSet<MessagesForUsers> Errors = new HashSet<MessagesForUsers>();
        private bool isCancelled = false;

        /// <summary>
        /// Keeps each message once and returns false for a duplicate. A first cancellation is
        /// stored as is. A second cancellation replaces it with E_PROJ0300_110002. After that,
        /// cancellations change nothing and return true.
        /// </summary>
        public bool Add(MessagesForUsers message)
        {
            lock (this)
            {
                if (message == MessagesForUsers.E_SVC_140002__バックアップ__キャンセルによる中断)
                {
                    if (Errors.Contains(MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗))
                    {
                        return true;
                    }
                    if (Errors.Contains(message))
                    {
                        Errors.Remove(message);
                        message = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                    }
                }
                return Errors.Add(message);
            }
        }

        /// <summary>
        /// Returns nothing once SetCancelled has been called or when no messages exist. Otherwise
        /// it returns every stored message; the one-message and many-message branches give the same
        /// content, in the set's enumeration order.
        /// </summary>
        public List<MessagesForUsers> GetDispErrorMessage()
        {
            var message = new List<MessagesForUsers>();
            lock (this)
            {
                if (Errors.Count == 0 || isCancelled)
                {
                    //none
                }
                else if (Errors.Count == 1)
                {
                    message.Add(Errors.ElementAt(0));
                }
                else
                {
                    message = Errors.ToList();
                }
                return message;
            }
        }

        /// <summary>
        /// This only hides messages from GetDispErrorMessage. Add keeps storing them, and nothing
        /// here clears the flag.
        /// </summary>
        public void SetCancelled()
        {
            lock (this)
            {
                isCancelled = true;
            }
        }
    }
}
