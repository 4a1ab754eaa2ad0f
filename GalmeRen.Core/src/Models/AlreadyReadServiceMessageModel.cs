using System.Collections.Generic;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// Starts empty. Stored nil gives null.
    /// </summary>
    [MessagePackObject]
    public class AlreadyReadServiceMessageModel
    {
        /// <summary>
        /// 二度と表示しないメッセージIdの一覧
        /// </summary>
        [Key("DoNotRedisplayMessageIds")]
        public IList<string> DoNotRedisplayMessageIds { get; set; } = new List<string>();
    }
}
