/*
 * Wraps a MessagePack-serialized list of AutoBackupHistoryModel entries and copies it from another
 * instance. Copy creates a new AutoBackupHistoryModel per source entry, fills it through that
 * entry's own Copy, and adds it after whatever this list already holds; a non-matching object
 * argument throws InvalidCastException.
 */
using GalmeRen.Core.Utils;
using MessagePack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalmeRen.Core.Models;
/// <summary>
/// 一世代前のバックアップ情報一覧を管理するクラス
/// </summary>
[MessagePackObject]
public record AutoBackupHistoryListModel : ICopyable, ICopyable<AutoBackupHistoryListModel>
{
    /// <summary>
    /// 一世代前のバックアップ情報一覧
    /// </summary>
    [Key("AutoBackupHistoryModels")]
    public IList<AutoBackupHistoryModel> Models { get; set; } = new List<AutoBackupHistoryModel>();

    public void Copy(object from)
    {
        var model = from as AutoBackupHistoryListModel;
        if (model == null)
        {
            throw new InvalidCastException();
        }
        Copy(model);
    }

    public void Copy(AutoBackupHistoryListModel from)
    {
        foreach (var item in from.Models)
        {
            var history = new AutoBackupHistoryModel();
            history.Copy(item);
            this.Models.Add(history);
        }
    }
}
