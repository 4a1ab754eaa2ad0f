/*
 * Defines four protobuf message types that share one pattern: a single unsigned status, a
 * retry-restore record (a nested RestoreInfo, a path string and a file count), a pair of unsigned
 * values, and a mail error count. Bytes come in through the static Parser or
 * MergeFrom(CodedInputStream), which lead to InternalMergeFrom and its tag loop; output goes
 * through WriteTo to InternalWriteTo. CalculateSize must add up to exactly what InternalWriteTo
 * emits. Default values (zero, empty string, null) are never written, so on the wire they cannot
 * be told apart from unset fields. Each Descriptor is looked up by position in
 * AutoBackupCommanderReflection.
 */
using pb = global::Google.Protobuf;

namespace GalmeRen.Core.Commanders
{
    /// <summary>
    /// Message holding one unsigned 64-bit Status as field 1. An instance whose Status is zero and
    /// which has no unknown fields serializes to zero bytes.
    /// </summary>
    public sealed class ExecuteFuncType : global::Google.Protobuf.IMessage<ExecuteFuncType>, global::Google.Protobuf.IMessage, global::System.IEquatable<ExecuteFuncType>, global::Google.Protobuf.IDeepCloneable<ExecuteFuncType>, global::Google.Protobuf.IBufferMessage
    {
        /// <summary>
        /// One parser is shared by all callers; its factory makes an empty instance, which the
        /// parser then fills through InternalMergeFrom.
        /// </summary>
        private static readonly global::Google.Protobuf.MessageParser<ExecuteFuncType> _parser = new global::Google.Protobuf.MessageParser<ExecuteFuncType>(() => new ExecuteFuncType());
        /// <summary>
        /// Holds fields whose tags the parser did not recognise, so that serializing again still
        /// carries them. It stays null until the first unknown field arrives.
        /// </summary>
        private global::Google.Protobuf.UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static global::Google.Protobuf.MessageParser<ExecuteFuncType> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
            // Picks this message by its position in the reflection file's message list. If message
            // types are reordered or inserted in that file, this index must move with them.
            get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[27]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ExecuteFuncType() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ExecuteFuncType(ExecuteFuncType other) : this() {
            status_ = other.status_;
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ExecuteFuncType Clone() {
            return new ExecuteFuncType(this);
        }

        /// <summary>Field number for the "Status" field.</summary>
        public const int StatusFieldNumber = 1;
        /// <summary>
        /// Defaults to 0, and 0 is treated as "absent" when writing, merging and hashing.
        /// </summary>
        private ulong status_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ulong Status {
            get { return status_; }
            set {
                status_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as ExecuteFuncType);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(ExecuteFuncType other) {
            // A null argument is never equal. That also covers Equals(object) when the object is
            // not an ExecuteFuncType, because the "as" cast yields null.
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (Status != other.Status) return false;
            // Unknown fields count toward equality, so two messages with the same Status but
            // different unrecognised data compare unequal.
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            // Starts at 1 and XORs in only non-default fields, which keeps equal messages at equal
            // hashes. For example, a message with Status 0 and no unknown fields hashes to 1.
            int hash = 1;
            if (Status != 0UL) hash ^= Status.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            // Renders the message as JSON for logs and debugging; the text is not meant to be
            // parsed back.
            return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
            // WriteRawMessage hands the buffer to InternalWriteTo below, so that method alone
            // decides the byte layout.
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output) {
            // Tag 8 is field number 1 shifted left by three, with wire type 0 (varint). For
            // example, Status 300 is written as the bytes 08 AC 02.
            if (Status != 0UL) {
                output.WriteRawTag(8);
                output.WriteUInt64(Status);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (Status != 0UL) {
                // One byte for the tag plus the varint length. For Status 300 that is 1 + 2 = 3,
                // which matches the three bytes InternalWriteTo writes.
                size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Status);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(ExecuteFuncType other) {
            // Merging from null leaves this instance unchanged.
            if (other == null) {
                return;
            }
            // A zero Status in the source does not overwrite the target, so a merge can set a
            // value but can never clear it back to 0.
            if (other.Status != 0UL) {
                Status = other.Status;
            }
            // Unknown fields from the source are appended to this instance's set instead of
            // replacing it.
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
            // Reads into the existing instance. Fields present in the input overwrite current
            // values, and absent fields keep theirs.
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input) {
            uint tag;
            // ReadTag returns 0 at the end of the input, or at the end of the current
            // length-limited nested message, which ends the loop.
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    default:
                        // Any tag not listed, including field 1 sent with a wire type other than
                        // varint, is kept as an unknown field instead of being rejected.
                        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8: {
                        // If field 1 appears several times, each read overwrites the last, so the
                        // final occurrence wins.
                        Status = input.ReadUInt64();
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Message with three fields: a nested RestoreInfo (field 1), an error CSV file path string
    /// (field 2) and a signed 64-bit total file count (field 3).
    /// </summary>
    public sealed class UserRetryRestoreInfo : global::Google.Protobuf.IMessage<UserRetryRestoreInfo>, global::Google.Protobuf.IMessage, global::System.IEquatable<UserRetryRestoreInfo>, global::Google.Protobuf.IDeepCloneable<UserRetryRestoreInfo>, global::Google.Protobuf.IBufferMessage
    {
        private static readonly global::Google.Protobuf.MessageParser<UserRetryRestoreInfo> _parser = new global::Google.Protobuf.MessageParser<UserRetryRestoreInfo>(() => new UserRetryRestoreInfo());
        private global::Google.Protobuf.UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static global::Google.Protobuf.MessageParser<UserRetryRestoreInfo> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
            get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[28]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public UserRetryRestoreInfo() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public UserRetryRestoreInfo(UserRetryRestoreInfo other) : this() {
            // The nested message is cloned so the copy does not share a mutable RestoreInfo with
            // the source. The string can be shared as-is because .NET strings are immutable.
            restoreBaseInfo_ = other.restoreBaseInfo_ != null ? other.restoreBaseInfo_.Clone() : null;
            errCsvFilePath_ = other.errCsvFilePath_;
            totalFileCount_ = other.totalFileCount_;
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public UserRetryRestoreInfo Clone() {
            return new UserRetryRestoreInfo(this);
        }

        /// <summary>Field number for the "RestoreBaseInfo" field.</summary>
        public const int RestoreBaseInfoFieldNumber = 1;
        /// <summary>
        /// Null means the field is absent, and an absent field is skipped in writing, sizing and
        /// hashing.
        /// </summary>
        private global::GalmeRen.Core.Commanders.RestoreInfo restoreBaseInfo_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::GalmeRen.Core.Commanders.RestoreInfo RestoreBaseInfo {
            get { return restoreBaseInfo_; }
            set {
                restoreBaseInfo_ = value;
            }
        }

        /// <summary>Field number for the "ErrCsvFilePath" field.</summary>
        public const int ErrCsvFilePathFieldNumber = 2;
        /// <summary>
        /// Starts as the empty string, and the setter throws ArgumentNullException for null. Code
        /// reading ErrCsvFilePath.Length can therefore rely on it never being null.
        /// </summary>
        private string errCsvFilePath_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string ErrCsvFilePath {
            get { return errCsvFilePath_; }
            set {
                errCsvFilePath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "TotalFileCount" field.</summary>
        public const int TotalFileCountFieldNumber = 3;
        /// <summary>
        /// Written as a plain int64 varint, so a negative count takes ten bytes on the wire.
        /// </summary>
        private long totalFileCount_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long TotalFileCount {
            get { return totalFileCount_; }
            set {
                totalFileCount_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as UserRetryRestoreInfo);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(UserRetryRestoreInfo other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // object.Equals handles null on either side: two absent RestoreInfo values are equal,
            // and one absent and one present are not.
            if (!object.Equals(RestoreBaseInfo, other.RestoreBaseInfo)) return false;
            if (ErrCsvFilePath != other.ErrCsvFilePath) return false;
            if (TotalFileCount != other.TotalFileCount) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            // Each non-default field is XORed into the hash. The nested message adds its own hash,
            // so any change inside RestoreInfo changes this one too.
            if (restoreBaseInfo_ != null) hash ^= RestoreBaseInfo.GetHashCode();
            if (ErrCsvFilePath.Length != 0) hash ^= ErrCsvFilePath.GetHashCode();
            if (TotalFileCount != 0L) hash ^= TotalFileCount.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output) {
            if (restoreBaseInfo_ != null) {
                // Tag 10 is field 1 with wire type 2 (length-delimited). WriteMessage writes the
                // nested message's length and then its bytes.
                output.WriteRawTag(10);
                output.WriteMessage(RestoreBaseInfo);
            }
            if (ErrCsvFilePath.Length != 0) {
                // Tag 18 is field 2, length-delimited: a varint byte count followed by the
                // string's UTF-8 bytes.
                output.WriteRawTag(18);
                output.WriteString(ErrCsvFilePath);
            }
            if (TotalFileCount != 0L) {
                // Tag 24 is field 3 with wire type 0. For example, TotalFileCount 5 becomes 18 05.
                output.WriteRawTag(24);
                output.WriteInt64(TotalFileCount);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (restoreBaseInfo_ != null) {
                // ComputeMessageSize covers both the length prefix and the nested body, so only
                // the one tag byte is added here.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(RestoreBaseInfo);
            }
            if (ErrCsvFilePath.Length != 0) {
                // For example, the path "a.csv" costs 1 tag byte + 1 length byte + 5 UTF-8 bytes =
                // 7.
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ErrCsvFilePath);
            }
            if (TotalFileCount != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(TotalFileCount);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(UserRetryRestoreInfo other) {
            if (other == null) {
                return;
            }
            // The nested message is merged field by field instead of being replaced. An empty
            // RestoreInfo is created first when this side has none, so values set only on this
            // side's RestoreInfo survive the merge.
            if (other.restoreBaseInfo_ != null) {
                if (restoreBaseInfo_ == null) {
                    RestoreBaseInfo = new global::GalmeRen.Core.Commanders.RestoreInfo();
                }
                RestoreBaseInfo.MergeFrom(other.RestoreBaseInfo);
            }
            // An empty path in the source leaves the current path unchanged; a merge cannot clear
            // it.
            if (other.ErrCsvFilePath.Length != 0) {
                ErrCsvFilePath = other.ErrCsvFilePath;
            }
            // A zero count in the source is treated as absent and does not reset this count.
            if (other.TotalFileCount != 0L) {
                TotalFileCount = other.TotalFileCount;
            }
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    default:
                        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10: {
                        // If field 1 arrives more than once, each occurrence is merged into the
                        // same RestoreInfo instead of replacing it. This matches what
                        // MergeFrom(UserRetryRestoreInfo) does.
                        if (restoreBaseInfo_ == null) {
                            RestoreBaseInfo = new global::GalmeRen.Core.Commanders.RestoreInfo();
                        }
                        // ReadMessage reads the length prefix and parses the nested bytes within
                        // that limit, so the nested loop stops at its own end.
                        input.ReadMessage(RestoreBaseInfo);
                        break;
                    }
                    case 18: {
                        // Decodes a length-prefixed UTF-8 string. The result is never null, so the
                        // setter's null check always passes here.
                        ErrCsvFilePath = input.ReadString();
                        break;
                    }
                    case 24: {
                        TotalFileCount = input.ReadInt64();
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Message with two unsigned 64-bit values, ExcludedReason (field 1) and ExecutingFunctions
    /// (field 2). The two fields are written, read and merged independently of each other.
    /// </summary>
    public sealed class TryExecuteResult : global::Google.Protobuf.IMessage<TryExecuteResult>, global::Google.Protobuf.IMessage, global::System.IEquatable<TryExecuteResult>, global::Google.Protobuf.IDeepCloneable<TryExecuteResult>, global::Google.Protobuf.IBufferMessage
    {
        private static readonly global::Google.Protobuf.MessageParser<TryExecuteResult> _parser = new global::Google.Protobuf.MessageParser<TryExecuteResult>(() => new TryExecuteResult());
        private global::Google.Protobuf.UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static global::Google.Protobuf.MessageParser<TryExecuteResult> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
            get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[29]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public TryExecuteResult() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public TryExecuteResult(TryExecuteResult other) : this() {
            // Both fields are value types, so copying them separates the clone fully; only the
            // unknown-field set needs an explicit clone.
            excludedReason_ = other.excludedReason_;
            executingFunctions_ = other.executingFunctions_;
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public TryExecuteResult Clone() {
            return new TryExecuteResult(this);
        }

        /// <summary>Field number for the "ExcludedReason" field.</summary>
        public const int ExcludedReasonFieldNumber = 1;
        /// <summary>
        /// A value of 0 counts as unset: it is left out of the output, the hash and merges.
        /// </summary>
        private ulong excludedReason_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ulong ExcludedReason {
            get { return excludedReason_; }
            set {
                excludedReason_ = value;
            }
        }

        /// <summary>Field number for the "ExecutingFunctions" field.</summary>
        public const int ExecutingFunctionsFieldNumber = 2;
        private ulong executingFunctions_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ulong ExecutingFunctions {
            get { return executingFunctions_; }
            set {
                executingFunctions_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as TryExecuteResult);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(TryExecuteResult other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Fields are compared in declaration order, and the first difference returns false
            // without checking the rest.
            if (ExcludedReason != other.ExcludedReason) return false;
            if (ExecutingFunctions != other.ExecutingFunctions) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            if (ExcludedReason != 0UL) hash ^= ExcludedReason.GetHashCode();
            // A message with only ExecutingFunctions set hashes as 1 XOR that value's hash.
            if (ExecutingFunctions != 0UL) hash ^= ExecutingFunctions.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output) {
            if (ExcludedReason != 0UL) {
                // Tag 8 is field 1 as a varint.
                output.WriteRawTag(8);
                output.WriteUInt64(ExcludedReason);
            }
            if (ExecutingFunctions != 0UL) {
                // Tag 16 is field 2 (2 << 3 = 16) as a varint. For example, ExcludedReason 0 with
                // ExecutingFunctions 5 serializes to just the bytes 10 05.
                output.WriteRawTag(16);
                output.WriteUInt64(ExecutingFunctions);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (ExcludedReason != 0UL) {
                // An unsigned varint takes 1 to 10 bytes, so each field adds between 2 and 11
                // bytes. The value 5 from the example above adds 2.
                size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ExcludedReason);
            }
            if (ExecutingFunctions != 0UL) {
                size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ExecutingFunctions);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(TryExecuteResult other) {
            if (other == null) {
                return;
            }
            // Each field is copied only when non-zero in the source, so merging a message that
            // holds only ExcludedReason leaves ExecutingFunctions unchanged.
            if (other.ExcludedReason != 0UL) {
                ExcludedReason = other.ExcludedReason;
            }
            if (other.ExecutingFunctions != 0UL) {
                ExecutingFunctions = other.ExecutingFunctions;
            }
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    default:
                        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8: {
                        ExcludedReason = input.ReadUInt64();
                        break;
                    }
                    // Field 2 can come before field 1 in the input. Each case sets its own field,
                    // so input order does not matter.
                    case 16: {
                        ExecutingFunctions = input.ReadUInt64();
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Message with one signed 64-bit MailErrorCount as field 1; a count of zero produces an empty
    /// encoding.
    /// </summary>
    public sealed class MailErrorResult : global::Google.Protobuf.IMessage<MailErrorResult>, global::Google.Protobuf.IMessage, global::System.IEquatable<MailErrorResult>, global::Google.Protobuf.IDeepCloneable<MailErrorResult>, global::Google.Protobuf.IBufferMessage
    {
        private static readonly global::Google.Protobuf.MessageParser<MailErrorResult> _parser = new global::Google.Protobuf.MessageParser<MailErrorResult>(() => new MailErrorResult());
        private global::Google.Protobuf.UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static global::Google.Protobuf.MessageParser<MailErrorResult> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
            get { return global::GalmeRen.Core.Commanders.AutoBackupCommanderReflection.Descriptor.MessageTypes[30]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public MailErrorResult() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public MailErrorResult(MailErrorResult other) : this() {
            // The count is a value type and is copied directly; the unknown-field set is cloned so
            // the two instances do not share it.
            mailErrorCount_ = other.mailErrorCount_;
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public MailErrorResult Clone() {
            return new MailErrorResult(this);
        }

        /// <summary>Field number for the "MailErrorCount" field.</summary>
        public const int MailErrorCountFieldNumber = 1;
        /// <summary>
        /// Signed but encoded as a plain int64 varint, not zigzag, so negative counts cost ten
        /// bytes.
        /// </summary>
        private long mailErrorCount_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long MailErrorCount {
            get { return mailErrorCount_; }
            set {
                mailErrorCount_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as MailErrorResult);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(MailErrorResult other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (MailErrorCount != other.MailErrorCount) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            // With a zero count and no unknown fields the hash is 1, the same as for a freshly
            // constructed instance.
            if (MailErrorCount != 0L) hash ^= MailErrorCount.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output) {
            if (MailErrorCount != 0L) {
                // Tag 8 is field 1 as a varint. For example, a count of 3 serializes to 08 03.
                output.WriteRawTag(8);
                output.WriteInt64(MailErrorCount);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (MailErrorCount != 0L) {
                // For a count of 3 this gives 1 + 1 = 2 bytes; a negative count gives 1 + 10 = 11.
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(MailErrorCount);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(MailErrorResult other) {
            if (other == null) {
                return;
            }
            // A zero count in the source is skipped, so merging cannot reset the count to zero.
            if (other.MailErrorCount != 0L) {
                MailErrorCount = other.MailErrorCount;
            }
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    default:
                        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8: {
                        // Repeated occurrences overwrite each other, leaving the last count read.
                        MailErrorCount = input.ReadInt64();
                        break;
                    }
                }
            }
        }

    }

}
