using System;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// Immutable. MessagePack builds it through the constructor below because the properties have
    /// no setters.
    /// </summary>
    [MessagePackObject]
    public class AlreadyReadServerNoticeItemModel
    {
        /// <summary>
        /// Parameter names must match the Key names ignoring case, or the generated reader cannot
        /// bind them.
        /// </summary>
        [SerializationConstructor]
        public AlreadyReadServerNoticeItemModel(string messageId, DateTime readDate)
        {
            MessageId = messageId;
            ReadDate = readDate;
        }
        /// <summary>
        /// ServerNoticeItemのMessageId
        /// </summary>
        [Key("MessageId")]
        public string MessageId { get; }

        /// <summary>
        /// ServerNoticeItemのReadDate
        /// </summary>
        [Key("ReadDate")]
        public System.DateTime ReadDate { get; }
    }
}
