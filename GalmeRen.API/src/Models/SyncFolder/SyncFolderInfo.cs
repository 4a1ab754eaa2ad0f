/*
 * Maps the XML description of one sync folder onto a record, with the file element as root. Each
 * property binds to one snake_case child element, and the members element holds a nested list.
 * SyncFolderMembers repeats the account ID, login ID and email triple that SyncFolderInfo also
 * holds at top level, and each member element becomes one SyncFolderMembers entry. All values are
 * plain get/set pairs over private fields, with no parsing beyond what XmlSerializer does for the
 * declared types. So dates and used capacity arrive as raw text, while type, folder IDs and limit
 * capacity must be valid integers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// Syncing folder information response model
/// </summary>
[Serializable]
[XmlRoot("file")]
public record SyncFolderInfo
{
    /// <summary>
    /// Fields are hidden from the debugger so the watch window lists only the XML-bound properties;
    /// each string field stays null when its element is absent.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? objectId;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? filePath;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? fileIdPath;
    /// <summary>
    /// Integer fields stay 0 when their element is absent, so a 0 here cannot be told apart from a
    /// missing value. Text that is not an integer, including an empty element, makes
    /// deserialization throw instead of falling back to 0.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int fileType;
    /// <summary>
    /// Unlike FolderType this is kept as a string, so comparing the two needs a conversion.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? parentFileType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int storageSubFolder;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int storageFolder;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? folderName;
    /// <summary>
    /// Limit capacity is parsed as an int while UsedCapacity is kept as text, so working out free
    /// space means parsing UsedCapacity first. A limit above Int32.MaxValue would fail to
    /// deserialize.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int limitCapacity;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? usedCapacity;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? message;
    /// <summary>
    /// Both dates are kept exactly as received, with no DateTime parsing, so any format or time
    /// zone handling is left to the caller.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? createDate;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? updateDate;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? thumbUrl;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? syncConfiguration;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? accountId;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? loginId;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? email;
    /// <summary>
    /// Null when the members element is absent, and an empty list when it is present with no member
    /// children.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<SyncFolderMembers>? membersInfo;

    /// <summary>
    /// Syncing folder object ID
    /// </summary>
    [XmlElement("file_id")]
    public string? ObjectId
    {
        // ObjectId, ObjectIdPath, FolderType and ParentFolderType are named for objects or folders
        // while their fields and elements say file. The serializer matches only the XmlElement
        // strings, so renaming a property keeps the XML format, but changing an element string
        // breaks binding.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => objectId;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => objectId = value;
    }

    /// <summary>
    /// Full path to sync folder
    /// </summary>
    [XmlElement("file_path")]
    public string? FilePath
    {
        // AggressiveInlining only asks the JIT to inline these one-line accessors; it changes no
        // behavior.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => filePath;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => filePath = value;
    }

    /// <summary>
    /// Syncing folder object ID include path
    /// </summary>
    [XmlElement("file_id_path")]
    public string? ObjectIdPath
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => fileIdPath;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => fileIdPath = value;
    }

    /// <summary>
    /// Syncing folder type
    /// </summary>
    [XmlElement("file_type")]
    public int FolderType
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => fileType;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => fileType = value;
    }

    /// <summary>
    /// Syncing parent folder type
    /// </summary>
    [XmlElement("parent_file_type")]
    public string? ParentFolderType
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => parentFileType;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => parentFileType = value;
    }

    /// <summary>
    /// Sub folder id
    /// </summary>
    [XmlElement("storage_sub_folder")]
    public int StorageSubFolder
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => storageSubFolder;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => storageSubFolder = value;
    }

    /// <summary>
    /// Storage folder id
    /// </summary>
    [XmlElement("storage_folder")]
    public int StorageFolder
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => storageFolder;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => storageFolder = value;
    }

    /// <summary>
    /// Folder name
    /// </summary>
    [XmlElement("folder_name")]
    public string? FolderName
    {
        // FolderName is bound on its own; nothing here derives it from FilePath or checks that the
        // two agree.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => folderName;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => folderName = value;
    }

    /// <summary>
    /// Syncing folder limited capacity
    /// </summary>
    [XmlElement("limit_capacity")]
    public int LimitCapacity
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => limitCapacity;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => limitCapacity = value;
    }

    /// <summary>
    /// Syncing folder used capacity
    /// </summary>
    [XmlElement("used_capacity")]
    public string? UsedCapacity
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => usedCapacity;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => usedCapacity = value;
    }

    /// <summary>
    /// Service message
    /// </summary>
    [XmlElement("message")]
    public string? Message
    {
        // An ordinary optional element of the file record, null when none is sent.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => message;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => message = value;
    }

    /// <summary>
    /// Syncing folder creation date and time
    /// </summary>
    [XmlElement("create_date")]
    public string? CreateDate
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => createDate;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => createDate = value;
    }

    /// <summary>
    /// Syncing folder last update date and time
    /// </summary>
    [XmlElement("update_date")]
    public string? UpdateDate
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => updateDate;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => updateDate = value;
    }

    /// <summary>
    /// Thumbnail path (Image is 32DP, WebP file)
    /// </summary>
    [XmlElement("thumb_url")]
    public string? ThumbUrl
    {
        // Kept as a string rather than a Uri, so a relative or malformed value passes through
        // unchecked.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => thumbUrl;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => thumbUrl = value;
    }

    /// <summary>
    /// Sync configuration (Only with syncing folder)
    /// </summary>
    [XmlElement("sync_configuration")]
    public string? SyncConfiguration
    {
        // Raw text; its content is not parsed into any structure here.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => syncConfiguration;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => syncConfiguration = value;
    }

    /// <summary>
    /// Syncing folder registan's account ID
    /// </summary>
    [XmlElement("account_id")]
    public string? AccountId
    {
        // These three owner values share element names with SyncFolderMembers. The serializer
        // binds them only from direct children of file, so the member entries never overwrite
        // them.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => accountId;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => accountId = value;
    }

    /// <summary>
    /// Syncing folder registan's login ID
    /// </summary>
    [XmlElement("login_id")]
    public string? LoginId
    {
        // Nothing here checks that LoginId and AccountId belong to the same account.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => loginId;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => loginId = value;
    }

    /// <summary>
    /// Syncing folder registan's EMail
    /// </summary>
    [XmlElement("email")]
    public string? Email
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => email;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => email = value;
    }

    /// <summary>
    /// Syncing folder members' information
    /// </summary>
    [XmlArray("members")]
    [XmlArrayItem(ElementName = "member", Type = typeof(SyncFolderMembers))]
    public List<SyncFolderMembers>? MembersInfo
    {
        // XmlArrayItem ties each member child to SyncFolderMembers, and elements with other names
        // inside members are ignored. Record equality compares this list by reference. Two
        // SyncFolderInfo values with identical members in separate list instances are therefore
        // not equal.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => membersInfo;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => membersInfo = value;
    }
}

/// <summary>
/// Syncing folder members' information
/// </summary>
[Serializable]
[XmlRoot("member")]
public record SyncFolderMembers
{
    /// <summary>
    /// XmlRoot on this record applies only when a member is serialized on its own; inside
    /// SyncFolderInfo the element name comes from XmlArrayItem. All three fields stay null for a
    /// member element that omits them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? accountId;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? loginId;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? email;

    /// <summary>
    /// Syncing folder registan's account ID
    /// </summary>
    [XmlElement("account_id")]
    public string? AccountId
    {
        // As a record, two members with the same three values compare equal. Duplicate entries in
        // the list are still both kept.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => accountId;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => accountId = value;
    }

    /// <summary>
    /// Syncing folder registan's login ID
    /// </summary>
    [XmlElement("login_id")]
    public string? LoginId
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => loginId;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => loginId = value;
    }

    /// <summary>
    /// Syncing folder registan's EMail
    /// </summary>
    [XmlElement("email")]
    public string? Email
    {
        // Kept as text with no format check.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => email;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => email = value;
    }
}
