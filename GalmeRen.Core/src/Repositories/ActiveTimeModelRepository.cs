/*
 * Keeps one ActiveTimeModel in a MessagePack settings file named "ActiveTime.msg". Unlike the
 * per-account repositories, it refuses any account id, so its load and save pass empty account and
 * company values to the base helpers. Load is the tolerant entry point. If the file is missing or
 * cannot be deserialized, Load logs the problem, writes a default file and returns a
 * default-constructed model. GetDefaultFileLastUpdateDateTime builds its own path from the base
 * directory, the base class's company code and the file name, and reads that file's modification
 * time.
 */
using GalmeRen.Core.Models;
using GalmeRen.Exceptions;

using System.IO;

namespace GalmeRen.Core.Repositories
{
    public class ActiveTimeModelRepository : SettingFileRepositoryBase<ActiveTimeModel>
    {
        internal ActiveTimeModelRepository() : base()
        {
        }

        /// <summary>
        /// Both LoadDefault and SaveDefault pass this name to the base helpers.
        /// </summary>
        protected internal override string _FileName =>
            "ActiveTime.msg";


        /// <summary>
        /// Never returns null. When the file is missing or corrupt, the result is the freshly
        /// constructed model, not whatever was just written to disk.
        /// </summary>
        public ActiveTimeModel Load()
        {
            // 格納システムモデル
            ActiveTimeModel loadSettingInfo = new ActiveTimeModel();
            try
            {
                try
                {
                    // リポジトリからオブジェクトへ格納
                    loadSettingInfo.Copy(LoadDefault());
                }
                catch (FileNotExistException ex)
                {
                    // ファイルが存在しなかった場合の初期ファイル作成
                    Utils.LogSingleton.Instance.Error(ex);
                    // Writing a default file here lets the next Load find a readable file instead
                    // of failing again.
                    this.SaveDefault(new ActiveTimeModel());
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    // ファイルが壊れていた際のロールバック
                    Utils.LogSingleton.Instance.Error(ex);
                    this.SaveDefault(new ActiveTimeModel());
                }
                catch (System.Exception)
                {
                    // Any other failure goes to the outer catch, which logs it once and rethrows
                    // it. The outer catch also handles exceptions thrown by the SaveDefault calls
                    // in the catches above.
                    throw;
                }
            }
            catch (System.Exception ex)
            {
                Utils.LogSingleton.Instance.Error(ex);
                throw ;
            }
            return loadSettingInfo;
        }

        public override ActiveTimeModel LoadDefault(string accountId = "")
        {
            // This setting is not per account. Null, empty or whitespace ids are accepted, and
            // anything else throws.
            if(string.IsNullOrWhiteSpace(accountId) == false) throw new System.ArgumentOutOfRangeException("引数に不必要なアカウントIDが設定されています");
            // 返却
            return _LoadDefault(this._LocalFileBaseDirPath, this._FileName, accountId, "");
        }

        /// <summary>
        /// ファイルの最終更新日時を取得する
        /// </summary>
        /// <returns></returns>
        public System.DateTime GetDefaultFileLastUpdateDateTime()
        {
            // The path is base directory, then company code, then file name.
            string file_path = System.IO.Path.Combine(_LocalFileBaseDirPath, _CompanyCode, _FileName);
            if (false == System.IO.File.Exists(file_path))
            {
                // Throwing here stops FileInfo from quietly reporting a time for a file that does
                // not exist.
                throw new FileNotExistException(file_path, $"File not exist: {file_path}");
            }

            FileInfo fileInfo = new FileInfo(file_path);
            // LastWriteTime is in local time.
            return fileInfo.LastWriteTime;
        }

        /// <summary>
        /// オブジェクトをファイルへ保存する
        /// </summary>
        /// <param name="model"></param>
        public override void SaveDefault(ActiveTimeModel model, string accountId = "")
        {
            // This is the same guard as LoadDefault, so a file written here is never tied to an
            // account.
            if(string.IsNullOrWhiteSpace(accountId) == false) throw new System.ArgumentOutOfRangeException("引数に不必要なアカウントIDが設定されています");
            _SaveDefault(model, this._LocalFileBaseDirPath, this._FileName, accountId, "");
        }
    }
}
