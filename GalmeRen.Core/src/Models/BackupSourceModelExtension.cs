/*
 * Derives a per-run backup id for a model: it joins the source folder path, the short date and a
 * millisecond count into one string and stores that string's MD5 hash on the model.
 */
using GalmeRen.Core.Utils;
using System;

namespace GalmeRen.Core.Models
{
    public static class BackupSourceModelExtension
    {
        private static string CLIENT_AUTOBACKUP_ID_FORMAT { get; } = "ClientAutobackupId|{0}|{1}|{2}";

        /// <summary>
        /// バックアップ時に照合するClientAutoBackupIdを生成する
        /// ClientAutobackupId|(バックアップ元フォルダのフルパス)|
        ///(DateTime.Now.ToShortDateString)|
        ///(現在時刻をUTCとみなしたUnixエポックからの経過ミリ秒)
        ///これらを連結した文字列のMD5ハッシュから生成する。
        /// </summary>
        public static void GenerateClientAutoBackupId(this BackupSourceModel model)
        {
            // A blank or whitespace-only path throws before anything is hashed, so
            // ClientAutoBackupId keeps its earlier value.
            if (string.IsNullOrWhiteSpace(model.BackupSourceFolderFullPath))
            {
                throw new ArgumentException();
            }

            // DateTimeKind.Unspecifiedにしないと、DateTimeOffsetのto変換で意図しない値になる。
            DateTime now = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);

            long epochMills = new DateTimeOffset(now, TimeSpan.Zero).ToUnixTimeMilliseconds();
            string formatedId = string.Format(CLIENT_AUTOBACKUP_ID_FORMAT, model.BackupSourceFolderFullPath, now.ToShortDateString(), epochMills);

            // Overwrites any earlier id, so two calls for the same path in the same millisecond
            // give the same id.
            model.ClientAutoBackupId = HashUtil.CreateMD5Hash(formatedId);
        }
    }
}
