using GalmeRen.Core.Utils;
using MessagePack;
using System;

namespace GalmeRen.Core.Models;
/// <summary>
/// 対応済状態のお知らせ情報
/// </summary>
[MessagePackObject]
public record AlreadyReadServerNoticeItemModel
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="messageId">お知らせID</param>
    /// <param name="readDate">お知らせ既読日時[サーバタイム:UTC]</param>
    public AlreadyReadServerNoticeItemModel(string messageId, DateTime readDate)
    {
        this.MessageId = messageId;
        // ReadLocalDate converts this with ToLocalTime, which treats a value of Unspecified kind
        // as UTC and returns a Local one unchanged.
        this.ReadDate = readDate;
    }

    /// <summary>
    /// お知らせID
    /// </summary>
    [Key("MessageId")]
    public string MessageId { 
        get; 
        set;
    }

    /// <summary>
    /// お知らせ既読日時[サーバタイム:UTC]
    /// </summary>
    [Key("ReadDate")]
    public DateTime ReadDate { get; set; }

    /// <summary>
    /// 既読日時[ローカルタイム]
    /// </summary>
    [IgnoreMember]
    public DateTime ReadLocalDate => this.ReadDate.ToLocalTime();
}
