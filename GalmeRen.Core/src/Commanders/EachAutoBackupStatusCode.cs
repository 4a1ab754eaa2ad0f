/*
 * Status codes for one automatic backup, numbered 0 to 5, each with a protobuf OriginalName equal
 * to the member name.
 */
using Google.Protobuf.Reflection;

namespace GalmeRen.Core.Commanders
{
    public enum EachAutoBackupStatusCode
    {
        /// <summary>
        /// None (0) is the default of an unset value.
        /// </summary>
        [OriginalName("None")]
        None = 0,

        [OriginalName("Preparing")]
        Preparing = 1,

        [OriginalName("Running")]
        Running = 2,

        [OriginalName("Waiting")]
        Waiting = 3,

        [OriginalName("Pausing")]
        Pausing = 4,

        [OriginalName("Paused")]
        Paused = 5
    }
}
