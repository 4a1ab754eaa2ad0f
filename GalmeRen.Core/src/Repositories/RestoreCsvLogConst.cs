/*
 * Shared constants for building and parsing restore log CSV text: header line formats tagged
 * [*NN], those tags on their own, per-run status labels, error-output limits and the regular
 * expressions that split header and failure lines.
 */
namespace GalmeRen.Core.Repositories
{
    /// <summary>
    /// All members are protected consts, so only derived classes can use them.
    /// </summary>
    public class RestoreCsvLogConst
    {
        /// <summary>
        /// Both {0} placeholders take the same count, stated in units of ten thousand.
        /// </summary>
        protected const string HEADER_ID00_OVER = "[*00] ※エラー情報の出力上限数（{0}万件）を超過しました。{0}万件目以降の情報は出力されません。";
        protected const string HEADER_ID00_NOTDONE = "[*00] ※処理を継続できない事象が発生したため、エラー情報は途中までの出力となります。";
        protected const string HEADER_ID01 = "[*01] 開始日時,{0}";
        protected const string HEADER_ID02 = "[*02] 終了日時,{0}";
        protected const string HEADER_ID03 = "[*03] 復元元フォルダ,{0}";
        protected const string HEADER_ID03_1 = "[*03.1] 復元元フォルダ情報1,{0}";
        protected const string HEADER_ID03_2 = "[*03.2] 復元元フォルダ情報2,{0}";
        protected const string HEADER_ID04 = "[*04] 復元先フォルダ,{0}";
        protected const string HEADER_ID05 = "[*05] 復元ファイル数,{0}";
        protected const string HEADER_ID06 = "[*06] 全体ステータス,{0}";
        protected const string HEADER_ID07 = "[*07] 復元元,ステータス,ファイル情報,属性,最終更新日時";
        /// <summary>
        /// Five comma-separated fields, the same layout that REG_FAILED_INFO splits and HEADER_ID07
        /// titles.
        /// </summary>
        protected const string ERRMSG = "{0},{1},{2},{3},{4}";

        /// <summary>
        /// Each *_SUBST value is the bare tag that REG_HEADER_LINE captures as group 1 of the
        /// matching header line.
        /// </summary>
        protected const string HEADER_ID02_SUBST = "[*02]";
        protected const string HEADER_ID03_SUBST = "[*03]";
        protected const string HEADER_ID03_1_SUBST = "[*03.1]";
        protected const string HEADER_ID03_2_SUBST = "[*03.2]";
        protected const string HEADER_ID04_SUBST = "[*04]";
        protected const string HEADER_ID06_SUBST = "[*06]";
        protected const string HEADER_ID07_SUBST = "[*07]";
        protected const string PREPARING = "準備中";
        protected const string RUNNING = "実行中";
        protected const string COMPLETED = "完了";
        protected const string ACCESS_DENIED = "未完了(アクセス不可)";
        protected const string COMM_ERROR = "未完了(通信エラー)";
        protected const string OUT_OF_MEMORY = "未完了(メモリ不足)";
        protected const string INVALID_SETTINGS = "未完了(設定内容不正)";
        protected const string TOO_LONG_PATH = "未完了(パス長超過)";
        protected const string DEVICE_MOUNT_FAILED = "未完了(NDアクセス不可)";
        protected const string CANCELED = "未完了(中断)";
        protected const string OTHER_ERROR = "未完了(不慮の事態)";
        /// <summary>
        /// MAX_OUTPUT_ERR_CNT is this base times ten thousand: 200 × 10,000 = 2,000,000, which
        /// keeps the limit in step with the ten-thousand units of HEADER_ID00_OVER.
        /// </summary>
        protected const int MAX_OUTPUT_ERR_CNT_BASE = 200;
        protected const int MAX_OUTPUT_ERR_CNT = 2000000;

        /// <summary>
        /// Group 1 takes the bracketed tag and group 2 all text after one space, e.g. "[*03.1]
        /// abc,def" gives "[*03.1]" and "abc,def".
        /// </summary>
        protected const string REG_HEADER_LINE = @"^(\[\*[0-9\.]+\]) (.+)$";
        /// <summary>
        /// Matches exactly five fields, the first two non-empty and the last three possibly empty;
        /// a line with more commas or an empty first field does not match.
        /// </summary>
        protected const string REG_FAILED_INFO = @"^([^,]+),([^,]+),([^,]*),([^,]*),([^,]*)$";
        protected const string ATTRIBUTE_H = "H";
        protected const char DELIM_PATH = '/';
        protected const char DELIM_COMMA = ',';
    }
}
