/*
 * Defines four protocol-buffer message classes for the backup commander. FileItemID pairs an ID
 * string with a folder flag, and FileItems lists FileItemID entries under an AreaTypes value.
 * RestoreInfo carries nine strings for a restore: target date, object, source and destination
 * paths, network drive letter and network credentials. ProcessFileItemsResult returns one
 * acceptance flag. Each class writes through InternalWriteTo, with CalculateSize predicting the
 * byte count, and reads through InternalMergeFrom, which switches on wire tags and keeps
 * unrecognised fields in _unknownFields so they are written back out. Default values (false, empty
 * string, OnlineArea) are never written, so a message holding only defaults encodes to zero bytes.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
namespace GalmeRen.Core.Commanders {

  /// <summary>
  /// フォルダとファイルのID
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class FileItemID : pb::IMessage<FileItemID>, pb::IBufferMessage {
    /// <summary>
    /// Shared parser whose factory creates an empty FileItemID for each parse to fill; the static
    /// Parser property hands out this one instance.
    /// </summary>
    private static readonly pb::MessageParser<FileItemID> _parser = new pb::MessageParser<FileItemID>(() => new FileItemID());
    /// <summary>
    /// Collects wire fields whose tags this class does not recognise. It stays null until such a
    /// field arrives, so readers here either test it for null or pass it to UnknownFieldSet
    /// helpers.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>Field number for the "IsFolder" field.</summary>
    public const int IsFolderFieldNumber = 1;
    /// <summary>
    /// Backing value for IsFolder. False is the default and is left off the wire entirely.
    /// </summary>
    private bool isFolder_;
    /// <summary>Field number for the "ID" field.</summary>
    public const int IDFieldNumber = 2;
    /// <summary>
    /// Starts as an empty string rather than null, so every ID.Length check below can run without a
    /// null test. The ID setter keeps this invariant.
    /// </summary>
    private string iD_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<FileItemID> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Index 17 picks this message out of the descriptor's message list. It must agree with this
      // message's position in the schema, so reordering the schema's message declarations would
      // make it describe another type.
      get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[17]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public FileItemID() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public FileItemID(FileItemID other) : this() {
      // Strings are immutable, so copying the references gives an independent copy. Unknown fields
      // are cloned, so the two messages never share one set.
      isFolder_ = other.isFolder_;
      iD_ = other.iD_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public FileItemID Clone() {
      // Returns a new message built by the copy constructor above, so later edits to either object
      // leave the other unchanged.
      return new FileItemID(this);
    }

    /// <summary>Field number for the "IsFolder" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool IsFolder {
      get { return isFolder_; }
      set {
        isFolder_ = value;
      }
    }

    /// <summary>Field number for the "ID" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string ID {
      get { return iD_; }
      set {
        // CheckNotNull throws ArgumentNullException on null. This keeps iD_ non-null, which the
        // Length checks in hashing, writing, sizing and merging rely on.
        iD_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as FileItemID);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(FileItemID other) {
      // A null argument is never equal, and the same reference is always equal, so the field
      // comparison can skip that work.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares known fields first and then unknown fields, so two messages with equal IsFolder
      // and ID but different unknown data are not equal.
      if (IsFolder != other.IsFolder) return false;
      if (ID != other.ID) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // Default values are skipped, so a fresh message hashes to 1. XOR makes the result
      // independent of the order in which the fields are mixed.
      if (IsFolder != false) hash ^= IsFolder.GetHashCode();
      if (ID.Length != 0) hash ^= ID.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      // Produces JSON text for logs and debugging. It is not the binary wire form that WriteTo
      // produces.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls back into InternalWriteTo below, so the field layout is defined in
      // one place.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 8 is field 1 shifted left three bits with wire type 0 (varint): (1 << 3) | 0 = 8. The
      // bool then takes one byte.
      if (IsFolder != false) {
        output.WriteRawTag(8);
        output.WriteBool(IsFolder);
      }
      if (ID.Length != 0) {
        // Tag 18 is (2 << 3) | 2: field 2 with wire type 2 (length-delimited). A byte-length
        // prefix comes first, then the UTF-8 text.
        output.WriteRawTag(18);
        output.WriteString(ID);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (IsFolder != false) {
        // One tag byte plus one byte for the bool. This must match what InternalWriteTo emits,
        // because callers size buffers from this result.
        size += 1 + 1;
      }
      if (ID.Length != 0) {
        // ComputeStringSize counts the length prefix and the UTF-8 bytes. For ID "abc" it gives 1
        // + 3 = 4, and the tag byte makes 5.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ID);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(FileItemID other) {
      // Merging null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite. Merging a message whose IsFolder is false therefore
      // never clears a true value already here.
      if (other.IsFolder != false) {
        IsFolder = other.IsFolder;
      }
      if (other.ID.Length != 0) {
        ID = other.ID;
      }
      // Combines both unknown-field sets, so data this class cannot interpret from either side is
      // kept.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage drives InternalMergeFrom. Reading into an existing message merges: fields
      // absent from the input keep their current values.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any unrecognised tag goes to the unknown-field set instead of failing the parse.
            // This includes a known field number that arrives with a different wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            IsFolder = input.ReadBool();
            break;
          }
          case 18: {
            // If field 2 appears more than once in the input, each read overwrites the previous
            // one, so the last value wins.
            ID = input.ReadString();
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// フォルダとファイルのID一覧
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class FileItems : pb::IMessage<FileItems>, pb::IBufferMessage {
    /// <summary>
    /// Same shared-parser pattern as FileItemID: the factory yields an empty FileItems for each
    /// parse.
    /// </summary>
    private static readonly pb::MessageParser<FileItems> _parser = new pb::MessageParser<FileItems>(() => new FileItems());
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>Field number for the "AreaType" field.</summary>
    public const int AreaTypeFieldNumber = 1;
    /// <summary>
    /// OnlineArea is the starting value. Every method below treats it as the default: it is not
    /// written, not hashed and not merged over another value.
    /// </summary>
    private global::GalmeRen.Core.Commanders.AreaTypes areaType_ = global::GalmeRen.Core.Commanders.AreaTypes.OnlineArea;
    /// <summary>Field number for the "FileItemList" field.</summary>
    public const int FileItemListFieldNumber = 2;
    /// <summary>
    /// Element codec for the list, using tag 18 (field 2, length-delimited). Each entry is written
    /// as its own tagged, length-prefixed FileItemID using that type's parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::GalmeRen.Core.Commanders.FileItemID> _repeated_fileItemList_codec
        = pb::FieldCodec.ForMessage(18, global::GalmeRen.Core.Commanders.FileItemID.Parser);
    /// <summary>
    /// Readonly and exposed only through a getter. Callers add or remove entries in place but
    /// cannot swap the list for another.
    /// </summary>
    private readonly pbc::RepeatedField<global::GalmeRen.Core.Commanders.FileItemID> fileItemList_ = new pbc::RepeatedField<global::GalmeRen.Core.Commanders.FileItemID>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<FileItems> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Index 18 in the same descriptor list. It has to stay aligned with the schema order, as
      // with FileItemID.
      get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[18]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public FileItems() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public FileItems(FileItems other) : this() {
      areaType_ = other.areaType_;
      // Clone gives this copy its own list object, so adding or removing entries in one message
      // does not change the other's list.
      fileItemList_ = other.fileItemList_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public FileItems Clone() {
      return new FileItems(this);
    }

    /// <summary>Field number for the "AreaType" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::GalmeRen.Core.Commanders.AreaTypes AreaType {
      get { return areaType_; }
      set {
        areaType_ = value;
      }
    }

    /// <summary>Field number for the "FileItemList" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::GalmeRen.Core.Commanders.FileItemID> FileItemList {
      get { return fileItemList_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as FileItems);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(FileItems other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (AreaType != other.AreaType) return false;
      // RepeatedField equality compares count and elements in order. [A, B] and [B, A] are
      // therefore not equal.
      if(!fileItemList_.Equals(other.fileItemList_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      if (AreaType != global::GalmeRen.Core.Commanders.AreaTypes.OnlineArea) hash ^= AreaType.GetHashCode();
      // The list hash is mixed in unconditionally, even when the list is empty, unlike the scalar
      // field above.
      hash ^= fileItemList_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes tag 8 (field 1, varint) followed by the enum's integer value, but only when the
      // value differs from OnlineArea.
      if (AreaType != global::GalmeRen.Core.Commanders.AreaTypes.OnlineArea) {
        output.WriteRawTag(8);
        output.WriteEnum((int) AreaType);
      }
      // Writes each entry with tag 18 in list order. An empty list writes nothing.
      fileItemList_.WriteTo(ref output, _repeated_fileItemList_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (AreaType != global::GalmeRen.Core.Commanders.AreaTypes.OnlineArea) {
        // One tag byte plus the varint size of the enum's integer value.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) AreaType);
      }
      // Uses the same codec as InternalWriteTo, so the per-entry tag and length prefixes are
      // counted the same way.
      size += fileItemList_.CalculateSize(_repeated_fileItemList_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(FileItems other) {
      if (other == null) {
        return;
      }
      // A source holding OnlineArea leaves this message's AreaType untouched, because it cannot be
      // told apart from an unset field.
      if (other.AreaType != global::GalmeRen.Core.Commanders.AreaTypes.OnlineArea) {
        AreaType = other.AreaType;
      }
      // Appends rather than replaces: merging a source list [A] into [B] gives [B, A]. Duplicate
      // entries are kept.
      fileItemList_.Add(other.fileItemList_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The cast does no range check. An integer that AreaTypes does not name is stored as
            // that raw numeric value and written back the same way.
            AreaType = (global::GalmeRen.Core.Commanders.AreaTypes) input.ReadEnum();
            break;
          }
          case 18: {
            // AddEntriesFrom reads the entry at this tag and appends it. Repeated tag-18 entries
            // build the list in input order.
            fileItemList_.AddEntriesFrom(ref input, _repeated_fileItemList_codec);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Holds nine string fields describing a restore. Each field is empty by default, never null, and
  /// written only when non-empty.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class RestoreInfo : pb::IMessage<RestoreInfo>, pb::IBufferMessage {
    private static readonly pb::MessageParser<RestoreInfo> _parser = new pb::MessageParser<RestoreInfo>(() => new RestoreInfo());
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>Field number for the "TargetDate" field.</summary>
    public const int TargetDateFieldNumber = 1;
    /// <summary>
    /// Kept as plain text. No member here parses or checks it as a date.
    /// </summary>
    private string targetDate_ = "";
    /// <summary>Field number for the "ObjectId" field.</summary>
    public const int ObjectIdFieldNumber = 2;
    private string objectId_ = "";
    /// <summary>Field number for the "ObjectName" field.</summary>
    public const int ObjectNameFieldNumber = 3;
    private string objectName_ = "";
    /// <summary>Field number for the "DestFolderPath" field.</summary>
    public const int DestFolderPathFieldNumber = 4;
    private string destFolderPath_ = "";
    /// <summary>Field number for the "SourceFolderPath" field.</summary>
    public const int SourceFolderPathFieldNumber = 5;
    private string sourceFolderPath_ = "";
    /// <summary>Field number for the "DestNetworkFolderPath" field.</summary>
    public const int DestNetworkFolderPathFieldNumber = 6;
    private string destNetworkFolderPath_ = "";
    /// <summary>Field number for the "NetworkDriveDriveLetter" field.</summary>
    public const int NetworkDriveDriveLetterFieldNumber = 7;
    private string networkDriveDriveLetter_ = "";
    /// <summary>Field number for the "DestNetworkFolderId" field.</summary>
    public const int DestNetworkFolderIdFieldNumber = 8;
    private string destNetworkFolderId_ = "";
    /// <summary>Field number for the "DestNetworkFolderPassword" field.</summary>
    public const int DestNetworkFolderPasswordFieldNumber = 9;
    /// <summary>
    /// Held and serialised like the other strings. ToString's diagnostic JSON includes it whenever
    /// it is non-empty.
    /// </summary>
    private string destNetworkFolderPassword_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<RestoreInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Index 19 in the descriptor's message list, kept aligned with the schema order.
      get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[19]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RestoreInfo() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RestoreInfo(RestoreInfo other) : this() {
      targetDate_ = other.targetDate_;
      objectId_ = other.objectId_;
      objectName_ = other.objectName_;
      destFolderPath_ = other.destFolderPath_;
      sourceFolderPath_ = other.sourceFolderPath_;
      destNetworkFolderPath_ = other.destNetworkFolderPath_;
      networkDriveDriveLetter_ = other.networkDriveDriveLetter_;
      destNetworkFolderId_ = other.destNetworkFolderId_;
      destNetworkFolderPassword_ = other.destNetworkFolderPassword_;
      // All nine strings are copied by reference, which is enough for immutable strings. Only the
      // unknown-field set is cloned.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RestoreInfo Clone() {
      return new RestoreInfo(this);
    }

    /// <summary>Field number for the "TargetDate" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string TargetDate {
      get { return targetDate_; }
      set {
        // Like every setter in this class, rejects null with ArgumentNullException. This keeps the
        // Length checks in the members below from throwing.
        targetDate_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ObjectId" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string ObjectId {
      get { return objectId_; }
      set {
        objectId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ObjectName" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string ObjectName {
      get { return objectName_; }
      set {
        objectName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "DestFolderPath" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string DestFolderPath {
      get { return destFolderPath_; }
      set {
        destFolderPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "SourceFolderPath" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string SourceFolderPath {
      get { return sourceFolderPath_; }
      set {
        sourceFolderPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "DestNetworkFolderPath" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string DestNetworkFolderPath {
      get { return destNetworkFolderPath_; }
      set {
        destNetworkFolderPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "NetworkDriveDriveLetter" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string NetworkDriveDriveLetter {
      get { return networkDriveDriveLetter_; }
      set {
        networkDriveDriveLetter_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "DestNetworkFolderId" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string DestNetworkFolderId {
      get { return destNetworkFolderId_; }
      set {
        destNetworkFolderId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "DestNetworkFolderPassword" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string DestNetworkFolderPassword {
      get { return destNetworkFolderPassword_; }
      set {
        destNetworkFolderPassword_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as RestoreInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(RestoreInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares the nine strings in field order with ordinal string equality and stops at the
      // first difference.
      if (TargetDate != other.TargetDate) return false;
      if (ObjectId != other.ObjectId) return false;
      if (ObjectName != other.ObjectName) return false;
      if (DestFolderPath != other.DestFolderPath) return false;
      if (SourceFolderPath != other.SourceFolderPath) return false;
      if (DestNetworkFolderPath != other.DestNetworkFolderPath) return false;
      if (NetworkDriveDriveLetter != other.NetworkDriveDriveLetter) return false;
      if (DestNetworkFolderId != other.DestNetworkFolderId) return false;
      if (DestNetworkFolderPassword != other.DestNetworkFolderPassword) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // An empty string adds nothing to the hash, so a message with all fields empty hashes to 1.
      if (TargetDate.Length != 0) hash ^= TargetDate.GetHashCode();
      if (ObjectId.Length != 0) hash ^= ObjectId.GetHashCode();
      if (ObjectName.Length != 0) hash ^= ObjectName.GetHashCode();
      if (DestFolderPath.Length != 0) hash ^= DestFolderPath.GetHashCode();
      if (SourceFolderPath.Length != 0) hash ^= SourceFolderPath.GetHashCode();
      if (DestNetworkFolderPath.Length != 0) hash ^= DestNetworkFolderPath.GetHashCode();
      if (NetworkDriveDriveLetter.Length != 0) hash ^= NetworkDriveDriveLetter.GetHashCode();
      if (DestNetworkFolderId.Length != 0) hash ^= DestNetworkFolderId.GetHashCode();
      if (DestNetworkFolderPassword.Length != 0) hash ^= DestNetworkFolderPassword.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (TargetDate.Length != 0) {
        // String tags step by 8 because each is (field << 3) | 2. TargetDate is field 1, so (1 <<
        // 3) | 2 = 10, and DestNetworkFolderPassword is field 9, so (9 << 3) | 2 = 74.
        output.WriteRawTag(10);
        output.WriteString(TargetDate);
      }
      if (ObjectId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ObjectId);
      }
      if (ObjectName.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(ObjectName);
      }
      if (DestFolderPath.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(DestFolderPath);
      }
      if (SourceFolderPath.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(SourceFolderPath);
      }
      if (DestNetworkFolderPath.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(DestNetworkFolderPath);
      }
      if (NetworkDriveDriveLetter.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(NetworkDriveDriveLetter);
      }
      if (DestNetworkFolderId.Length != 0) {
        output.WriteRawTag(66);
        output.WriteString(DestNetworkFolderId);
      }
      if (DestNetworkFolderPassword.Length != 0) {
        // Field 9 is written last. Fields go out in ascending number order, which keeps the output
        // consistent from one write to the next.
        output.WriteRawTag(74);
        output.WriteString(DestNetworkFolderPassword);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (TargetDate.Length != 0) {
        // Every field counts one tag byte, since all tags here are below 128, plus the prefixed
        // string size. An "X:" drive letter, for example, adds 1 + (1 + 2) = 4 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(TargetDate);
      }
      if (ObjectId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ObjectId);
      }
      if (ObjectName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ObjectName);
      }
      if (DestFolderPath.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DestFolderPath);
      }
      if (SourceFolderPath.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceFolderPath);
      }
      if (DestNetworkFolderPath.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DestNetworkFolderPath);
      }
      if (NetworkDriveDriveLetter.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(NetworkDriveDriveLetter);
      }
      if (DestNetworkFolderId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DestNetworkFolderId);
      }
      if (DestNetworkFolderPassword.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DestNetworkFolderPassword);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(RestoreInfo other) {
      if (other == null) {
        return;
      }
      // An empty source string never overwrites. Merging therefore cannot clear a field back to
      // empty; only the property setter can.
      if (other.TargetDate.Length != 0) {
        TargetDate = other.TargetDate;
      }
      if (other.ObjectId.Length != 0) {
        ObjectId = other.ObjectId;
      }
      if (other.ObjectName.Length != 0) {
        ObjectName = other.ObjectName;
      }
      if (other.DestFolderPath.Length != 0) {
        DestFolderPath = other.DestFolderPath;
      }
      if (other.SourceFolderPath.Length != 0) {
        SourceFolderPath = other.SourceFolderPath;
      }
      if (other.DestNetworkFolderPath.Length != 0) {
        DestNetworkFolderPath = other.DestNetworkFolderPath;
      }
      if (other.NetworkDriveDriveLetter.Length != 0) {
        NetworkDriveDriveLetter = other.NetworkDriveDriveLetter;
      }
      if (other.DestNetworkFolderId.Length != 0) {
        DestNetworkFolderId = other.DestNetworkFolderId;
      }
      if (other.DestNetworkFolderPassword.Length != 0) {
        DestNetworkFolderPassword = other.DestNetworkFolderPassword;
      }
      // Keeps unknown fields from both messages so they survive a later write.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // The loop runs until ReadTag returns 0 at the end of the input. Each pass handles one
      // field.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are kept rather than rejected, the same way as in the other
            // messages.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each string case assigns through the property setter. ReadString does not return
            // null, so the non-null invariant holds after parsing.
            TargetDate = input.ReadString();
            break;
          }
          case 18: {
            ObjectId = input.ReadString();
            break;
          }
          case 26: {
            ObjectName = input.ReadString();
            break;
          }
          case 34: {
            DestFolderPath = input.ReadString();
            break;
          }
          case 42: {
            SourceFolderPath = input.ReadString();
            break;
          }
          case 50: {
            DestNetworkFolderPath = input.ReadString();
            break;
          }
          case 58: {
            NetworkDriveDriveLetter = input.ReadString();
            break;
          }
          case 66: {
            DestNetworkFolderId = input.ReadString();
            break;
          }
          case 74: {
            // Tag 74 is field 9. A repeated occurrence overwrites the earlier one, as with every
            // scalar field in this switch.
            DestNetworkFolderPassword = input.ReadString();
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Carries one acceptance flag. Because false is the default and is not written, a false result
  /// with no unknown fields encodes as an empty message.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class ProcessFileItemsResult : pb::IMessage<ProcessFileItemsResult>, pb::IBufferMessage {
    /// <summary>
    /// Same shared-parser pattern: each parse starts from a fresh ProcessFileItemsResult.
    /// </summary>
    private static readonly pb::MessageParser<ProcessFileItemsResult> _parser = new pb::MessageParser<ProcessFileItemsResult>(() => new ProcessFileItemsResult());
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>Field number for the "IsAccepted" field.</summary>
    public const int IsAcceptedFieldNumber = 1;
    private bool isAccepted_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<ProcessFileItemsResult> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Index 20 in the descriptor's message list, kept aligned with the schema order.
      get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[20]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ProcessFileItemsResult() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ProcessFileItemsResult(ProcessFileItemsResult other) : this() {
      isAccepted_ = other.isAccepted_;
      // The bool copies by value. Only the unknown-field set needs its own clone.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ProcessFileItemsResult Clone() {
      return new ProcessFileItemsResult(this);
    }

    /// <summary>Field number for the "IsAccepted" field.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool IsAccepted {
      get { return isAccepted_; }
      set {
        isAccepted_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as ProcessFileItemsResult);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(ProcessFileItemsResult other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Equal only if the flags match and the unknown-field sets are equal. Two empty results are
      // therefore equal.
      if (IsAccepted != other.IsAccepted) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // A false flag leaves the hash at 1, or at 1 XOR the unknown-field hash.
      if (IsAccepted != false) hash ^= IsAccepted.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (IsAccepted != false) {
        // Tag 8 again is field 1 as a varint, the same encoding FileItemID uses for IsFolder.
        output.WriteRawTag(8);
        output.WriteBool(IsAccepted);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (IsAccepted != false) {
        // Two bytes, tag plus bool, when true; zero bytes when false.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(ProcessFileItemsResult other) {
      if (other == null) {
        return;
      }
      // A false source never clears a true value here, so merging a rejection into an acceptance
      // leaves IsAccepted true.
      if (other.IsAccepted != false) {
        IsAccepted = other.IsAccepted;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Any later occurrence of tag 8 in the input overwrites this value, so the last one
            // read wins.
            IsAccepted = input.ReadBool();
            break;
          }
        }
      }
    }
  }
}
#endregion

#endregion Designer generated code
#pragma warning restore 1591, 0612, 3021, 8981
