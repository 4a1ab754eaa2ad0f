/*
 * Holds the company and service settings kept in the company settings file, serialized by
 * MessagePack as a map keyed by each property's name, so renaming a property changes its stored
 * key and data saved under the old name no longer fills it. Its two Copy methods overwrite an
 * existing instance in place: the untyped one checks the runtime type and forwards to the typed
 * one.
 */
using GalmeRen.Core.Commanders;
using MessagePack;

namespace GalmeRen.Core.Models;

/// <summary>
/// 会社設定ファイルに保存するモデルクラス
/// </summary>
[MessagePackObject]
public class CompanySettingModel : ICopyable, ICopyable<CompanySettingModel>
{
    /// <summary>
    /// サービスコード
    /// </summary>
    [Key(nameof(OemCompanyCode))]
    public string OemCompanyCode { get; set; }

    /// <summary>
    /// サービスID
    /// </summary>
    [Key(nameof(OemCompanyId))]
    public string OemCompanyId { get; set; }

    /// <summary>
    /// OEMサービス名
    /// </summary>
    [Key(nameof(OemServiceName))]
    public string OemServiceName { get; set; }

    /// <summary>
    /// リマインド機能 IPv4
    /// </summary>
    [Key(nameof(ReminderUrlIpv4))]
    public string ReminderUrlIpv4 { get; set; }

    /// <summary>
    /// リマインド機能 IPv6
    /// </summary>
    [Key(nameof(ReminderUrlIpv6))]
    public string ReminderUrlIpv6 { get; set; }

    /// <summary>
    /// 管理コンソール機能 IPv4
    /// </summary>
    [Key(nameof(AdminUrlIpv4))]
    public string AdminUrlIpv4 { get; set; }

    /// <summary>
    /// 管理コンソール機能 IPv6
    /// </summary>
    [Key(nameof(AdminUrlIpv6))]
    public string AdminUrlIpv6 { get; set; }

    /// <summary>
    /// 運営会社名
    /// </summary>
    [Key(nameof(OemCompanyName))]
    public string OemCompanyName { get; set; }

    /// <summary>
    /// 使い方案内のリンク先
    /// </summary>
    [Key(nameof(ToolGuideLink))]
    public string ToolGuideLink { get; set; }

    /// <summary>
    /// サービス内容案内のリンク先
    /// </summary>
    [Key(nameof(ServiceIntroLink))]
    public string ServiceIntroLink { get; set; }

    /// <summary>
    /// 使い方案内のPDFファイルパス 
    /// </summary>
    [Key(nameof(ToolGuidePdf))]
    public string ToolGuidePdf { get; set; }

    /// <summary>
    /// Overwrites nine of the eleven settings from from; OemCompanyCode and OemCompanyId keep the
    /// values already on this instance. A null from throws NullReferenceException at the first
    /// read.
    /// </summary>
    public void Copy(CompanySettingModel from)
    {
        OemServiceName = from.OemServiceName;
        ReminderUrlIpv4 = from.ReminderUrlIpv4;
        ReminderUrlIpv6 = from.ReminderUrlIpv6;
        AdminUrlIpv4 = from.AdminUrlIpv4;
        AdminUrlIpv6 = from.AdminUrlIpv6;
        OemCompanyName = from.OemCompanyName;
        ToolGuideLink = from.ToolGuideLink;
        ServiceIntroLink = from.ServiceIntroLink;
        ToolGuidePdf = from.ToolGuidePdf;
    }

    /// <summary>
    /// Throws InvalidCastException for any other type and also for null, since a null reference
    /// never matches the type pattern.
    /// </summary>
    public void Copy(object from)
    {
        if (from is not CompanySettingModel otherObj) throw new InvalidCastException();
        Copy(otherObj);
    }
}
