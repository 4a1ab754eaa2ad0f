/*
 * Gives each per-device restore failure reason its own bit, so that several reasons can be
 * combined in one value.
 */
namespace GalmeRen.Core.Const;

/// <summary>
/// リストアデバイス単位の状態
/// </summary>

public enum RestoreIndivisualStatus : uint
{
    None = 0,
    /// <summary>
    /// The shifts give the values 1, 2, 4 and so on up to 512, with None as 0 meaning no bit is
    /// set.
    /// </summary>
    ServerAccessDenied = 1u << 0,
    LocalAccessDenied = 1u << 1,
    CommunicationErr = 1u << 2,
    OutOfMemory = 1u << 3,
    InvalidSettings = 1u << 4,
    OtherErr = 1u << 5,
    OtherHttpErrStatus = 1u << 6,
    TooLongPath = 1u << 7,
    DeviceMountFailed = 1u << 8,
    Canceled = 1u << 9
}
