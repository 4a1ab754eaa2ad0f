/*
 * Reads, writes and deletes one MessagePack-serialized settings object per file, at base
 * directory, company code, account id and file name. Subclasses choose the file name and company
 * code through the overridable properties. The public methods pass those properties to the
 * protected implementations, which subclasses can also call with their own arguments. When the
 * process runs as an administrator, saving also grants Everyone modify rights on the base
 * directory, on any directory it creates, and on the file. Writes and deletes share a lock that
 * belongs to each instance, so they are serialized only within one repository object.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using MessagePack;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;

namespace GalmeRen.Core.Repositories
{

    public abstract class SettingFileRepositoryBase<T> where T: ICopyable<T>, new()
    {
        //設定を記録するディレクトリ配下に権限を付与するかの判定のためにAdministratorユーザかを判定する構造
        private readonly static WindowsIdentity _windowsIdentity = WindowsIdentity.GetCurrent();
        /// <summary>
        /// These fields are static, so the identity is captured once per closed generic type; the
        /// role check itself runs on every access of _IsAdministrator.
        /// </summary>
        private readonly static WindowsPrincipal _windowsPrincipal = new WindowsPrincipal(_windowsIdentity);
        private static bool _IsAdministrator => _windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);


        protected internal virtual string _LocalFileBaseDirPath { get => CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH; }
        /// <summary>
        /// Empty defaults drop out of the path, because Path.Combine skips empty segments.
        /// </summary>
        protected internal virtual string _FileName { get => ""; }
        protected internal virtual string _CompanyCode { get => ""; }

        /// <summary>
        /// 指定されたファイルを削除する
        /// </summary>
        /// <param name="accountId"></param>
        public virtual void Delete(string accountId = "")
        {
            _Delete(_LocalFileBaseDirPath, _FileName, accountId, _CompanyCode);
        }

        /// <summary>
        ///  指定されたファイルを削除する(public virtual有りでオーバーライド可)
        /// </summary>
        /// <param name="localFileBaseDirPath"></param>
        /// <param name="fileName"></param>
        /// <param name="accountId"></param>
        protected internal void _Delete(string localFileBaseDirPath, string fileName, string accountId = "", string companyCode = "")
        {
            // Example: base, company "C1", account "" and file "X.msg" give base\C1\X.msg.
            string localFilePath = System.IO.Path.Combine(localFileBaseDirPath, companyCode, accountId, fileName);

            // A missing file counts as already deleted. Delete failures are logged and not
            // rethrown.
            if (!System.IO.File.Exists(localFilePath))
            {
                // ローカルファイルが存在しない場合は処理を終了
                return;
            }

            try
            {
                lock (_locker)
                {
                    // ファイルの削除
                    System.IO.File.Delete(localFilePath);
                }
            }
            catch (System.Exception ex)
            {
                // エラー
                LogSingleton.Instance.Error(ex);

            }

        }

        /// <summary>
        /// 指定されたModelをデフォルトのローカルファイル名で読み込む
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public virtual T LoadDefault(string accountId = "")
        {
            return _LoadDefault(_LocalFileBaseDirPath, _FileName, accountId, _CompanyCode);
        }

        /// <summary>
        /// 指定されたファイル名のファイルからModelを読み込む(public virtual有りでオーバーライド可)
        /// </summary>
        /// <param name="localFileBaseDirPath"></param>
        /// <param name="fileName"></param>
        /// <param name="accountId"></param>
        /// <returns></returns>
        /// <exception cref="FileNotExistException"></exception>
        protected internal T _LoadDefault(string localFileBaseDirPath, string fileName, string accountId = "", string companyCode = "")
        {
            // Determine path where this data should be stored.
            string localFilePath = System.IO.Path.Combine(localFileBaseDirPath, companyCode, accountId, fileName);
            // Unlike delete, a missing file is an error here; it surfaces as FileNotExistException
            // carrying the full path.
            if (!System.IO.File.Exists(localFilePath))
            {
                // ローカルファイルが存在しない場合は上位関数で例外処理する
                throw new FileNotExistException(localFilePath, "File not exist: " + localFilePath);
            }

            // The reader only opens the file; MessagePack reads raw bytes from its underlying
            // stream, and a malformed file makes Deserialize throw.
            using (var sr = new System.IO.StreamReader(localFilePath))
            {
            var data = MessagePackSerializer.Deserialize<T>(sr.BaseStream);

            return data;
            }
        }

        /// <summary>
        /// 指定されたModelをデフォルトのローカルファイル名に保存する
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public virtual void SaveDefault(T model, string accountId = "")
        {
            _SaveDefault(model, _LocalFileBaseDirPath, _FileName, accountId, _CompanyCode);
        }

        /// <summary>
        /// 指定されたファイル名のファイルにModelを保存する(public virtual有りでオーバーライド可)
        /// </summary>
        /// <param name="localFileBaseDirPath"></param>
        /// <param name="fileName"></param>
        /// <param name="accountId"></param>
        /// <returns></returns>
        protected internal void _SaveDefault(T model, string localFileBaseDirPath, string fileName, string accountId = "", string companyCode = "")
        {

            // Serializing first means a model that cannot be serialized fails before any
            // directory, permission or file is touched.
            var data = MessagePackSerializer.Serialize<T>(model);
            string localFilePath = System.IO.Path.Combine(localFileBaseDirPath, companyCode, accountId, fileName);
            string directoryPath = System.IO.Path.GetDirectoryName(localFilePath);

            if (_IsAdministrator)
            {
                //フォルダの権限付与                
                var fileSystemAccessRule = new FileSystemAccessRule(
                                        new NTAccount("everyone")
                                        , FileSystemRights.Modify
                                        , AccessControlType.Allow);
                var svDi = new System.IO.DirectoryInfo(localFileBaseDirPath);
                var dSecurity = svDi.GetAccessControl();
                // Inherited rules are included, so Everyone access granted on a parent directory
                // also counts as present.
                var authRules = dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));


                bool flag = false;

                //アクセスルールを設定されているか
                foreach (AuthorizationRule authRule in authRules)
                {
                    // Names are compared case-insensitively. Any rule for Everyone, whatever its
                    // rights or type, stops a second rule from being added.
                    if (authRule.IdentityReference.Value.ToLower() == new NTAccount("everyone").ToString().ToLower())
                    {
                        flag = true;
                        break;
                    }
                }

                //設定されていない場合、
                if(!flag)
                {
                    //権限の追加
                    dSecurity.AddAccessRule(fileSystemAccessRule);

                    //権限の保存
                    svDi.SetAccessControl(dSecurity);
                }
            }

            // Only a directory created by this call gets the Everyone rule. CreateDirectory also
            // makes any missing parent folders, but the rule goes only on the final folder.
            if (!System.IO.Directory.Exists(directoryPath))
            {
                System.IO.Directory.CreateDirectory(directoryPath);

                if(_IsAdministrator)
                {
                    var fileSystemAccessRule = new FileSystemAccessRule(
               new NTAccount("everyone")
               , FileSystemRights.Modify
               , AccessControlType.Allow);
                    var dInfo = new System.IO.DirectoryInfo(directoryPath);
                    var dSecurity = dInfo.GetAccessControl();
                    dSecurity.AddAccessRule(fileSystemAccessRule);
                    dInfo.SetAccessControl(dSecurity);


                }
            }

            // The lock covers both the write and the file permission change. FileMode.Create
            // replaces an existing file, so the whole model is rewritten on each save.
            lock (_locker)
            {
                // Save the file
                using (var sw = new System.IO.FileStream(localFilePath
                    , System.IO.FileMode.Create
                    , System.IO.FileAccess.Write))
                { 
                sw.Write(data);
                }

                // The file rule is added on every save, without checking whether one already
                // exists.
                if (_IsAdministrator)
                {
                    //ファイルの権限付与
                    var fileSystemAccessRule = new FileSystemAccessRule(
               new NTAccount("everyone")
               , FileSystemRights.Modify
               , AccessControlType.Allow);
                    var fInfo2 = new System.IO.FileInfo(localFilePath);
                    var fSecurity2 = fInfo2.GetAccessControl();
                    fSecurity2.AddAccessRule(fileSystemAccessRule);
                    fInfo2.SetAccessControl(fSecurity2);

                }
            }
        }

        //--------------------------------
        private object _locker = new object();
    }
}
