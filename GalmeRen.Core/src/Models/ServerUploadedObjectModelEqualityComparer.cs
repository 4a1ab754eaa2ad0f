/*
 * Counts two models as equal only when their RecordId values match, ignoring every other property,
 * unlike the record's built-in value equality. Two nulls are equal; one null is not. GetHashCode
 * hashes the same RecordId, so both methods agree.
 */
namespace GalmeRen.Core.Models
{
    public class ServerUploadedObjectModelEqualityComparer : IEqualityComparer<ServerUploadedObjectModel>
    {
        public bool Equals(ServerUploadedObjectModel? x, ServerUploadedObjectModel? y)
        {
            // どちらもnullの場合はtrueを返す
            if (x == null && y == null) return true;

            // どちらかがnullの場合はfalseを返す
            if (x == null || y == null) return false;

            // RecordIDが同じ場合はtrueを返す
            return x.RecordId == y.RecordId;
        }

        public int GetHashCode(ServerUploadedObjectModel model)
        {
            return model.RecordId.GetHashCode();
        }
    }
}
