/*
 * Wraps a list of backup file system object models for MessagePack, and copies another instance's
 * items into its own list.
 */
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// バックアップファイルシステムオブジェクトリストモデル
    /// </summary>
    [MessagePackObject]
    public record BackupFileSystemObjectListModel : ICopyable<BackupFileSystemObjectListModel>
    {
        /// <summary>
        /// モデルのリスト
        /// </summary>
        [Key("BackupFileSystemObjectModels")]
        public IList<BackupFileSystemObjectModel> models { get; set; }

        public BackupFileSystemObjectListModel()
        {
            models = new List<BackupFileSystemObjectModel>();
        }

        /// <inheritdoc />
        public void Copy(object from)
        {
            if (from is not BackupFileSystemObjectListModel value)
            {
                throw new InvalidCastException();
            }

            Copy(value);
        }

        /// <inheritdoc />
        public void Copy(BackupFileSystemObjectListModel from)
        {
            // The existing list is cleared and refilled rather than replaced, so anyone holding
            // this list sees the new items; copying an instance onto itself empties it, because
            // its source list is cleared first.
            models.Clear();

            foreach (var model in from.models)
            {
                models.Add(model);
            }
        }
    }
}
