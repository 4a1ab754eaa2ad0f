/*
 * Data types describing an upload: the parameters of one run and per-object records pairing a
 * local path with the server id of its parent. File records read their size from disk when built.
 * Folder records are abstract, leave how files and subfolders are handed out to subclasses, and
 * keep the creation outcome and new server id under a lock on the instance.
 */
using GalmeRen.Core.Utils;
using System;
using System.Collections.Generic;
using System.IO;

namespace GalmeRen.Controllers.Upload
{
    /// <summary>
    /// The controller passes this to the top-folder entry that seeds its read-ahead list.
    /// </summary>
    public class UploadParams
    {
        /// <summary>
        /// アップロード先フォルダID
        /// </summary>
        public string UploadFolderId;
        /// <summary>
        /// アップロード先フォルダ内オブジェクトの親ローカルフォルダパス
        /// </summary>
        public string ParentLocalFolder;
        /// <summary>
        /// アップロード対象ファイルのローカルフルパス一覧
        /// </summary>
        public List<string> UploadItemPathList;
        /// <summary>
        /// ファイルのアップロード成功時、ローカルの対象ファイルを削除する
        /// </summary>
        public bool DeleteOnSucceeded;
        /// <summary>
        /// 画面リロード
        /// </summary>
        public UserControls.FolderList.Models.ReloadParam reloadParam;
    }

    /// <summary>
    /// アップロードオブジェクト情報
    /// </summary>
    public abstract class UploadObjectInfo
    {
        /// <summary>
        /// Both fields are fixed at construction, so the controller can read them after copying
        /// them under its lock.
        /// </summary>
        public readonly string LocalPath;
        public readonly string ParentObjectId;
        public UploadObjectInfo(string parentObjectId, string path)
        {
            LocalPath = path;
            ParentObjectId = parentObjectId;
        }
        /// <summary>
        /// Returns the last path segment; a path ending in a separator yields an empty name.
        /// </summary>
        public string GetName() => Path.GetFileName(LocalPath);
        public override string ToString()
        {
            return "LocalPath = " + this.LocalPath + ", ParentObjectId = " + this.ParentObjectId;
        }

    }

    /// <summary>
    /// アップロードファイル情報
    /// </summary>
    public class UploadFileInfo : UploadObjectInfo
    {
        public readonly long FileSize;
        /// <summary>
        /// Reads the size from disk now, so a missing or unreadable file logs the error and throws
        /// from the constructor.
        /// </summary>
        public UploadFileInfo(string parentObjectId, string path) : base(parentObjectId, path)
        {
            try
            {
                var fi = new FileInfo(path);
                FileSize = fi.Length;
            }
            catch (Exception ex)
            {
                FileSize = -1;
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        public override string ToString()
        {
            return $"UploadFileInfo : {base.ToString()}, FileSize = {this.FileSize}";
        }
    }

    /// <summary>
    /// アップロードフォルダ情報
    /// </summary>
    public abstract class AUploadFolderInfo : UploadObjectInfo
    {
        /// <summary>
        /// Empty until CreateFolderSucceeded stores the server id, and cleared again on failure.
        /// </summary>
        protected string objectId;
        protected CreateFolderStatus createFolderStatus;

        public string ObjectId
        {
            // Locks on the instance, the same lock the status setters take.
            get { lock (this) { return this.objectId; } }
        }

        public AUploadFolderInfo(string parentObjectId, string path) : base(parentObjectId, path)
        {
            objectId = string.Empty;
            createFolderStatus = CreateFolderStatus.None;
        }

        /// <summary>
        /// Append up to maxNum items to the list; the controller removes a folder from its
        /// read-ahead list once both methods return false.
        /// </summary>
        public abstract bool GetNextFiles(int maxNum, List<UploadFileInfo> list, ErrorMessagesForUpload errMessages);
        public abstract bool GetNextFolders(int maxNum, List<AUploadFolderInfo> list, ErrorMessagesForUpload errMessages);

        /// <summary>
        /// Stores the id and status together under one lock so readers never see one without the
        /// other.
        /// </summary>
        public virtual void CreateFolderSucceeded(string objectId)
        {
            lock (this)
            {
                this.objectId = objectId;
                this.createFolderStatus = CreateFolderStatus.Created;
            }
        }
        public virtual void CreateFolderFailed()
        {
            lock (this)
            {
                this.objectId = string.Empty;
                this.createFolderStatus = CreateFolderStatus.Failed;
            }
        }
        public override string ToString()
        {
            return $"ObjectId = {this.ObjectId}, CreateFolderStatus = {this.createFolderStatus}, {base.ToString()}";
        }
    }
}
