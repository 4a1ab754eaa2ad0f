using System.Xml.Serialization;

namespace GalmeRen.API.Models.SyncFolder
{
    /// <summary>
    ///     ファイル情報のモデルです。
    /// </summary>
    [Serializable]
    [XmlRoot("file")]
    public record FileInfo
    {
        /// <summary>
        ///     フォルダファイルIDを設定、または取得します。
        /// </summary>
        [XmlElement("file_id")]
        public string? FileId { get; set; }

        /// <summary>
        ///     フォルダ名を設定、または取得します。
        /// </summary>
        [XmlElement("folder_name")]
        public string? FolderName { get; set; }

        /// <summary>
        ///     利用可能な容量を設定、または取得します。
        /// </summary>
        [XmlElement("limit_capacity")]
        public string? LimitCapacity { get; set; }

        /// <summary>
        ///     使用済み容量を設定、または取得します。
        /// </summary>
        [XmlElement("used_capacity")]
        public string? UsedCapacity { get; set; }

        /// <summary>
        ///     通知メッセージを設定、または取得します。
        /// </summary>
        [XmlElement("message")]
        public string? Message { get; set; }

        /// <summary>
        ///     フォルダ利用者情報群のオブジェクトを設定、または取得します。
        /// </summary>
        [XmlArray("members")]
        [XmlArrayItem("member", typeof(MembersList))]
        public List<MembersList>? MembersList { get; set; }
    }
}
