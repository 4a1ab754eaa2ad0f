/*
 * Defines three protocol buffer message types that carry progress snapshots: one for a delete
 * pass, one for a service result made of a numeric status and a completion flag, and one for a
 * restore pass. Each message serializes through InternalWriteTo, which emits only the fields that
 * differ from their default. CalculateSize must count exactly those same bytes. Parsing goes
 * through the static Parser, which builds a fresh instance and fills it by reading tags until the
 * input ends, keeping any unrecognised field in _unknownFields so that it survives a later write.
 * Clone, Equals, GetHashCode and MergeFrom all treat those unknown fields as part of the value.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace GalmeRen.Core.Commanders {

  #region Messages
  /// <summary>
  /// Progress snapshot of a delete pass: a status code, the name being handled and four 64-bit
  /// counters. Every field defaults to None, an empty string or zero, and those defaults are never
  /// put on the wire. An instance with every field at its default and no unknown fields therefore
  /// serializes to zero bytes.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class CurrentDeleteResult : pb::IMessage<CurrentDeleteResult>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared by every parse call; the factory lambda gives each parse its own new instance, so
    /// parsed messages never share field state with one another.
    /// </summary>
    private static readonly pb::MessageParser<CurrentDeleteResult> _parser = new pb::MessageParser<CurrentDeleteResult>(() => new CurrentDeleteResult());
    /// <summary>
    /// Holds fields from the input whose tag no case below recognises. It stays null until the
    /// first such field arrives, and every member that touches it either tests for null or goes
    /// through UnknownFieldSet helpers that accept null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<CurrentDeleteResult> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 24 selects this message from the schema's ordered message list. It must match this
      // type's position in that list, or reflection and JSON formatting would describe the wrong
      // message.
      get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[24]; }
    }

    /// <summary>
    /// Explicit interface member, so that code holding only an IMessage reaches the same static
    /// descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CurrentDeleteResult() {
    }

    /// <summary>
    /// Copies the scalar values and string references directly, which is enough because strings are
    /// immutable. Only the unknown field set is cloned, so later changes to the copy's unknown
    /// fields do not reach the original.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CurrentDeleteResult(CurrentDeleteResult other) : this() {
      status_ = other.status_;
      currentExecutingName_ = other.currentExecutingName_;
      currentDeletedFailureCount_ = other.currentDeletedFailureCount_;
      currentDeletedSuccessCount_ = other.currentDeletedSuccessCount_;
      currentExecutedDeleteCount_ = other.currentExecutedDeleteCount_;
      maxDeletedTargetCount_ = other.maxDeletedTargetCount_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CurrentDeleteResult Clone() {
      return new CurrentDeleteResult(this);
    }

    /// <summary>Field number for the "Status" field.</summary>
    public const int StatusFieldNumber = 1;
    /// <summary>
    /// Defaults to None (0). Because parsing casts the raw integer, this field can also hold a
    /// number outside the three named values.
    /// </summary>
    private global::GalmeRen.Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode status_ = global::GalmeRen.Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GalmeRen.Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode Status {
      get { return status_; }
      set {
        status_ = value;
      }
    }

    /// <summary>Field number for the "CurrentExecutingName" field.</summary>
    public const int CurrentExecutingNameFieldNumber = 2;
    private string currentExecutingName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string CurrentExecutingName {
      get { return currentExecutingName_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, so this property never holds null. An
        // empty string is the default and means that the field is absent on the wire.
        currentExecutingName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "CurrentDeleted_FailureCount" field.</summary>
    public const int CurrentDeletedFailureCountFieldNumber = 3;
    /// <summary>
    /// The four counters are signed 64-bit values written as plain varints without zigzag encoding,
    /// so any negative value costs ten bytes on the wire.
    /// </summary>
    private long currentDeletedFailureCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long CurrentDeletedFailureCount {
      get { return currentDeletedFailureCount_; }
      set {
        currentDeletedFailureCount_ = value;
      }
    }

    /// <summary>Field number for the "CurrentDeleted_SuccessCount" field.</summary>
    public const int CurrentDeletedSuccessCountFieldNumber = 4;
    private long currentDeletedSuccessCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long CurrentDeletedSuccessCount {
      get { return currentDeletedSuccessCount_; }
      set {
        currentDeletedSuccessCount_ = value;
      }
    }

    /// <summary>Field number for the "CurrentExecuted_Delete_Count" field.</summary>
    public const int CurrentExecutedDeleteCountFieldNumber = 5;
    private long currentExecutedDeleteCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long CurrentExecutedDeleteCount {
      get { return currentExecutedDeleteCount_; }
      set {
        currentExecutedDeleteCount_ = value;
      }
    }

    /// <summary>Field number for the "MaxDeleted_Target_Count" field.</summary>
    public const int MaxDeletedTargetCountFieldNumber = 6;
    private long maxDeletedTargetCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long MaxDeletedTargetCount {
      get { return maxDeletedTargetCount_; }
      set {
        maxDeletedTargetCount_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as CurrentDeleteResult);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(CurrentDeleteResult other) {
      // A null argument compares unequal, and so does any object that is not a
      // CurrentDeleteResult, because the object overload turns it into null with "as". The
      // reference check is only a shortcut.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares every declared field and then the unknown fields, so two messages that differ
      // only in an unrecognised field are unequal.
      if (Status != other.Status) return false;
      if (CurrentExecutingName != other.CurrentExecutingName) return false;
      if (CurrentDeletedFailureCount != other.CurrentDeletedFailureCount) return false;
      if (CurrentDeletedSuccessCount != other.CurrentDeletedSuccessCount) return false;
      if (CurrentExecutedDeleteCount != other.CurrentExecutedDeleteCount) return false;
      if (MaxDeletedTargetCount != other.MaxDeletedTargetCount) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each field that is not at its default, so default
      // fields add nothing and equal messages get equal hashes. XOR also lets equal hashes cancel:
      // failure and success counts of 7 each XOR 7 twice and leave the hash at 1.
      int hash = 1;
      if (Status != global::GalmeRen.Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode.None) hash ^= Status.GetHashCode();
      if (CurrentExecutingName.Length != 0) hash ^= CurrentExecutingName.GetHashCode();
      if (CurrentDeletedFailureCount != 0L) hash ^= CurrentDeletedFailureCount.GetHashCode();
      if (CurrentDeletedSuccessCount != 0L) hash ^= CurrentDeletedSuccessCount.GetHashCode();
      if (CurrentExecutedDeleteCount != 0L) hash ^= CurrentExecutedDeleteCount.GetHashCode();
      if (MaxDeletedTargetCount != 0L) hash ^= MaxDeletedTargetCount.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Renders the message as JSON text through the library's diagnostic formatter. The
      // DebuggerDisplay attribute on the class shows this same text without quotes.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Delegates to the library, which calls InternalWriteTo below on its buffer-based write
      // path.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each field is written as a one-byte tag, computed as field number times 8 plus wire type,
      // followed by its value. Tag 8 is field 1 as a varint, 18 is field 2 as a length-delimited
      // string, and 24, 32, 40 and 48 are fields 3 to 6 as varints. Fields go out in ascending
      // field number and only when non-default.
      if (Status != global::GalmeRen.Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode.None) {
        output.WriteRawTag(8);
        // The enum goes out as its integer value in varint form, so a status of Running writes tag
        // byte 8 and then value byte 2.
        output.WriteEnum((int) Status);
      }
      if (CurrentExecutingName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(CurrentExecutingName);
      }
      if (CurrentDeletedFailureCount != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(CurrentDeletedFailureCount);
      }
      if (CurrentDeletedSuccessCount != 0L) {
        output.WriteRawTag(32);
        output.WriteInt64(CurrentDeletedSuccessCount);
      }
      if (CurrentExecutedDeleteCount != 0L) {
        output.WriteRawTag(40);
        output.WriteInt64(CurrentExecutedDeleteCount);
      }
      if (MaxDeletedTargetCount != 0L) {
        output.WriteRawTag(48);
        output.WriteInt64(MaxDeletedTargetCount);
      }
      // Unknown fields are appended after all the declared fields. A message parsed from data with
      // extra fields and then written back therefore keeps those fields.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must count exactly the bytes that InternalWriteTo emits, because callers use the result to
      // size buffers and length prefixes. Changing a field in one method without the other
      // corrupts the output. The leading 1 in each step is the single tag byte that every field
      // number here fits in.
      int size = 0;
      if (Status != global::GalmeRen.Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode.None) {
        // For a status of Running this adds 1 + 1 = 2 bytes.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Status);
      }
      if (CurrentExecutingName.Length != 0) {
        // ComputeStringSize counts the length prefix plus the UTF-8 bytes, so a name of "abc" adds
        // 1 + (1 + 3) = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(CurrentExecutingName);
      }
      if (CurrentDeletedFailureCount != 0L) {
        // A count of -1 costs 1 + 10 = 11 bytes, while a count of 5 costs 1 + 1 = 2.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(CurrentDeletedFailureCount);
      }
      if (CurrentDeletedSuccessCount != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(CurrentDeletedSuccessCount);
      }
      if (CurrentExecutedDeleteCount != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(CurrentExecutedDeleteCount);
      }
      if (MaxDeletedTargetCount != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(MaxDeletedTargetCount);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(CurrentDeleteResult other) {
      // A null source leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only non-default source values overwrite, so a merge can set a field but never reset one.
      // A source count of 0 leaves this message's count as it was. The unknown fields from both
      // sides are combined at the end.
      if (other.Status != global::GalmeRen.Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode.None) {
        Status = other.Status;
      }
      if (other.CurrentExecutingName.Length != 0) {
        CurrentExecutingName = other.CurrentExecutingName;
      }
      if (other.CurrentDeletedFailureCount != 0L) {
        CurrentDeletedFailureCount = other.CurrentDeletedFailureCount;
      }
      if (other.CurrentDeletedSuccessCount != 0L) {
        CurrentDeletedSuccessCount = other.CurrentDeletedSuccessCount;
      }
      if (other.CurrentExecutedDeleteCount != 0L) {
        CurrentExecutedDeleteCount = other.CurrentExecutedDeleteCount;
      }
      if (other.MaxDeletedTargetCount != 0L) {
        MaxDeletedTargetCount = other.MaxDeletedTargetCount;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      // Reads through the library's buffer path, which calls InternalMergeFrom below. Fields
      // already set are overwritten only by fields that are present in the input.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. A scalar tag that appears
      // twice simply overwrites the earlier value, so the last one wins.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag not listed here goes to the unknown field set instead of failing. This
            // includes a known field number sent with another wire type, such as tag 10, which is
            // field 1 as length-delimited.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // ReadEnum yields an int that is cast without a range check, so values other than 0, 1
            // and 2 are kept as read rather than rejected.
            Status = (global::GalmeRen.Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode) input.ReadEnum();
            break;
          }
          case 18: {
            CurrentExecutingName = input.ReadString();
            break;
          }
          case 24: {
            CurrentDeletedFailureCount = input.ReadInt64();
            break;
          }
          case 32: {
            CurrentDeletedSuccessCount = input.ReadInt64();
            break;
          }
          case 40: {
            CurrentExecutedDeleteCount = input.ReadInt64();
            break;
          }
          case 48: {
            MaxDeletedTargetCount = input.ReadInt64();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the CurrentDeleteResult message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static class Types {
      /// <summary>
      /// Zero is None, the proto3 default. That is why a Status of None is never written and why it
      /// reads back as None when the field is missing.
      /// </summary>
      public enum EnumDeleteStatusCode {
        [pbr::OriginalName("None")] None = 0,
        [pbr::OriginalName("Preparing")] Preparing = 1,
        [pbr::OriginalName("Running")] Running = 2,
      }

    }
    #endregion

  }

  /// <summary>
  /// Two-field result: an unsigned 64-bit Status number and a completion flag. Here Status is a
  /// plain number, not an enum. Both fields default to zero and false, and those defaults are left
  /// off the wire.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class ExecutingServiceResult : pb::IMessage<ExecutingServiceResult>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<ExecutingServiceResult> _parser = new pb::MessageParser<ExecutingServiceResult>(() => new ExecutingServiceResult());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ExecutingServiceResult> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 25 is the position right after CurrentDeleteResult in the schema's message list. It
      // must stay aligned with that list.
      get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[25]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ExecutingServiceResult() {
    }

    /// <summary>
    /// Both fields are value types, so only the unknown field set needs a real clone.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ExecutingServiceResult(ExecutingServiceResult other) : this() {
      status_ = other.status_;
      isDeleteItemsComplete_ = other.isDeleteItemsComplete_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ExecutingServiceResult Clone() {
      return new ExecutingServiceResult(this);
    }

    /// <summary>Field number for the "Status" field.</summary>
    public const int StatusFieldNumber = 1;
    /// <summary>
    /// Unsigned 64-bit, written as a plain varint. Small values take one byte, and values at or
    /// above 2^63 take ten.
    /// </summary>
    private ulong status_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong Status {
      get { return status_; }
      set {
        status_ = value;
      }
    }

    /// <summary>Field number for the "IsDeleteItemsComplete" field.</summary>
    public const int IsDeleteItemsCompleteFieldNumber = 2;
    /// <summary>
    /// False is the default and is never written, so only true produces bytes on the wire.
    /// </summary>
    private bool isDeleteItemsComplete_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool IsDeleteItemsComplete {
      get { return isDeleteItemsComplete_; }
      set {
        isDeleteItemsComplete_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ExecutingServiceResult);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ExecutingServiceResult other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Status != other.Status) return false;
      if (IsDeleteItemsComplete != other.IsDeleteItemsComplete) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Uses the same XOR scheme as the other messages, starting from 1. A Status of 0 and a false
      // flag add nothing, so a default instance with no unknown fields hashes to 1.
      if (Status != 0UL) hash ^= Status.GetHashCode();
      if (IsDeleteItemsComplete != false) hash ^= IsDeleteItemsComplete.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 8 is field 1 as a varint. A Status of 300 gives the tag byte plus two varint bytes,
      // three bytes in all.
      if (Status != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(Status);
      }
      if (IsDeleteItemsComplete != false) {
        // Tag 16 is field 2 as a varint. Since false is skipped, the value written here is always
        // the single byte for true.
        output.WriteRawTag(16);
        output.WriteBool(IsDeleteItemsComplete);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (Status != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Status);
      }
      if (IsDeleteItemsComplete != false) {
        // One tag byte plus one value byte, matching the fixed bool encoding written in
        // InternalWriteTo.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ExecutingServiceResult other) {
      if (other == null) {
        return;
      }
      // A zero Status or a false flag in the source cannot clear a value that is already set.
      // Merging a source with true and then one with false leaves IsDeleteItemsComplete true.
      if (other.Status != 0UL) {
        Status = other.Status;
      }
      if (other.IsDeleteItemsComplete != false) {
        IsDeleteItemsComplete = other.IsDeleteItemsComplete;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Tag 8 reads Status and tag 16 reads the flag. Anything else, such as a third field sent by
      // a peer with a larger schema, goes to the unknown field set and is written back unchanged.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            Status = input.ReadUInt64();
            break;
          }
          case 16: {
            IsDeleteItemsComplete = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Progress snapshot of a restore pass, following the same rules as CurrentDeleteResult. It holds
  /// an enum status, a destination folder name, three 64-bit counts and a string identifier, each
  /// left off the wire while at its default.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class CurrentRestoreResult : pb::IMessage<CurrentRestoreResult>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<CurrentRestoreResult> _parser = new pb::MessageParser<CurrentRestoreResult>(() => new CurrentRestoreResult());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<CurrentRestoreResult> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 26 in the schema's message list. It must match this type's position there, or
      // reflection would describe another message.
      get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[26]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CurrentRestoreResult() {
    }

    /// <summary>
    /// Strings and counts are copied directly, which is enough because strings are immutable; only
    /// the unknown field set gets its own clone.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CurrentRestoreResult(CurrentRestoreResult other) : this() {
      status_ = other.status_;
      currentDstFolderName_ = other.currentDstFolderName_;
      totalRestoreFileCount_ = other.totalRestoreFileCount_;
      currentRestoredFailureCount_ = other.currentRestoredFailureCount_;
      currentRestoredSuccessCount_ = other.currentRestoredSuccessCount_;
      currentRestoredId_ = other.currentRestoredId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CurrentRestoreResult Clone() {
      return new CurrentRestoreResult(this);
    }

    /// <summary>Field number for the "Status" field.</summary>
    public const int StatusFieldNumber = 1;
    private global::GalmeRen.Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode status_ = global::GalmeRen.Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GalmeRen.Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode Status {
      get { return status_; }
      set {
        status_ = value;
      }
    }

    /// <summary>Field number for the "CurrentDstFolderName" field.</summary>
    public const int CurrentDstFolderNameFieldNumber = 2;
    private string currentDstFolderName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string CurrentDstFolderName {
      get { return currentDstFolderName_; }
      set {
        // Like every string field in these messages, the setter rejects null, so readers can rely
        // on a non-null value that is empty when unset.
        currentDstFolderName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "TotalRestoreFileCount" field.</summary>
    public const int TotalRestoreFileCountFieldNumber = 3;
    private long totalRestoreFileCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long TotalRestoreFileCount {
      get { return totalRestoreFileCount_; }
      set {
        totalRestoreFileCount_ = value;
      }
    }

    /// <summary>Field number for the "CurrentRestored_FailureCount" field.</summary>
    public const int CurrentRestoredFailureCountFieldNumber = 4;
    private long currentRestoredFailureCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long CurrentRestoredFailureCount {
      get { return currentRestoredFailureCount_; }
      set {
        currentRestoredFailureCount_ = value;
      }
    }

    /// <summary>Field number for the "CurrentRestored_SuccessCount" field.</summary>
    public const int CurrentRestoredSuccessCountFieldNumber = 5;
    private long currentRestoredSuccessCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long CurrentRestoredSuccessCount {
      get { return currentRestoredSuccessCount_; }
      set {
        currentRestoredSuccessCount_ = value;
      }
    }

    /// <summary>Field number for the "CurrentRestored_Id" field.</summary>
    public const int CurrentRestoredIdFieldNumber = 6;
    /// <summary>
    /// The identifier is stored as text, not as a number, so an empty string rather than zero marks
    /// it as unset.
    /// </summary>
    private string currentRestoredId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string CurrentRestoredId {
      get { return currentRestoredId_; }
      set {
        currentRestoredId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as CurrentRestoreResult);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(CurrentRestoreResult other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Status != other.Status) return false;
      if (CurrentDstFolderName != other.CurrentDstFolderName) return false;
      if (TotalRestoreFileCount != other.TotalRestoreFileCount) return false;
      if (CurrentRestoredFailureCount != other.CurrentRestoredFailureCount) return false;
      if (CurrentRestoredSuccessCount != other.CurrentRestoredSuccessCount) return false;
      if (CurrentRestoredId != other.CurrentRestoredId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // A status of None and empty strings are skipped along with zero counts, so two default
      // instances both hash to 1.
      if (Status != global::GalmeRen.Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode.None) hash ^= Status.GetHashCode();
      if (CurrentDstFolderName.Length != 0) hash ^= CurrentDstFolderName.GetHashCode();
      if (TotalRestoreFileCount != 0L) hash ^= TotalRestoreFileCount.GetHashCode();
      if (CurrentRestoredFailureCount != 0L) hash ^= CurrentRestoredFailureCount.GetHashCode();
      if (CurrentRestoredSuccessCount != 0L) hash ^= CurrentRestoredSuccessCount.GetHashCode();
      if (CurrentRestoredId.Length != 0) hash ^= CurrentRestoredId.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tags follow the rule of field number times 8 plus wire type. Tags 8, 24, 32 and 40 are
      // varints for fields 1, 3, 4 and 5, while 18 and 50 are length-delimited strings for fields
      // 2 and 6.
      if (Status != global::GalmeRen.Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode.None) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Status);
      }
      if (CurrentDstFolderName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(CurrentDstFolderName);
      }
      if (TotalRestoreFileCount != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(TotalRestoreFileCount);
      }
      if (CurrentRestoredFailureCount != 0L) {
        output.WriteRawTag(32);
        output.WriteInt64(CurrentRestoredFailureCount);
      }
      if (CurrentRestoredSuccessCount != 0L) {
        output.WriteRawTag(40);
        output.WriteInt64(CurrentRestoredSuccessCount);
      }
      if (CurrentRestoredId.Length != 0) {
        // Tag 50 is 6 * 8 + 2. The identifier is written after the counts because output follows
        // field-number order.
        output.WriteRawTag(50);
        output.WriteString(CurrentRestoredId);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Mirrors InternalWriteTo field for field. For example, a Running status, a folder of "ab"
      // and a total of 3 sum to 2 + 4 + 2 = 8 bytes.
      int size = 0;
      if (Status != global::GalmeRen.Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode.None) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Status);
      }
      if (CurrentDstFolderName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(CurrentDstFolderName);
      }
      if (TotalRestoreFileCount != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(TotalRestoreFileCount);
      }
      if (CurrentRestoredFailureCount != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(CurrentRestoredFailureCount);
      }
      if (CurrentRestoredSuccessCount != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(CurrentRestoredSuccessCount);
      }
      if (CurrentRestoredId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(CurrentRestoredId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(CurrentRestoreResult other) {
      if (other == null) {
        return;
      }
      // A source field at None, empty or zero never overwrites, so progress counts cannot be reset
      // to zero through a merge. Assign the property directly for that.
      if (other.Status != global::GalmeRen.Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode.None) {
        Status = other.Status;
      }
      if (other.CurrentDstFolderName.Length != 0) {
        CurrentDstFolderName = other.CurrentDstFolderName;
      }
      if (other.TotalRestoreFileCount != 0L) {
        TotalRestoreFileCount = other.TotalRestoreFileCount;
      }
      if (other.CurrentRestoredFailureCount != 0L) {
        CurrentRestoredFailureCount = other.CurrentRestoredFailureCount;
      }
      if (other.CurrentRestoredSuccessCount != 0L) {
        CurrentRestoredSuccessCount = other.CurrentRestoredSuccessCount;
      }
      if (other.CurrentRestoredId.Length != 0) {
        CurrentRestoredId = other.CurrentRestoredId;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Reads until ReadTag returns 0. Tags 18 and 50 are the two strings, and a repeated tag
      // replaces the earlier value.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The raw integer is cast unchecked, so an unnamed status number is kept as read
            // rather than rejected.
            Status = (global::GalmeRen.Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode) input.ReadEnum();
            break;
          }
          case 18: {
            CurrentDstFolderName = input.ReadString();
            break;
          }
          case 24: {
            TotalRestoreFileCount = input.ReadInt64();
            break;
          }
          case 32: {
            CurrentRestoredFailureCount = input.ReadInt64();
            break;
          }
          case 40: {
            CurrentRestoredSuccessCount = input.ReadInt64();
            break;
          }
          case 50: {
            CurrentRestoredId = input.ReadString();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the CurrentRestoreResult message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static class Types {
      /// <summary>
      /// Uses the same numbering as the delete status: None at zero is the default and is never
      /// serialized.
      /// </summary>
      public enum EnumRestoreStatusCode {
        [pbr::OriginalName("None")] None = 0,
        [pbr::OriginalName("Preparing")] Preparing = 1,
        [pbr::OriginalName("Running")] Running = 2,
      }

    }
    #endregion

  }

  #endregion

}

#endregion Designer generated code
