/*
 * Holds an account id and a client auto-backup id as two public fields.
 */
namespace GalmeRen.Service.Container
{
    public class AutoBackupStatusesForMessagePackContainer
    {
        public string AccountId;
        public string ClientAutoBackupId;

        public AutoBackupStatusesForMessagePackContainer()
        {
        }
    }
}
