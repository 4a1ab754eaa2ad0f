using System;

using GalmeRen.API.Attributes;
using GalmeRen.API.Const;

namespace GalmeRen.API.Models.FileSystemObject
{
    /// <summary>
    /// ルートオブジェクト（ストレージ）の情報を取得するParams
    /// </summary>
    /// <remarks>
    /// Models > Request > Models のデフォルト実装を継承しています
    /// </remarks>
    public record FetchRootObjectInfoRequestModel : RequestModelBase<FetchRootObjectInfoRequestModel>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FetchRootObjectInfoRequestModel() : base()
        {
            // Defaults give the first page of up to 100 items sorted by name; OrderBy keeps its
            // enum default, which OrderByStr sends as "asc" only when it is 0.
            this.SortBy = "name";
            // Limit and Offset are not range-checked here, so any long value is sent as given.
            this.Limit = 100;
            // Offset 0 starts at the first item; with Limit 100, the next page is Offset 100.
            this.Offset = 0;

            // These flags default to 0, so secret, view-only, file-placement, FTP and sync-root
            // items are not excluded unless a caller sets them to 1.
            this.SecretDisable = 0;
            this.ViewOnlyDisable = 0;
            this.FilePlacementViewOnlyDisable = 0;
            this.FtpDisable = 0;
            this.SyncRootDisable = 0;
            // The three sync-related exclusions default to 1, unlike the flags above, so those
            // items are left out of the listing by default.
            this.SyncStopDisable = 1;
            this.SyncWithdrawalDisable = 1;
            this.SyncPlanfreeDisable = 1;
        }

        /// <summary>
        /// 昇順降順をStrに変換したもの
        /// </summary>
        /// <remarks>アジェルの出力で asc　か desc に変換しています</remarks>
        [QueryStringKey(0, "order_by", false, false)]
        public string OrderByStr => this.OrderBy == 0 ? "asc" : "desc";

        /// <summary>
        /// 昇順降順
        /// </summary>
        public SortOrder OrderBy { get; set; }

        /// <summary>
        /// 並び替え項目
        /// </summary>
        /// <remarks>
        /// 名前,格納日,変更日,容量に対応しています
        /// </remarks>
        [QueryStringKey(1, "sort_by", false, false)]
        public string SortBy { get; set; }

        /// <summary>
        /// 表示数
        /// </summary>
        /// <remarks>
        /// 999件までしか表示してくれなさそうなので、999件の写し含めて最大1000件で設定推奨
        /// </remarks>
        [QueryStringKey(2, "limit", false, false)]
        public long Limit { get; set; }

        /// <summary>
        /// 取得ファイルの先頭位置
        /// </summary>
        /// <remarks>
        /// 0～9999以内
        /// </remarks>
        [QueryStringKey(3, "offset", false, false)]
        public long Offset { get; set; }

        /// <summary>
        /// 種別をStrに変換したもの
        /// </summary>
        /// <remarks>アジェルの出力で all,archive,cabinet,none のどれかに変換しています</remarks>
        [QueryStringKey(4, "kind", false, false)]
        public string KindStr => Enum.GetName(typeof(Kind), Kind).ToLower();

        /// <summary>
        /// 種別
        /// </summary>
        /// <remarks>
        /// All/File/Cabinet/None に対応しています
        /// </remarks>
        public Kind Kind { get; set; } 

        /// <summary>
        /// 検索開始日付
        /// </summary>
        /// <remarks>
        /// フォーマットは yyyy/MM/ddで、アジェルで変換しています
        /// </remarks>
        [QueryStringKey(5, "from_date_time", false, false)]
        public string FromDateTimeStr => FromDateTime?.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) ?? "";

        /// <summary>
        /// 検索開始日付
        /// </summary>
        public DateTime? FromDateTime { get; set; }

        /// <summary>
        /// 検索終了日付
        /// </summary>
        [QueryStringKey(6, "to_date_time", false, false)]
        public string ToDateTimeStr => ToDateTime?.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) ?? "";

        /// <summary>
        /// 検索終了日付
        /// </summary>
        public DateTime? ToDateTime { get; set; }

        /// <summary>
        /// 秘密情報表示フラグ
        /// </summary>
        /// <remarks>
        /// 0/1 に対応しています
        /// </remarks>
        [QueryStringKey(7, "secret_disable", false, false)]
        public int SecretDisable { get; set; }

        /// <summary>
        /// 閲覧専用フラグ
        /// </summary>
        /// <remarks>
        /// 0/1 に対応しています
        /// </remarks>
        [QueryStringKey(8, "view_only_disable", false, false)]
        public int ViewOnlyDisable { get; set; }

        /// <summary>
        /// 閲覧限定情報発信フラグ
        /// </summary>
        /// <remarks>
        /// 0/1 に対応しています
        /// </remarks>
        [QueryStringKey(9, "file_placement_view_only_disable", false, false)]
        public int FilePlacementViewOnlyDisable { get; set; }

        /// <summary>
        /// FTP除外フラグ
        /// </summary>
        /// <remarks>
        /// 0/1 に対応しています
        /// </remarks>
        [QueryStringKey(10, "ftp_disable", false, false)]
        public int FtpDisable { get; set; }

        /// <summary>
        /// Syncroot Remove フラグ
        /// </summary>
        /// <remarks>
        /// 0/1 に対応しています
        /// </remarks>
        [QueryStringKey(11, "sync_root_disable", false, false)]
        public int SyncRootDisable { get; set; }

        /// <summary>
        /// Massunjikkou syncstop フラグ
        /// </summary>
        /// <remarks>
        /// 注:契約シリーズidをnextに変更して使用する想定なので 1 で設定しています
        /// </remarks>
        [QueryStringKey(12, "sync_stop_disable", false, false)]
        public int SyncStopDisable { get; set; }  
        
        /// <summary>
        /// アーカイブ除外 フラグ
        /// </summary>
        /// <remarks>
        /// 注:契約シリーズidをnextに変更して使用する想定なので 1 で設定しています
        /// </remarks>
        [QueryStringKey(13, "sync_withdrawal_disable", false, false)]
        public int SyncWithdrawalDisable { get; set; }

        /// <remarks>
        /// 注:契約シリーズidをnextに変更して使用する想定なので 1 で設定しています
        /// </remarks>
        [QueryStringKey(14, "sync_planfree_disable", false, false)]
        public int SyncPlanfreeDisable { get; set; }
    }
}
