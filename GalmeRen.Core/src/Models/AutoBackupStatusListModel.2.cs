/*
 * Holds an auto-backup ID and a list of status models, serialized by MessagePack under string
 * keys. Copy takes over another instance's contents, with the object overload checking the type
 * before passing it on to the typed one.
 */
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// 自動バックアップステータスモデルのリストクラス
    /// </summary>
    [MessagePackObject]
    public record AutoBackupStatusListModel : ICopyable<AutoBackupStatusListModel>
    {
        /// <summary>
        /// 自動バックアップID
        /// </summary>
        [Key("ClientAutoBackupId")]
        public string ClientAutoBackupId { get; set; }

        /// <summary>
        /// モデルのリスト
        /// </summary>
        [Key("AutoBackupStatusModels")]
        public IList<AutoBackupStatusModel> Models { get; set; }

        public AutoBackupStatusListModel()
        {
            Models = new List<AutoBackupStatusModel>();
        }

        /// <inheritdoc />
        public void Copy(object from)
        {
            if (from is not AutoBackupStatusListModel value)
            {
                // Anything that is not an AutoBackupStatusListModel, including null, ends here.
                throw new InvalidCastException();
            }

            Copy(value);
        }

        /// <inheritdoc />
        public void Copy(AutoBackupStatusListModel from)
        {
            ClientAutoBackupId = from.ClientAutoBackupId;
            // The list is replaced rather than cleared, so a list shared with the source stays
            // intact, though both lists hold the same model references.
            Models = new List<AutoBackupStatusModel>();
            foreach (var model in from.Models)
            {
                Models.Add(model);
            }
        }
    }
}
