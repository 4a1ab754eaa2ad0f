using GalmeRen.Controllers.Grpc;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Models;

namespace GalmeRen.Utils.Extensions;

/// <summary>
/// バックアップ元設定の拡張
/// </summary>
public static class BackupSourceModelExtension
{
    /// <summary>
    /// このバックアップ元の自動バックアップの状態をサービスに問い合わせる
    /// </summary>
    public static async Task<EachAutoBackupStatusCode> GetAutoBackupStatusCode(this BackupSourceModel model)
    {
        var result = await GrpcClientSingleton.Instance.Client.FetchAutoBackupStatusAsync(new ManualRequest
        {
            ClientAutoBackupId = model.ClientAutoBackupId,
        });
        return result.Status;
    }
}
