using System.Xml.Serialization;

namespace GalmeRen.API.Models.SyncFolder
{
    /// <summary>
    ///     フォルダ利用者情報群のモデルです。
    /// </summary>
    [Serializable]
    [XmlRoot("member")]
    public record MembersList
    {
        /// <summary>
        ///     ログインIDを設定、または取得します。
        /// </summary>
        [XmlElement("login_id")]
        public string? LoginId { get; set; }

        /// <summary>
        ///     メールアドレスを設定、または取得します。
        /// </summary>
        [XmlElement("email")]
        public string? Email { get; set; }
    }
}
