using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// gRPCの設定の情報
    /// </summary>
    [MessagePackObject]
    public class GrpcSettingModel
    {
        /// <summary>
        /// 受信用ポート番号
        /// </summary>
        [Key("Port")]
        public int Port { get; set; }
    }
}
