/*
 * Treats two status models as equal only when their RecordIds match, whatever their path or
 * status; two nulls count as equal, and a single null does not.
 */
namespace GalmeRen.Core.Models
{
    /// <summary>
    /// 自動バックアップステータスモデルの同一比較を行うためのクラス
    /// </summary>
    public class AutoBackupStatusModelEqualityComparer
        : IEqualityComparer<AutoBackupStatusModel>
    {
        public bool Equals(AutoBackupStatusModel x, AutoBackupStatusModel y)
        {
            if (x == null && y == null) return true;
            else if (x == null || y == null) return false;
            else return x.RecordId == y.RecordId;
        }

        public int GetHashCode(AutoBackupStatusModel model) => model.RecordId.GetHashCode();
    }
}
