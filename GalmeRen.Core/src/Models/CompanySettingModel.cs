using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// 会社固有の設定の情報値を保持する情報
    /// 会社固有設定情報ファイル(oem.xml)と同じ階層に通常情報(normal.xml)が存在しない限り、
    /// 本モデルのキーが存在しない場合、下の初期値をセットしている。
    /// </summary>
    [MessagePackObject]
    public class CompanySettingModel
    {
        /// <summary>
        /// 会社固有の表示とかに使われる会社コード
        /// </summary>
        [Key("OemCompanyCode")]
        public string OemCompanyCode { get; set; } = string.Empty;

        /// <summary>
        /// 会社固有の接続先URLの一部分に使われるユーザーAPIとかの用の会社ID
        /// </summary>
        [Key("OemCompanyId")]
        public string OemCompanyId { get; set; } = string.Empty;

        /// <summary>
        /// 会社固有のサービス名
        /// </summary>
        [Key("OemServiceName")]
        public string OemServiceName { get; set; } = string.Empty;

        /// <summary>
        /// リマインダーのリモートホストのIPv4のURL(http側)
        /// </summary>
        [Key("ReminderUrlIpv4")]
        public string ReminderUrlIpv4 { get; set; } = string.Empty;

        /// <summary>
        /// リマインダーのリモートホストのIPv6のURL(http側)
        /// </summary>
        [Key("ReminderUrlIpv6")]
        public string ReminderUrlIpv6 { get; set; } = string.Empty;

        /// <summary>
        /// 管理機能のリモートホストのIPv4のURL(http側)
        /// </summary>
        [Key("AdminUrlIpv4")]
        public string AdminUrlIpv4 { get; set; } = string.Empty;

        /// <summary>
        /// 管理機能のリモートホストのIPv6のURL(http側)
        /// </summary>
        [Key("AdminUrlIpv6")]
        public string AdminUrlIpv6 { get; set; } = string.Empty;

        /// <summary>
        /// 企業名
        /// </summary>
        [Key("OemCompanyName")]
        public string OemCompanyName { get; set; } = string.Empty;

        /// <summary>
        /// ツールのガイドのURL
        /// </summary>
        [Key("ToolGuideLink")]
        public string ToolGuideLink { get; set; } = string.Empty;

        /// <summary>
        /// サービスの紹介ページのリンク
        /// </summary>
        [Key("ServiceIntroLink")]
        public string ServiceIntroLink { get; set; } = string.Empty;

        /// <summary>
        /// ツールガイドのPDFファイルパス
        /// </summary>
        [Key("ToolGuidePdf")]
        public string ToolGuidePdf { get; set; } = string.Empty;
    }
}
