/*
 * Builds and checks local file paths: a folder or drive label, a CSV output path trimmed to the
 * length limit, conversion of server-relative separators, and a length test. CombineCsvFileName
 * and IsPathTooLong both measure against CoreConstFactory.Const.MAX_PATH_LENGTH.
 */
using GalmeRen.Core.Const;

namespace GalmeRen.Core.Utils
{
    public static class FileNameUtil
    {
        public static string GetFolderNameOrDriveName(string path)
        {
            // A drive root such as C:\ equals its own root and becomes C_drive, while C:\Data\Logs
            // gives Logs.
            return Path.GetPathRoot(path) == path ? path[..1] + "_drive" : Path.GetFileName(path);
        }

        /// <summary>
        /// 開始ファイル名を生成して返します。
        /// 最大パス長を超えた場合は元のファイル名を末尾から削って260文字以内に収めた
        /// 新しい開始ファイル名を返します。
        /// </summary>
        /// <param name="rootDir">検索開始フォルダ</param>
        /// <param name="fileNameFormat">出力する開始ファイル名の書式</param>
        /// <param name="folderName">検索開始フォルダ名</param>
        /// <param name="timestamp">ファイル作成時刻(yyyyMMddHHmmss)</param>
        /// <returns>開始ファイルパス</returns>
        public static string CombineCsvFileName(string rootDir, string fileNameFormat, string folderName, DateTime timestamp)
        {
            // This static local function captures nothing and gets rootDir, the format and
            // timestamp through env.
            static string createPath(string folderName, ref (string rootDir, string fileNameFormat, DateTime timestamp) e) => Path.Combine(
                // ユーザーフォルダ
                e.rootDir,
                // csv出力ファイル名("{0}({1:yyyyMMddHHmmss}).csv"でファイル名を生成)
                string.Format(e.fileNameFormat, folderName, e.timestamp)
            );

            var env = (rootDir, fileNameFormat, timestamp);

            var res = createPath(folderName, ref env);

            // Paths shorter than the limit are returned unchanged; a path exactly at the limit is
            // still trimmed.
            if (res.Length < CoreConstFactory.Const.MAX_PATH_LENGTH) return res;

            // Trims just enough characters from the end of folderName for the path to be one below
            // the limit. With a limit of 260 and a 275-character path, dif is 16 and the result
            // has 259 characters. If dif exceeds the length of folderName, the range throws.
            var dif = res.Length - CoreConstFactory.Const.MAX_PATH_LENGTH + 1;

            return createPath(folderName[..^dif], ref env);
        }

        /// <summary>
        /// サーバー相対パスをローカル相対パスに変換する
        /// </summary>
        /// <param name="serverRelativePath">サーバー相対パス</param>
        /// <returns>ローカル相対パス</returns>
        public static string ToLocalRelativePath(string serverRelativePath)
        {
            // Every occurrence of the server separator is replaced, and nothing else in the path
            // changes.
            return serverRelativePath.Replace(CoreConstFactory.Const.SERVER_RELATIVE_DIR_SEPARATOR, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// パスの長さが制限を超えているかどうかを返す
        /// </summary>
        /// <param name="filePath">パス</param>
        public static bool IsPathTooLong(string filePath)
        {
            return filePath.Length > CoreConstFactory.Const.MAX_PATH_LENGTH;
        }
    }
}
