/*
 * Enums for area, storage kind and object kind, each member tagged with a protobuf OriginalName
 * equal to its own name.
 */
using Google.Protobuf.Reflection;

namespace GalmeRen.Core.Commanders
{
    /// <summary>
    /// SecurityArea is 1 and OnlineArea 0, the same numbers as Security and Online below.
    /// </summary>
    public enum AreaTypes
    {
        [OriginalName("SecurityArea")]
        SecurityArea = 1,

        [OriginalName("OnlineArea")]
        OnlineArea = 0,
    }

    public enum StrageType
    {
        [OriginalName("Online")]
        Online = 0,
        [OriginalName("Security")]
        Security = 1,
    }

    public enum EnumObjectType
    {
        [OriginalName("Folder")]
        Folder = 0,
        [OriginalName("File")]
        File = 1
    }
}
