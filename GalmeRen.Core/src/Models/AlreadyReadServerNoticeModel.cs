using System.Collections.Generic;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// The list starts empty, but a nil in stored data replaces it with null.
    /// </summary>
    [MessagePackObject]
    public class AlreadyReadServerNoticeModel
    {
        /// <summary>
        /// 読んだメッセージの一覧
        /// </summary>
        [Key("AlreadyReadItems")]
        public IList<AlreadyReadServerNoticeItemModel> AlreadyReadItems { get; set; } = new List<AlreadyReadServerNoticeItemModel>();
    }
}
