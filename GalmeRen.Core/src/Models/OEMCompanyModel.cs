using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// 会社固有の設定の通常値を保持する情報
    /// </summary>
    [MessagePackObject]
    public class OEMCompanyModel
    {
        /// <summary>
        /// 会社固有を示すユニークなID
        /// </summary>
        [Key("OemCompanyCode")]
        public string OemCompanyCode { get; set; }
    }
}
