using System.Net.Http.Headers;
using System.Xml.Serialization;
using GalmeRen.API.Const;

namespace GalmeRen.API.Models.User;

/// <summary>
/// Deserialized with XmlSerializer from a &lt;response&gt; root; the [XmlIgnore] helpers below
/// derive typed values from the raw string fields.
/// </summary>
[Serializable]
[XmlRoot("response")]
public record UserInformationResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// アカウントIDを取得／設定します。
    /// </summary>
    [XmlElement("account_id")]
    public string AccountId { get; set; }

    /// <summary>
    /// ログインIDを取得／設定します。
    /// </summary>
    [XmlElement("login_id")]
    public string? LoginId { get; set; }

    /// <summary>
    /// ニックネームを取得／設定します。
    /// </summary>
    [XmlElement("nickname")]
    public string? Nickname { get; set; }

    /// <summary>
    /// emailを取得／設定します。
    /// </summary>
    [XmlElement("email")]
    public string? Email { get; set; }

    /// <summary>
    /// アカウントの登録状況を取得／設定します。
    /// </summary>
    [XmlElement("registration")]
    public int Registration { get; set; }

    /// <summary>
    /// \<para>アカウントの権限状態を取得／設定します。 </para>
    /// <para>0 = 管理者, 1 = 一般 の２種類です</para>
    /// </summary>
    [XmlElement("authority")]
    public string Authority { get; set; }

    /// <summary>
    /// Twitterの登録有無を取得／設定します。
    /// </summary>
    [XmlElement("twitter")]
    public string Twitter { get; set; }

    /// <summary>
    /// Facebookの登録有無を取得／設定します。
    /// </summary>
    [XmlElement("facebook")]
    public string Facebook { get; set; }

    /// <summary>
    /// 利用者の状態を取得／設定します。
    /// </summary>
    /// <remarks>0 = 通常, 1 = 退会予約 の２種類です</remarks>
    [XmlElement("user_status")]
    public string UserStatus { get; set; }

    /// <summary>
    /// 名義人の契約プランを取得／設定します。
    /// </summary>
    [XmlElement("plan")]
    public string Plan { get; set; }

    /// <summary>
    /// \<para>名義人の契約プランのPROタイプを取得／設定します。　0 = 無, 1 = small, 2 = medium, 3 = large の４種類があります。 </para>
    /// <para>それぞれベーシックに対するプロフェッショナル向けプランのオプションです。 </para>
    /// <para>※PROタイプが有効な場合のみ利用可能な情報です。</para>
    /// </summary>
    [XmlElement("PRO_type")]
    public string PROType { get; set; }

    /// <summary>
    /// \<para>名義人に付与されている機能グループを取得／設定します。 </para>
    /// <para>0 = スタンダード, 1 = デザイナーズ, 2 = インフォメーション の３種類です。</para>
    /// </summary>
    [XmlElement("function_group")]
    public string FunctionGroup { get; set; }

    /// <summary>
    /// 共有リンク機能の利用許可制御を取得／設定します。
    /// </summary>
    [XmlElement("share")]
    public string Share { get; set; }

    /// <summary>
    /// 共有コンテスト機能の利用許可制御を取得／設定します。
    /// </summary>
    [XmlElement("contest")]
    public string Contest { get; set; }

    /// <summary>
    /// プロフィールの公開許可設定を取得／設定します。
    /// </summary>
    /// <remarks>
    /// 0 = 誰でも, 1 = 知り合いのみ
    /// 2 = 非公開
    /// </remarks>
    [XmlElement("profile")]
    public string Profile { get; set; }

    /// <summary>
    /// \<para>マイオフィクラウドのライセンスの有無を取得／設定します。 </para>
    /// <para>0 = ライセンスなし 1 = ライセンスあり の２種類です。詳しくは</para>
    /// </summary>
    [XmlElement("office_license")]
    public string OfficeLicense { get; set; }

    /// <summary>
    /// \<para>ファイルセキュリティ機能の使用可能フォルダ数を取得／設定します。 </para>
    /// <para>0 = １階層のフォルダのみ使用可能, 1 = 2 階層目以下に１つのフォルダ作成可能, 2 = 2階層目以下に制限なしの数のフォルダを作成可能 の３種類です。詳しくは</para>
    /// </summary>
    [XmlElement("security_folder_access")]
    public int SecurityFolderAccess { get; set; }

    /// <summary>
    /// OEM企業コードを取得／設定します。
    /// </summary>
    [XmlElement("oem_enterprise_code")]
    public string? OemEnterpriseCode { get; set; }

    /// <summary>
    /// サービス識別子を取得／設定します。
    /// </summary>
    [XmlElement("service_identifier")]
    public string ServiceIdentifier { get; set; }

    /// <summary>
    /// マイナンバーの利用状態を取得／設定します。
    /// </summary>
    /// <remarks>
    /// 0 = マイナンバー未利用, 1 = マイナンバー利用（利用者がマイナンバーの登録が可能な状態）
    /// </remarks>
    [XmlElement("mynumber_auth")]
    public string MynumberAuth { get; set; }

    /// <summary>
    /// 重要事項への同意状態を返します。
    /// </summary>
    [XmlIgnore]
    public bool IsAgreedImportantSubject => Registration == 1;

    /// <summary>
    /// アカウントが管理者であるかどうかを返します。
    /// </summary>
    [XmlIgnore]
    public bool IsAdmin
    {
        // Authority is 0 for administrator and 1 for general; a missing or non-numeric value
        // counts as not admin.
        get
        {
            if (!int.TryParse(Authority, out int parsed)) return false;

            return parsed == 0;
        }
    }

    /// <summary>
    /// アカウントが退会予定であるかどうかを返します。
    /// </summary>
    [XmlIgnore]
    public bool IsWithdrawingUser
    {
        // UserStatus 1 means withdrawal reserved; anything unparsable is treated as a normal user.
        get
        {
            if (!int.TryParse(UserStatus, out int parsed)) return false;

            return parsed == 1;
        }
    }

    /// <summary>
    /// マイナンバーの利用状態を返します。
    /// </summary>
    [XmlIgnore]
    public bool CanManageMyNumber
    {
        // Any nonzero numeric value counts as enabled, so a future value such as 2 would also
        // return true.
        get
        {
            if (!int.TryParse(MynumberAuth, out int parsed)) return false;

            return parsed != 0;
        }
    }

    /// <summary>
    /// 名義人の契約プランのPROタイプを返します。
    /// </summary>
    [XmlIgnore]
    public ProPlanType PROPlanType
    {
        // The parsed number is cast without range checking, so an unknown value such as 5 yields
        // an undefined ProPlanType rather than None.
        get
        {
            if (!int.TryParse(PROType, out int parsed)) return ProPlanType.None;

            return (ProPlanType)parsed;
        }
    }

    /// <summary>
    /// 名義人に付与されている機能グループを返します。
    /// </summary>
    [XmlIgnore]
    public FunctionGroupType FuncGroupType
    {
        // Same unchecked cast as PROPlanType; only a non-numeric or missing value maps to
        // FunctionGroupType.None.
        get
        {
            if (!int.TryParse(FunctionGroup, out int parsed)) return FunctionGroupType.None;

            return (FunctionGroupType)parsed;
        }
    }

    /// <inheritdoc/>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }
}
