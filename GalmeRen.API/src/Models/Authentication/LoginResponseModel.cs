/*
 * Holds the login API's XML reply, which XmlSerializer reads from a root element named response,
 * together with the HTTP response headers. The XML mapping ignores those headers, so the caller
 * assigns them separately. Most flags arrive as strings, and computed properties turn them into
 * booleans and enums with int.TryParse, falling back to false or None when a value is missing or
 * non-numeric. SessionId reads the session header using a header name from ApiConstFactory.Const.
 * It therefore works only after ResponseHeaders is set and in a build whose symbol the factory
 * recognises.
 */
using GalmeRen.API.Const;
using System.Xml.Serialization;
using System.Net.Http.Headers;

namespace GalmeRen.API.Models.Authentication
{
    /// <summary>
    /// Registration and SecurityFolderAccess are int properties. A non-numeric or empty value in
    /// either element makes XmlSerializer fail the whole read, unlike the string fields, which are
    /// only parsed later.
    /// </summary>
    [Serializable()]
    [XmlRoot("response", Namespace = null, IsNullable = false)]
    public record LoginResponseModel: IHttpResponseHeaders
    {
        /// <summary>
        /// FBSID
        /// </summary>
        [XmlElement("account_id")]
        public string AccountId { get; set; }

        /// <summary>
        /// ログインID
        /// </summary>
        [XmlElement("login_id")]
        public string LoginId { get; set; }

        /// <summary>
        /// ニックネーム（表示名）
        /// </summary>
        [XmlElement("nickname")]
        public string Nickname { get; set; }

        /// <summary>
        /// メールアドレス
        /// </summary>
        [XmlElement("email")]
        public string Email { get; set; }

        /// <summary>
        /// 重要事項説明書同意可否
        /// 0 : 未同意
        /// 1 : 同意済み
        /// </summary>
        [XmlElement("registration")]
        public int Registration { get; set; }

        /// <summary>
        /// 管理者権限
        /// 0 : 管理者
        /// 1 : ユーザー
        /// </summary>
        [XmlElement("authority")]
        public string Authority { get; set; }

        /// <summary>
        /// ※廃止されている
        /// </summary>
        [XmlElement("twitter")]
        [Obsolete]
        public string Twitter { get; set; }

        /// <summary>
        /// ※廃止されている
        /// </summary>
        [XmlElement("facebook")]
        [Obsolete]
        public string Facebook { get; set; }

        /// <summary>
        /// 状態
        /// 0: 正常
        /// 1: 退会予約中
        /// </summary>
        [XmlElement("user_status")]
        public string UserStatus { get; set; }

        /// <summary>
        /// プラン種別
        /// </summary>
        [XmlElement("plan")]
        public string Plan { get; set; }

        /// <summary>
        /// 無制限プラン種別
        /// -1 : 未契約
        /// 0  : 無制限プラン: 大容量送信
        /// 1  : 無制限プラン: 大容量受信
        /// 2  : 無制限プラン: 大容量双方向
        /// </summary>
        [XmlElement("PRO_type")]
        public string PROType { get; set; }

        /// <summary>
        /// ファンクショングループ
        /// </summary>
        [XmlElement("function_group")]
        public string FunctionGroup { get; set; }

        /// <summary>
        /// 共有フォルダ共有許可
        /// </summary>
        [XmlElement("share")]
        [Obsolete]
        public string Share { get; set; }

        /// <summary>
        /// 懸賞フォルダ共有許可
        /// </summary>
        [XmlElement("contest")]
        [Obsolete]
        public string Contest { get; set; }

        /// <summary>
        /// CSR社員紹介フォルダ共有許可
        /// </summary>
        [XmlElement("profile")]
        [Obsolete]
        public string Profile { get; set; }

        /// <summary>
        /// Office Onlineライセンス付与状態
        /// </summary>
        [XmlElement("office_license")]
        [Obsolete]
        public string OfficeLicense { get; set; }

        [XmlElement("security_folder_access")]
        public int SecurityFolderAccess { get; set; }

        [XmlElement("oem_enterprise_code")]
        public string OemEnterpriseCode { get; set; }

        [XmlElement("service_identifier")]
        public string ServiceIdentifier { get; set; }

        [XmlElement("mynumber_auth")]
        public string MynumberAuth { get; set; }

        [XmlIgnore]
        public bool IsAgreedImportantSubject
        {
            get
            {
                // Only exactly 1 counts as agreed; 0 or any other number gives false.
                return Registration == 1;
            }
        }

        [XmlIgnore]
        public bool IsAdmin
        {
            // Authority 0 means administrator, so the value is parsed and compared with zero.
            // Null, empty or non-numeric text returns false, so unparsable text never yields
            // administrator.
            get
            {
                var auth = 0;
                var res = int.TryParse(Authority, out auth);
                if (!res)
                {
                    return false;
                }

                return auth == 0;
            }
        }

        [XmlIgnore]
        public bool IsWithdrawingUser
        {
            get
            {
                var userStatus = 0;
                var res = int.TryParse(UserStatus, out userStatus);
                if (!res)
                {
                    return false;
                }

                // Only status 1 marks a pending withdrawal; 0 and any other number return false.
                return userStatus == 1;
            }
        }

        [XmlIgnore]
        public bool CanManageMyNumber
        {
            get
            {
                var canManageMyNumber = 0;
                var res = int.TryParse(MynumberAuth, out canManageMyNumber);
                if (!res)
                {
                    return false;
                }

                // Any nonzero integer grants the right, so "1" or "-1" gives true, while "0" and
                // unparsable text give false.
                return canManageMyNumber != 0;
            }
        }

        /// <summary>
        /// Proプランの契約種別
        /// </summary>
        [XmlIgnore]
        public ProPlanType PROPlanType
        {
            get
            {
                var planType = 0;
                var res = int.TryParse(PROType, out planType);
                if (!res)
                {
                    return ProPlanType.None;
                }

                // The cast has no range check. For example, "2" becomes (ProPlanType)2, and a
                // number with no matching member, such as "9", stays an undefined value instead of
                // becoming None.
                return (ProPlanType)planType;
            }
        }

        /// <summary>
        /// ファンクショングループ  
        /// </summary>
        [XmlIgnore]
        public FunctionGroupType FuncGroupType
        {
            get
            {
                var funcGroup = 0;
                var res = int.TryParse(FunctionGroup, out funcGroup);
                if (!res)
                {
                    return FunctionGroupType.None;
                }

                // Uses the same unchecked cast as PROPlanType, so any integer passes through and
                // only unparsable text maps to None.
                return (FunctionGroupType)funcGroup;
            }
        }

        /// <summary>
        /// This is left out of the XML mapping. The code that performs the request must assign it
        /// after deserializing, otherwise reading SessionId throws NullReferenceException.
        /// </summary>
        [XmlIgnore]
        public HttpResponseHeaders ResponseHeaders { get; set; }

        [XmlIgnore]
        public string SessionId
        {
            get
            {
                // HttpHeaders.GetValues throws InvalidOperationException when the header is
                // absent, so in that case this property throws instead of returning null; when the
                // header is present, its first value is used. The header name is fetched through
                // ApiConstFactory.Const, which creates a new constants object on each read and
                // throws if no known build symbol is defined.
                return ResponseHeaders.GetValues(ApiConstFactory.Const.HEADER_X_FBS_SESSION_ID).FirstOrDefault();
            }
        }
    }
}
