/*
 * Maps a file extension to a fixed file category with a display label, groups backup detail
 * statuses, and holds the constants for each edition of the tool. ICoreConst supplies most values
 * as default members, and several of them read CoreConstFactory.Const rather than the implementing
 * instance. Because of that, derived paths and the remote service name follow whichever edition
 * the factory builds. CoreConstFactory builds a new CoreConstVPN on every access. Four classes
 * supply the edition-specific names, paths, service name, mode, log archive name and default IP
 * protocol.
 */
using GalmeRen.Core.Attributes;
using GalmeRen.API.Const;

namespace GalmeRen.Core.Const
{
    /// <summary>
    /// Each member carries a StringValue label, which CommonAttribute.GetStringValue reads. Other
    /// is 99, which keeps it apart from the 1 to 8 run of named categories.
    /// </summary>
    public enum EnumFileType
    {
        [StringValue("画像")]
        Image = 1,
        [StringValue("動画")]
        Movie = 2,
        [StringValue("サウンド")]
        Sound = 3,
        [StringValue("Word 文書")]
        Word = 4,
        [StringValue("PowerPoint 文書")]
        PowerPoint = 5,
        [StringValue("Excel 文書")]
        Excel = 6,
        [StringValue("PDF 文書")]
        Pdf = 7,
        [StringValue("テキスト文書")]
        Text = 8,
        [StringValue("その他")]
        Other = 99,
    }

    public static class FileType
    {
        /// <summary>
        /// Comparisons are exact and case-sensitive, and the extension must include its leading
        /// dot. For example, ".mp4" gives Movie, while ".MP4" or "mp4" falls through to Other, and
        /// so does null. Every if is tested in turn and a later match would overwrite an earlier
        /// one, but no extension appears in two lists, so at most one branch assigns.
        /// </summary>
        public static EnumFileType GetFileType(string extension) 
        {
            // The result stays Other when no list contains the extension.
            EnumFileType myType = EnumFileType.Other;
            if (extension == ".jpg" || extension == ".jpeg" || extension == ".gif" || extension == ".png")
            {
                myType = EnumFileType.Image;
            }
            if ((extension == ".avi" || extension == ".3gp" || extension == ".wmv" || extension == ".3g2" || extension == ".asf" ||
                extension == ".mov" || extension == ".mpg" || extension == ".mp4"))
            {
                myType = EnumFileType.Movie;
            }
            if (extension == ".wav" || extension == ".aif" || extension == ".aiff" || extension == ".m4a" || extension == ".aac" ||
                extension == ".wma" || extension == ".mid" || extension == ".midi" || extension == ".3ga" || extension == ".ra" ||
                extension == ".mp3")

            {
                myType = EnumFileType.Sound;
            }
            if ((extension == ".doc" || extension == ".docx"))
            {
                myType = EnumFileType.Word;
            }
            if ((extension == ".ppt" || extension == ".pptx"))
            {
                myType = EnumFileType.PowerPoint;
            }
            if ((extension == ".xls" || extension == ".xlsx"))
            {
                myType = EnumFileType.Excel;
            }
            if ((extension == ".pdf"))
            {
                myType = EnumFileType.Pdf;
            }
            if ((extension == ".txt"))
            {
                myType = EnumFileType.Text;
            }
            return myType;
        }

        /// <summary>
        /// Combines the category lookup with its label. For example, ".pdf" resolves to Pdf and
        /// returns the StringValue text on that member; any unknown extension returns Other's
        /// label.
        /// </summary>
        public static string GetFileTypeStringValue(string extension)
        {
            return GalmeRen.Core.Attributes.CommonAttribute.GetStringValue(GetFileType(extension));
        }
    }

    /// <summary>
    /// Extension methods that group BackupDetailStatus values, so callers can test one condition
    /// instead of comparing two statuses.
    /// </summary>
    public static  class BackupDetailStatusExtension
    {
        /// <summary>
        /// True only for Wait and Uploading, the states where the item has not finished yet.
        /// </summary>
        public static bool IsWaitOrUploading(this BackupDetailStatus status)
        {
            return status == BackupDetailStatus.Uploading || status == BackupDetailStatus.Wait;
        }
        /// <summary>
        /// NoDifference counts as success alongside Complete, so an item skipped because nothing
        /// changed is not reported as a failure.
        /// </summary>
        public static bool IsSucceededOrNoDifference(this BackupDetailStatus status)
        {
            return status == BackupDetailStatus.Complete || status == BackupDetailStatus.NoDifference;
        }
    }

    /// <summary>
    /// Values 0 to 6 name editions. Values from 701 up are extra modes, and the inline comment says
    /// they never become APP_MODE; none of the four ICoreConst classes here returns them. API is
    /// declared last but holds 6.
    /// </summary>
    public enum AppMode
    {
        /// <summary>
        /// PRO版
        /// </summary>
        PRO = 0,

        /// <summary>
        /// それ以外
        /// </summary>
        PC = 1,

        /// <summary>
        /// 企業用
        /// </summary>
        OEM = 2,

        /// <summary>
        /// VPN版
        /// </summary>
        VPN = 3,

        /// <summary>
        /// 復元専用
        /// </summary>
        Restore = 4,

        /// <summary>
        /// AnyDrive版 (GUI の残量通知が契約内容とプラン変更先を API から出す版)
        /// </summary>
        AnyDrive = 5,

        // 画面が分岐に使う他の版。この製品の APP_MODE にはならない
        FormalUser = 701,
        Storage = 702,
        CaltevexEastBusiness = 703,
        ScheduleTaskService = 704,
        Pandaria = 705,
        Expert = 706,
        GAKUENID_MODE = 707,
        GakunaviMode = 708,
        /// <summary>
        /// API 利用（ヘッダに認証形式を出さない）
        /// </summary>
        API = 6,
    }

    /// <summary>
    /// Default members that use CoreConstFactory.Const follow the factory's edition even when they
    /// are called on another implementation. The restore CSV name formats pair with the regexes:
    /// "{0}_Error_N_{1:yyyyMMddHHmmss}.csv" renders the time as 14 digits, which "_Error_N_[0-9]+"
    /// matches. The plain "{0}_Error_..." backup name has no "N_", so that pattern does not match
    /// it.
    /// </summary>
    public interface ICoreConst 
    {
        string APPLICATION_NAME { get; }
        /// <summary>
        /// In the editions here this is the same text as APPLICATION_NAME, except that PRO, PC and
        /// VPN replace the full-width space with "\n" for two-line display.
        /// </summary>
        string APPLICATION_TITLE { get; }

        /// <summary>
        /// アプリケーションデータ配下の格納パス
        /// </summary>
        string APPLICATION_SETTING_PATH { get; }


        /// <summary>
        /// 企業向けもしくはプロ向けの旧ツールで生成されるフォルダの格納パス
        /// </summary>
        string EXISTING_TOOL_APPLICATION_SETTING_PATH { get; }

        /// <summary>
        /// AppRestartController passes this name to PowerShell's Start-Service, so it must match
        /// the installed Windows service name exactly.
        /// </summary>
        string SERVICE_NAME { get; }

        /// <summary>
        /// Drives branching such as STATIC_REMOTE_FILE_SERVICE_NAME. That member throws
        /// NotImplementedException for any mode other than PRO, PC, VPN or OEM, and the same three
        /// tool codes are chosen again in AzkExternalInformationController.
        /// </summary>
        AppMode APP_MODE { get; }

        string LOG_ARCHIVE_FILE_NAME { get; }

        /// <summary>
        /// The IP protocol used when no other choice is given. PRO and VPN return IPv4; PC and OEM
        /// return IPv6.
        /// </summary>
        InternetProtocolType DEFAULT_INTERNET_PROTOCOL { get; }

        /// <summary>
        /// ローカルファイルの基底格納パス
        /// </summary>
        string LOCAL_FILE_BASE_DIR_PATH => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CoreConstFactory.Const.APPLICATION_SETTING_PATH);

        /// <summary>
        /// 企業向けもしくはプロ向けの旧ツールで生成されるフォルダの格納パス
        /// </summary>
        string EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CoreConstFactory.Const.EXISTING_TOOL_APPLICATION_SETTING_PATH);

        /// <summary>
        /// フォルダも含めたファイルパスの格納最大文字数
        /// </summary>
        int MAX_PATH_LENGTH => 260;

        /// <summary>
        /// GRPCサーバのIP
        /// </summary>
        string GRPC_SERVER_IP => "[::]";  // see https://github.com/grpc/grpc/issues/21707
        /// <summary>
        /// The server binds to "[::]", the IPv6 any-address form, while clients dial "localhost" on
        /// the same GRPC_PORT.
        /// </summary>
        string GRPC_CLIENT_IP => "localhost";  // see https://github.com/grpc/grpc/issues/21707

        /// <summary>
        /// GRPCサーバのポート
        /// </summary>
        int GRPC_PORT => 54935;

        /// <summary>
        /// エラーリストCSVのファイル名語尾(フォルダ上限超過により一部のみ配置した場合にこの語尾になる)
        /// </summary>
        string ERROR_LIST_CSV_FILENAME_SUFFIX => "{0}_Error_{1:yyyyMMddHHmmss}.csv";

        /// <summary>
        /// 差分判定削除対象リストCSVのファイル名語尾
        /// </summary>
        string DIFF_COMPARE_DELETE_LIST_CSV_FILENAME_SUFFIX => "{0}_Delete_{1:yyyyMMddHHmmss}.csv";
    
        /// <summary>
        /// バックアップの処理で追加で生成されるエラーリストCSVのフォルダ名語尾
        /// </summary>
        string ERROR_LIST_CSV_FOLDERNAME_SUFFIX => "Backup_File_Error";

        /// <summary>
        /// バックアップの判定削除一覧リストCSVのフォルダ名語尾
        /// </summary>
        string DIFF_COMPARE_DELETE_LIST_CSV_FOLDERNAME_SUFFIX => "Backup_File_Delete";

        /// <summary>
        /// ダウンロード対象エラーリストCSVの格納先
        /// </summary>
        string ERROR_LIST_RESTORE_CSV_FOLDERNAME_SUFFIX => "Restore_File_Error";

        /// <summary>
        /// エラーリストのファイル名語尾(フォルダ上限超過により一部のみ配置された場合にこの語尾になる)
        /// 復元アプリ向け
        /// </summary>
        string ERROR_LIST_RESTORE_CSV_FILENAME_SUFFIX => "{0}_Error_N_{1:yyyyMMddHHmmss}.csv";

        /// <summary>
        /// 再試行用のエラーリストファイル名語尾(フォルダ上限超過により一部のみ配置された場合にこの語尾になる)
        /// 復元アプリ向け
        /// </summary>
        string ERROR_LIST_RESTORE_CSV_FILENAME_URETRY_SUFFIX => "{0}_Error_R_{1:yyyyMMddHHmmss}.csv";

        /// <summary>
        /// ダウンロード対象エラーリストCSV、ファイル名
        /// </summary>
        string ERROR_LIST_RESTORE_CSV_FILENAME_REGEX => @"^.+_Error_N_[0-9]+\.csv$";

        /// <summary>
        /// ダウンロード対象エラーリストCSV、ファイル名
        /// </summary>
        string ERROR_LIST_RESTORE_CSV_FILENAME_URETRY_REGEX => @"^.+_Error_R_[0-9]+\.csv$";

        string RESTORE_USER_RETRY_SUFFIX => "(再)";

        /// <summary>
        /// Remote Fileのディレクトリがサービスごとに異なっているため、サービス名を記載する。
        /// </summary>
        string STATIC_REMOTE_FILE_SERVICE_NAME =>
            CoreConstFactory.Const.APP_MODE switch
            {
                Const.AppMode.PRO => "LV_PRO_tool",
                Const.AppMode.PC => "LV_PC_tool",
                Const.AppMode.VPN => "LV_VPN_PRO_tool",
                Const.AppMode.OEM => "oem/lv_protool",
                _ => throw new NotImplementedException(),
            };

        /// <summary>
        /// Relative Dir separatorはバックスラッシュでもOK
        /// ただし、先頭がセパレータの場合、最上段のディレクトリが作成されてしまうため注意。
        /// </summary>
        char SERVER_RELATIVE_DIR_SEPARATOR => ':';
    }

    /// <summary>
    /// The edition is fixed here. Changing the class built on the next line switches every default
    /// member of ICoreConst that reads Const. A new, stateless instance is created on each access,
    /// so repeated reads return equal values.
    /// </summary>
    public static class CoreConstFactory
    {
        public static ICoreConst Const => new CoreConstVPN();
    }

    /// <summary>
    /// PRO and VPN differ only in APP_MODE and LOG_ARCHIVE_FILE_NAME. PC also differs in its IPv6
    /// default. All three share the same settings folders and service name, so they read and write
    /// the same local files.
    /// </summary>
    public class CoreConstPro : ICoreConst
    {
        public string APPLICATION_NAME => "フレッツ・あずけ～る　大容量バックアップ専用ツール";
        public string APPLICATION_TITLE => "フレッツ・あずけ～る\n大容量バックアップ専用ツール";

        /// <summary>
        /// LOCAL_FILE_BASE_DIR_PATH joins this relative path under the machine-wide
        /// CommonApplicationData folder.
        /// </summary>
        public string APPLICATION_SETTING_PATH => System.IO.Path.Combine("CALTEVEX east", "LV_Pro_Backup_Tool");

        /// <summary>
        /// EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH joins this path under the per-user roaming
        /// ApplicationData folder, not the machine-wide one.
        /// </summary>
        public string EXISTING_TOOL_APPLICATION_SETTING_PATH => System.IO.Path.Combine("CALTEVEX east", "FletsAzukeruPRO_Tool");
        public string SERVICE_NAME => "FletsAzukeruLargeVolumesService";

        public AppMode APP_MODE => AppMode.PRO;

        public string LOG_ARCHIVE_FILE_NAME => "FletsAzukeruPRO_Tool";

        public InternetProtocolType DEFAULT_INTERNET_PROTOCOL => InternetProtocolType.IPv4;
    }

    public class CoreConstPC : ICoreConst
    {
        public string APPLICATION_NAME => "フレッツ・あずけ～る　大容量バックアップ専用ツール";
        public string APPLICATION_TITLE => "フレッツ・あずけ～る\n大容量バックアップ専用ツール";

        public string APPLICATION_SETTING_PATH => System.IO.Path.Combine("CALTEVEX east", "LV_Pro_Backup_Tool");

        public string EXISTING_TOOL_APPLICATION_SETTING_PATH => System.IO.Path.Combine("CALTEVEX east", "FletsAzukeruPRO_Tool");
        public string SERVICE_NAME => "FletsAzukeruLargeVolumesService";

        public AppMode APP_MODE => AppMode.PC;

        public string LOG_ARCHIVE_FILE_NAME => "FletsAzukeruPC_Tool";

        public InternetProtocolType DEFAULT_INTERNET_PROTOCOL => InternetProtocolType.IPv6;
    }

    public class CoreConstVPN : ICoreConst
    {
        public string APPLICATION_NAME => "フレッツ・あずけ～る　大容量バックアップ専用ツール";
        public string APPLICATION_TITLE => "フレッツ・あずけ～る\n大容量バックアップ専用ツール";

        public string APPLICATION_SETTING_PATH => System.IO.Path.Combine("CALTEVEX east", "LV_Pro_Backup_Tool");

        public string EXISTING_TOOL_APPLICATION_SETTING_PATH => System.IO.Path.Combine("CALTEVEX east", "FletsAzukeruPRO_Tool");
        public string SERVICE_NAME => "FletsAzukeruLargeVolumesService";

        public AppMode APP_MODE => AppMode.VPN;

        public string LOG_ARCHIVE_FILE_NAME => "FletsAzukeruVPN_Tool";

        public InternetProtocolType DEFAULT_INTERNET_PROTOCOL => InternetProtocolType.IPv4;
    }

    /// <summary>
    /// OEM uses its own settings folders, service name and log archive name, so its files never
    /// overlap those of the other three editions.
    /// </summary>
    public class CoreConstOEM : ICoreConst 
    {
        public string APPLICATION_NAME => "大容量バックアップ専用ツール";
        public string APPLICATION_TITLE => "大容量バックアップ専用ツール";

        public string APPLICATION_SETTING_PATH => System.IO.Path.Combine("BackupStorageService_LV", "LV_Backup_Tool");

        public string EXISTING_TOOL_APPLICATION_SETTING_PATH => System.IO.Path.Combine("BackupStorageService", "Backup_Tool");

        public string SERVICE_NAME => "BackupStorageServiceLargeVolumesService";

        public AppMode APP_MODE => AppMode.OEM;

        public string LOG_ARCHIVE_FILE_NAME => "BackupStorageServiceLv";

        public InternetProtocolType DEFAULT_INTERNET_PROTOCOL => InternetProtocolType.IPv6;
    }
}
