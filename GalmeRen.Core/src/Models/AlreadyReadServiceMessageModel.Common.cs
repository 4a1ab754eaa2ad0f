/*
 * Stores service message IDs that should not be shown again, serialized by MessagePack, and copies
 * them between instances. Copy empties this model's existing list and refills it with the source
 * IDs in order, so the list object itself is kept while its contents are replaced.
 */
using MessagePack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;


namespace GalmeRen.Core.Models;

/// <summary>
/// サービスメッセージで既読状態を管理するクラス
/// </summary>
[MessagePackObject]
public class AlreadyReadServiceMessageModel : ICopyable<AlreadyReadServiceMessageModel>, ICopyable
{
    public void Copy(AlreadyReadServiceMessageModel from)
    {
        DoNotRedisplayMessageIds.Clear();
        foreach (string id in from.DoNotRedisplayMessageIds)
        {
            DoNotRedisplayMessageIds.Add(id);
        }
    }

    public void Copy(object from)
    {
        var model = from as AlreadyReadServiceMessageModel;
        if (model == null)
        {
            throw new InvalidCastException();
        }
        Copy(model);
    }

    /// <summary>
    /// 再表示しないサービスメッセージIDリスト[プラットフォームのサービスメッセージ]
    /// </summary>
    [Key("DoNotRedisplayMessageIds")]
    public IList<string> DoNotRedisplayMessageIds { get; set; } = new List<string>();
}
