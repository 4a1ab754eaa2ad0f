/*
 * Keeps a MessagePack-serialized list of read notice items and copies it from another instance.
 * Copy gives this model a new list holding the same item objects, so list changes stay separate
 * while item edits are shared.
 */
using GalmeRen.Core.Utils;
using MessagePack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalmeRen.Core.Models;
/// <summary>
/// 対応済状態のお知らせ情報を管理するモデル
/// </summary>
[MessagePackObject]
public record AlreadyReadServerNoticeModel : ICopyable, ICopyable<AlreadyReadServerNoticeModel>
{
    /// <summary>
    /// おしらせ情報一覧
    /// </summary>
    [Key("AlreadyReadItems")]
    public IList<AlreadyReadServerNoticeItemModel> AlreadyReadItems { get; set; } = new List<AlreadyReadServerNoticeItemModel>();

    public void Copy(object from)
    {
        var model = from as AlreadyReadServerNoticeModel;
        if (model == null)
        {
            throw new InvalidCastException();
        }
        Copy(model);
    }

    public void Copy(AlreadyReadServerNoticeModel from)
    {
        // A null source, or a source with a null list, leaves the current list untouched.
        if (from?.AlreadyReadItems != null)
        {
            AlreadyReadItems = new List<AlreadyReadServerNoticeItemModel>();
            foreach (var item in from.AlreadyReadItems)
            {
                AlreadyReadItems.Add(item);
            }
        }
    }
}
