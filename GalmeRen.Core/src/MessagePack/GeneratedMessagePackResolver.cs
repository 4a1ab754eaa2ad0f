namespace MessagePack {
    using System;
    
    /// <summary>
    /// Resolves formatters for the model types, their enums and the list and set types they hold.
    /// Any other type gets no formatter here, so the options need another resolver after this one
    /// to handle primitives, strings, DateTime, Guid and TimeSpan.
    /// </summary>
    internal class GeneratedMessagePackResolver : global::MessagePack.IFormatterResolver {
        
        /// <summary>
        /// One shared instance. It holds no state of its own, so it can be reused across threads
        /// and calls.
        /// </summary>
        public static readonly global::MessagePack.IFormatterResolver Instance = new GeneratedMessagePackResolver();
        
        private GeneratedMessagePackResolver() {
        }
        
        /// <summary>
        /// Returns the cached formatter for T. The result is null when T is not in the lookup
        /// table.
        /// </summary>
        public global::MessagePack.Formatters.IMessagePackFormatter<T> GetFormatter<T>() {
            return FormatterCache<T>.Formatter;
        }
        
        /// <summary>
        /// The static constructor runs once per closed T, so each type is looked up once. Later
        /// calls read a static field with no dictionary access.
        /// </summary>
        private static class FormatterCache<T> {
            
            internal static readonly global::MessagePack.Formatters.IMessagePackFormatter<T> Formatter;
            
            static FormatterCache() {
                object formatterObj = GeneratedMessagePackResolverGetFormatterHelper.GetFormatter(typeof(T));
                // Formatter stays null for unknown types, which lets a composite resolver move on
                // to its next resolver.
                if ((formatterObj != null)) {
                    Formatter = ((global::MessagePack.Formatters.IMessagePackFormatter<T>)(formatterObj));
                }
            }
        }
        
        private static class GeneratedMessagePackResolverGetFormatterHelper {
            /// <summary>
            /// Maps each supported closed type to a case number in the switch below. The numbers
            /// are only dispatch indexes and are never written to the stream. Adding a type needs a
            /// new entry here and a matching case, and the capacity should be raised to match.
            /// </summary>
            private static readonly global::System.Collections.Generic.Dictionary<global::System.Type, int> closedTypeLookup = new global::System.Collections.Generic.Dictionary<global::System.Type, int>(45) {{ typeof(global::System.Collections.Generic.HashSet<string>), 0}, {typeof(global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AlreadyReadServerNoticeItemModel>), 1}, {typeof(global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AutoBackupHistoryModel>), 2}, {typeof(global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AutoBackupIndividualHistoryModel>), 3}, {typeof(global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AutoBackupStatusModel>), 4}, {typeof(global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.BackupFileSystemObjectModel>), 5}, {typeof(global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.BackupSourceModel>), 6}, {typeof(global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.CipheredAccountConnectSettingModel>), 7}, {typeof(global::System.Collections.Generic.IList<string>), 8}, {typeof(global::System.Collections.Generic.IList<bool>), 9}, {typeof(global::System.Collections.Generic.IList<int>), 10}, {typeof(global::GalmeRen.API.Const.InternetProtocolType), 11}, {typeof(global::GalmeRen.API.Const.ProxyUseType), 12}, {typeof(global::GalmeRen.Core.Const.AutoBackupExecMode), 13}, {typeof(global::GalmeRen.Core.Const.AutoBackupTiming), 14}, {typeof(global::GalmeRen.Core.Const.BackupDetailErrorStatus), 15}, {typeof(global::GalmeRen.Core.Const.BackupDetailStatus), 16}, {typeof(global::GalmeRen.Core.Const.BackupHistoryErrorStatus), 17}, {typeof(global::GalmeRen.Core.Const.BackupHistoryStatus), 18}, {typeof(global::GalmeRen.Core.Const.DiffDeleteTimingMode), 19}, {typeof(global::GalmeRen.Core.Models.MailNotifyType), 20}, {typeof(global::GalmeRen.Core.Models.SendStatus), 21}, {typeof(global::GalmeRen.Core.Models.ActiveTimeModel), 22}, {typeof(global::GalmeRen.Core.Models.AlreadyReadServerNoticeItemModel), 23}, {typeof(global::GalmeRen.Core.Models.AlreadyReadServerNoticeModel), 24}, {typeof(global::GalmeRen.Core.Models.AlreadyReadServiceMessageModel), 25}, {typeof(global::GalmeRen.Core.Models.AutoBackupHistoryListModel), 26}, {typeof(global::GalmeRen.Core.Models.AutoBackupHistoryModel), 27}, {typeof(global::GalmeRen.Core.Models.AutoBackupIndividualHistoryModel), 28}, {typeof(global::GalmeRen.Core.Models.AutoBackupStatusListModel), 29}, {typeof(global::GalmeRen.Core.Models.AutoBackupStatusModel), 30}, {typeof(global::GalmeRen.Core.Models.BackupFileSystemObjectListModel), 31}, {typeof(global::GalmeRen.Core.Models.BackupFileSystemObjectModel), 32}, {typeof(global::GalmeRen.Core.Models.BackupSettingModel), 33}, {typeof(global::GalmeRen.Core.Models.BackupSourceModel), 34}, {typeof(global::GalmeRen.Core.Models.CipheredAccountConnectSettingModel), 35}, {typeof(global::GalmeRen.Core.Models.CipheredConnectSettingModel), 36}, {typeof(global::GalmeRen.Core.Models.CipheredLoginSettingModel), 37}, {typeof(global::GalmeRen.Core.Models.CipheredNotifySettingModel), 38}, {typeof(global::GalmeRen.Core.Models.CompanySettingModel), 39}, {typeof(global::GalmeRen.Core.Models.GrpcSettingModel), 40}, {typeof(global::GalmeRen.Core.Models.OEMCompanyModel), 41}, {typeof(global::GalmeRen.Core.Models.SyncFolderUpdateNoticeModel), 42}, {typeof(global::GalmeRen.Core.Models.ToolSettingModel), 43}, {typeof(global::GalmeRen.Core.Models.WindowSettingModel), 44}};
            
            /// <summary>
            /// Creates a new formatter for a known type. The generic cache calls this once per
            /// type, so the allocation does not repeat.
            /// </summary>
            internal static object GetFormatter(System.Type t) {
                int key;
                if (closedTypeLookup.TryGetValue(t, out key)) {
                    switch (key) {
                        // HashSet<string> is here because SyncFolderUpdateNoticeModel exposes a
                        // concrete HashSet.
                        case 0: return new global::MessagePack.Formatters.HashSetFormatter<string>();
                        // List properties are declared as IList<T>, so an interface list formatter
                        // is needed. Without it, those properties would have no formatter in this
                        // resolver.
                        case 1: return new global::MessagePack.Formatters.InterfaceListFormatter2<global::GalmeRen.Core.Models.AlreadyReadServerNoticeItemModel>();
                        case 2: return new global::MessagePack.Formatters.InterfaceListFormatter2<global::GalmeRen.Core.Models.AutoBackupHistoryModel>();
                        case 3: return new global::MessagePack.Formatters.InterfaceListFormatter2<global::GalmeRen.Core.Models.AutoBackupIndividualHistoryModel>();
                        case 4: return new global::MessagePack.Formatters.InterfaceListFormatter2<global::GalmeRen.Core.Models.AutoBackupStatusModel>();
                        case 5: return new global::MessagePack.Formatters.InterfaceListFormatter2<global::GalmeRen.Core.Models.BackupFileSystemObjectModel>();
                        case 6: return new global::MessagePack.Formatters.InterfaceListFormatter2<global::GalmeRen.Core.Models.BackupSourceModel>();
                        case 7: return new global::MessagePack.Formatters.InterfaceListFormatter2<global::GalmeRen.Core.Models.CipheredAccountConnectSettingModel>();
                        case 8: return new global::MessagePack.Formatters.InterfaceListFormatter2<string>();
                        case 9: return new global::MessagePack.Formatters.InterfaceListFormatter2<bool>();
                        case 10: return new global::MessagePack.Formatters.InterfaceListFormatter2<int>();
                        // Enum formatters write the underlying int. Reordering or inserting enum
                        // members changes what stored numbers mean when they are read back.
                        case 11: return new GeneratedMessagePackResolver.GalmeRen.API.Const.InternetProtocolTypeFormatter();
                        case 12: return new GeneratedMessagePackResolver.GalmeRen.API.Const.ProxyUseTypeFormatter();
                        case 13: return new GeneratedMessagePackResolver.GalmeRen.Core.Const.AutoBackupExecModeFormatter();
                        case 14: return new GeneratedMessagePackResolver.GalmeRen.Core.Const.AutoBackupTimingFormatter();
                        case 15: return new GeneratedMessagePackResolver.GalmeRen.Core.Const.BackupDetailErrorStatusFormatter();
                        case 16: return new GeneratedMessagePackResolver.GalmeRen.Core.Const.BackupDetailStatusFormatter();
                        case 17: return new GeneratedMessagePackResolver.GalmeRen.Core.Const.BackupHistoryErrorStatusFormatter();
                        case 18: return new GeneratedMessagePackResolver.GalmeRen.Core.Const.BackupHistoryStatusFormatter();
                        case 19: return new GeneratedMessagePackResolver.GalmeRen.Core.Const.DiffDeleteTimingModeFormatter();
                        case 20: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.MailNotifyTypeFormatter();
                        case 21: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.SendStatusFormatter();
                        // Model formatters write string-keyed maps. Renaming a property is safe,
                        // but changing its Key text orphans data that is already stored.
                        case 22: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.ActiveTimeModelFormatter();
                        case 23: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.AlreadyReadServerNoticeItemModelFormatter();
                        case 24: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.AlreadyReadServerNoticeModelFormatter();
                        case 25: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.AlreadyReadServiceMessageModelFormatter();
                        case 26: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.AutoBackupHistoryListModelFormatter();
                        case 27: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.AutoBackupHistoryModelFormatter();
                        case 28: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.AutoBackupIndividualHistoryModelFormatter();
                        case 29: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.AutoBackupStatusListModelFormatter();
                        case 30: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.AutoBackupStatusModelFormatter();
                        case 31: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.BackupFileSystemObjectListModelFormatter();
                        case 32: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.BackupFileSystemObjectModelFormatter();
                        case 33: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.BackupSettingModelFormatter();
                        case 34: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.BackupSourceModelFormatter();
                        case 35: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.CipheredAccountConnectSettingModelFormatter();
                        case 36: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.CipheredConnectSettingModelFormatter();
                        case 37: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.CipheredLoginSettingModelFormatter();
                        case 38: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.CipheredNotifySettingModelFormatter();
                        case 39: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.CompanySettingModelFormatter();
                        case 40: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.GrpcSettingModelFormatter();
                        case 41: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.OEMCompanyModelFormatter();
                        case 42: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.SyncFolderUpdateNoticeModelFormatter();
                        case 43: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.ToolSettingModelFormatter();
                        case 44: return new GeneratedMessagePackResolver.GalmeRen.Core.Models.WindowSettingModelFormatter();
                        // Unreachable while every dictionary entry has a case. It guards against
                        // an entry added without a case.
                        default: return null;
                    }
                }
                else {
                    return null;
                }
            }
        }
        
        internal class GalmeRen {
            
            internal class Core {
                
                internal class Models {
                    
                    /// <summary>
                    /// Writes and reads a map with one entry, the folder id set.
                    /// </summary>
                    internal sealed class SyncFolderUpdateNoticeModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.SyncFolderUpdateNoticeModel> {
                        
                        /// <summary>
                        /// The key encoded as MessagePack with its string header as the first byte,
                        /// so it can be written raw without encoding it on each call. The readers
                        /// below use Slice(1) to compare only the key text.
                        /// </summary>
                        private static global::System.ReadOnlySpan<byte> GetSpan_UpdateSyncFolderIdList() => new byte[] {
                                182,
                                85,
                                112,
                                100,
                                97,
                                116,
                                101,
                                83,
                                121,
                                110,
                                99,
                                70,
                                111,
                                108,
                                100,
                                101,
                                114,
                                73,
                                68,
                                76,
                                105,
                                115,
                                116};
                        
                        /// <summary>
                        /// A null model is written as nil, and the reader turns nil back into null.
                        /// </summary>
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.SyncFolderUpdateNoticeModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // The header count must equal the number of key/value pairs written
                            // below. A mismatch corrupts every value that follows in the stream.
                            writer.WriteMapHeader(1);
                            writer.WriteRaw(GetSpan_UpdateSyncFolderIdList());
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.HashSet<string>>().Serialize(ref writer, value.UpdateSyncFolderIdList, options);
                        }
                        
                        /// <summary>
                        /// Reads keys in any order. Unknown keys are skipped, and missing keys
                        /// leave the value the constructor set.
                        /// </summary>
                        public global::GalmeRen.Core.Models.SyncFolderUpdateNoticeModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            // Counts nesting depth so that deeply nested input fails against the
                            // configured limit instead of overflowing the stack. This is paired
                            // with the Depth decrement at the end.
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.SyncFolderUpdateNoticeModel result = new global::GalmeRen.Core.Models.SyncFolderUpdateNoticeModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                // Switching on key length first rejects most keys before any byte
                                // comparison.
                                switch (stringKey.Length) {
                                    case 22:
                                        // Compares against the key text without its header byte.
                                        // Only an exact byte match is accepted.
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_UpdateSyncFolderIdList().Slice(1))) {
                                            result.UpdateSyncFolderIdList = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.HashSet<string>>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                // Reached for unknown keys and for length matches whose bytes
                                // differ. Skipping the value keeps the reader aligned on the next
                                // key.
                                reader.Skip();
                            }
                            
                            // Undoes DepthStep. If this is missing, sibling objects would slowly
                            // use up the depth budget.
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Writes all three ints on every save. An older payload missing a key leaves
                    /// that int at 0.
                    /// </summary>
                    internal sealed class WindowSettingModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.WindowSettingModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_Mode() => new byte[] {
                                164,
                                77,
                                111,
                                100,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_WindowWidth() => new byte[] {
                                171,
                                87,
                                105,
                                110,
                                100,
                                111,
                                119,
                                87,
                                105,
                                100,
                                116,
                                104};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_WindowHeight() => new byte[] {
                                172,
                                87,
                                105,
                                110,
                                100,
                                111,
                                119,
                                72,
                                101,
                                105,
                                103,
                                104,
                                116};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.WindowSettingModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            // Three pairs follow: mode, width and height.
                            writer.WriteMapHeader(3);
                            writer.WriteRaw(GetSpan_Mode());
                            writer.Write(value.Mode);
                            writer.WriteRaw(GetSpan_WindowWidth());
                            writer.Write(value.WindowWidth);
                            writer.WriteRaw(GetSpan_WindowHeight());
                            writer.Write(value.WindowHeight);
                        }
                        
                        public global::GalmeRen.Core.Models.WindowSettingModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.WindowSettingModel result = new global::GalmeRen.Core.Models.WindowSettingModel();

                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 4:
                                        // Keys of up to 8 bytes are compared as one packed integer
                                        // from AutomataKeyGen instead of byte by byte. GetKey also
                                        // advances the span past the bytes it consumed.
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 1701080909UL) {
                                            result.Mode = reader.ReadInt32();
                                            continue;
                                        }
                                        break;
                                    case 11:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_WindowWidth().Slice(1))) {
                                            result.WindowWidth = reader.ReadInt32();
                                            continue;
                                        }
                                        break;
                                    case 12:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_WindowHeight().Slice(1))) {
                                            result.WindowHeight = reader.ReadInt32();
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }

                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Stores MailNotifyType as its int value. The cast back accepts any int,
                    /// including ones with no named member.
                    /// </summary>
                    internal sealed class MailNotifyTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.MailNotifyType> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.MailNotifyType value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        public global::GalmeRen.Core.Models.MailNotifyType Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.Core.Models.MailNotifyType)(reader.ReadInt32()));
                        }
                    }
                    
                    /// <summary>
                    /// Stores SendStatus as its int value, with no range check when reading.
                    /// </summary>
                    internal sealed class SendStatusFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.SendStatus> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.SendStatus value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        public global::GalmeRen.Core.Models.SendStatus Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.Core.Models.SendStatus)(reader.ReadInt32()));
                        }
                    }
                    
                    /// <summary>
                    /// A pair of DateTime values. Their encoding and Kind handling depend on the
                    /// DateTime formatter that the options resolve.
                    /// </summary>
                    internal sealed class ActiveTimeModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.ActiveTimeModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_StartingAt() => new byte[] {
                                170,
                                83,
                                116,
                                97,
                                114,
                                116,
                                105,
                                110,
                                103,
                                65,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_EndedAt() => new byte[] {
                                167,
                                69,
                                110,
                                100,
                                101,
                                100,
                                65,
                                116};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.ActiveTimeModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // Two pairs follow: start and end.
                            writer.WriteMapHeader(2);
                            writer.WriteRaw(GetSpan_StartingAt());
                            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.StartingAt, options);
                            writer.WriteRaw(GetSpan_EndedAt());
                            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.EndedAt, options);
                        }
                        
                        public global::GalmeRen.Core.Models.ActiveTimeModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.ActiveTimeModel result = new global::GalmeRen.Core.Models.ActiveTimeModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                // The case order here does not matter, because the cases are
                                // chosen by exact key length.
                                switch (stringKey.Length) {
                                    case 10:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_StartingAt().Slice(1))) {
                                            result.StartingAt = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 7:
                                        // The 7-byte key is matched as a packed integer. Keys of
                                        // the same length with different bytes fall through to
                                        // Skip.
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 32722996752051781UL) {
                                            result.EndedAt = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// The model is immutable, so the values are collected into locals and passed
                    /// to the constructor once the map has been read.
                    /// </summary>
                    internal sealed class AlreadyReadServerNoticeItemModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.AlreadyReadServerNoticeItemModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_MessageId() => new byte[] {
                                169,
                                77,
                                101,
                                115,
                                115,
                                97,
                                103,
                                101,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ReadDate() => new byte[] {
                                168,
                                82,
                                101,
                                97,
                                100,
                                68,
                                97,
                                116,
                                101};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.AlreadyReadServerNoticeItemModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            writer.WriteMapHeader(2);
                            writer.WriteRaw(GetSpan_MessageId());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.MessageId, options);
                            writer.WriteRaw(GetSpan_ReadDate());
                            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.ReadDate, options);
                        }
                        
                        public global::GalmeRen.Core.Models.AlreadyReadServerNoticeItemModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            // A missing key leaves null here and DateTime.MinValue for the date,
                            // and those go to the constructor unchanged.
                            string messageId = default(string);
                            global::System.DateTime readDate = default(global::System.DateTime);

                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 9:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_MessageId().Slice(1))) {
                                            messageId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 8:
                                        // The 8-byte key is matched in one integer comparison.
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 7310575041498932562UL) {
                                            readDate = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            // Built after the loop because the properties are get-only. The
                            // parameters line up with the SerializationConstructor by name.
                            var result = new global::GalmeRen.Core.Models.AlreadyReadServerNoticeItemModel(messageId, readDate);
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Wraps the list of read notices. A nil list in the payload sets the property
                    /// to null and replaces the empty-list default.
                    /// </summary>
                    internal sealed class AlreadyReadServerNoticeModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.AlreadyReadServerNoticeModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_AlreadyReadItems() => new byte[] {
                                176,
                                65,
                                108,
                                114,
                                101,
                                97,
                                100,
                                121,
                                82,
                                101,
                                97,
                                100,
                                73,
                                116,
                                101,
                                109,
                                115};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.AlreadyReadServerNoticeModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // A single pair, the list.
                            writer.WriteMapHeader(1);
                            writer.WriteRaw(GetSpan_AlreadyReadItems());
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AlreadyReadServerNoticeItemModel>>().Serialize(ref writer, value.AlreadyReadItems, options);
                        }
                        
                        public global::GalmeRen.Core.Models.AlreadyReadServerNoticeModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.AlreadyReadServerNoticeModel result = new global::GalmeRen.Core.Models.AlreadyReadServerNoticeModel();

                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 16:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_AlreadyReadItems().Slice(1))) {
                                            // This replaces the default empty list with whatever
                                            // was read, which can be null.
                                            result.AlreadyReadItems = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AlreadyReadServerNoticeItemModel>>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Wraps the ids of service messages that are not to be shown again.
                    /// </summary>
                    internal sealed class AlreadyReadServiceMessageModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.AlreadyReadServiceMessageModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_DoNotRedisplayMessageIds() => new byte[] {
                                184,
                                68,
                                111,
                                78,
                                111,
                                116,
                                82,
                                101,
                                100,
                                105,
                                115,
                                112,
                                108,
                                97,
                                121,
                                77,
                                101,
                                115,
                                115,
                                97,
                                103,
                                101,
                                73,
                                100,
                                115};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.AlreadyReadServiceMessageModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            writer.WriteMapHeader(1);
                            writer.WriteRaw(GetSpan_DoNotRedisplayMessageIds());
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<string>>().Serialize(ref writer, value.DoNotRedisplayMessageIds, options);
                        }
                        
                        public global::GalmeRen.Core.Models.AlreadyReadServiceMessageModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.AlreadyReadServiceMessageModel result = new global::GalmeRen.Core.Models.AlreadyReadServiceMessageModel();

                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 24:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_DoNotRedisplayMessageIds().Slice(1))) {
                                            // A nil in the payload gives null here, not an empty
                                            // list.
                                            result.DoNotRedisplayMessageIds = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<string>>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Top-level container for run history. Its key text differs from the property
                    /// name Models.
                    /// </summary>
                    internal sealed class AutoBackupHistoryListModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.AutoBackupHistoryListModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_Models() => new byte[] {
                                183,
                                65,
                                117,
                                116,
                                111,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                72,
                                105,
                                115,
                                116,
                                111,
                                114,
                                121,
                                77,
                                111,
                                100,
                                101,
                                108,
                                115};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.AutoBackupHistoryListModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            writer.WriteMapHeader(1);
                            // The written key comes from the Key attribute, not from the C#
                            // property name.
                            writer.WriteRaw(GetSpan_Models());
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AutoBackupHistoryModel>>().Serialize(ref writer, value.Models, options);
                        }
                        
                        public global::GalmeRen.Core.Models.AutoBackupHistoryListModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.AutoBackupHistoryListModel result = new global::GalmeRen.Core.Models.AutoBackupHistoryListModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 23:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_Models().Slice(1))) {
                                            // Nested history entries are each depth-stepped by
                                            // their own formatter.
                                            result.Models = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AutoBackupHistoryModel>>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// One backup run made of per-source entries. It writes six pairs.
                    /// </summary>
                    internal sealed class AutoBackupHistoryModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.AutoBackupHistoryModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ExecVersion() => new byte[] {
                                171,
                                69,
                                120,
                                101,
                                99,
                                86,
                                101,
                                114,
                                115,
                                105,
                                111,
                                110};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_GroupId() => new byte[] {
                                167,
                                71,
                                114,
                                111,
                                117,
                                112,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_BeginTime() => new byte[] {
                                169,
                                66,
                                101,
                                103,
                                105,
                                110,
                                84,
                                105,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_EndTime() => new byte[] {
                                167,
                                69,
                                110,
                                100,
                                84,
                                105,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ExecMode() => new byte[] {
                                168,
                                69,
                                120,
                                101,
                                99,
                                77,
                                111,
                                100,
                                101};
                        
                        /// <summary>
                        /// This key is longer than 31 bytes, so its MessagePack header takes two
                        /// bytes. That is why its reader slices 2 instead of 1.
                        /// </summary>
                        private static global::System.ReadOnlySpan<byte> GetSpan_Models() => new byte[] {
                                217,
                                33,
                                65,
                                117,
                                116,
                                111,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                73,
                                110,
                                100,
                                105,
                                118,
                                105,
                                100,
                                117,
                                97,
                                108,
                                72,
                                105,
                                115,
                                116,
                                111,
                                114,
                                121,
                                77,
                                111,
                                100,
                                101,
                                108,
                                115};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.AutoBackupHistoryModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // Six pairs in the order below. Readers do not rely on this order.
                            writer.WriteMapHeader(6);
                            writer.WriteRaw(GetSpan_ExecVersion());
                            writer.Write(value.ExecVersion);
                            writer.WriteRaw(GetSpan_GroupId());
                            formatterResolver.GetFormatterWithVerify<global::System.Guid>().Serialize(ref writer, value.GroupId, options);
                            writer.WriteRaw(GetSpan_BeginTime());
                            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.BeginTime, options);
                            writer.WriteRaw(GetSpan_EndTime());
                            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.EndTime, options);
                            writer.WriteRaw(GetSpan_ExecMode());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.AutoBackupExecMode>().Serialize(ref writer, value.ExecMode, options);
                            writer.WriteRaw(GetSpan_Models());
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AutoBackupIndividualHistoryModel>>().Serialize(ref writer, value.Models, options);
                        }
                        
                        public global::GalmeRen.Core.Models.AutoBackupHistoryModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.AutoBackupHistoryModel result = new global::GalmeRen.Core.Models.AutoBackupHistoryModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    // GroupId and EndTime are both 7 bytes long, so one packed key
                                    // is computed and tested against both.
                                    case 7: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 28228245026468423UL) {
                                            result.GroupId = formatterResolver.GetFormatterWithVerify<global::System.Guid>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        if (key == 28549271802637893UL) {
                                            result.EndTime = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    }
                                    case 8:
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 7306086873672546373UL) {
                                            result.ExecMode = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.AutoBackupExecMode>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 9:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_BeginTime().Slice(1))) {
                                            result.BeginTime = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 11:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ExecVersion().Slice(1))) {
                                            // ExecVersion is read as a plain int, with no
                                            // formatter lookup.
                                            result.ExecVersion = reader.ReadInt32();
                                            continue;
                                        }
                                        break;
                                    case 33:
                                        // Slice(2) skips the two-byte header used for this long
                                        // key.
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_Models().Slice(2))) {
                                            result.Models = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AutoBackupIndividualHistoryModel>>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Per-source result of one run. It writes 33 pairs, most of them int64
                    /// counters.
                    /// </summary>
                    internal sealed class AutoBackupIndividualHistoryModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.AutoBackupIndividualHistoryModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_GroupId() => new byte[] {
                                167,
                                71,
                                114,
                                111,
                                117,
                                112,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ClientAutoBackupId() => new byte[] {
                                178,
                                67,
                                108,
                                105,
                                101,
                                110,
                                116,
                                65,
                                117,
                                116,
                                111,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_AutoBackupId() => new byte[] {
                                172,
                                65,
                                117,
                                116,
                                111,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_FullPath() => new byte[] {
                                168,
                                70,
                                117,
                                108,
                                108,
                                80,
                                97,
                                116,
                                104};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_BeginTime() => new byte[] {
                                169,
                                66,
                                101,
                                103,
                                105,
                                110,
                                84,
                                105,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_EndTime() => new byte[] {
                                167,
                                69,
                                110,
                                100,
                                84,
                                105,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_TotalObjectCount() => new byte[] {
                                176,
                                84,
                                111,
                                116,
                                97,
                                108,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_TotalFileSize() => new byte[] {
                                173,
                                84,
                                111,
                                116,
                                97,
                                108,
                                70,
                                105,
                                108,
                                101,
                                83,
                                105,
                                122,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_Status() => new byte[] {
                                166,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_OldErrorStatus() => new byte[] {
                                174,
                                79,
                                108,
                                100,
                                69,
                                114,
                                114,
                                111,
                                114,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_BackupDestObjectPath() => new byte[] {
                                180,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                68,
                                101,
                                115,
                                116,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116,
                                80,
                                97,
                                116,
                                104};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CompletedStatusCount() => new byte[] {
                                180,
                                67,
                                111,
                                109,
                                112,
                                108,
                                101,
                                116,
                                101,
                                100,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_NoDifferenceStatusCount() => new byte[] {
                                183,
                                78,
                                111,
                                68,
                                105,
                                102,
                                102,
                                101,
                                114,
                                101,
                                110,
                                99,
                                101,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CancelledStatusCount() => new byte[] {
                                180,
                                67,
                                97,
                                110,
                                99,
                                101,
                                108,
                                108,
                                101,
                                100,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CapacityShortageStatusCount() => new byte[] {
                                187,
                                67,
                                97,
                                112,
                                97,
                                99,
                                105,
                                116,
                                121,
                                83,
                                104,
                                111,
                                114,
                                116,
                                97,
                                103,
                                101,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ProhibitedCharacterStatusCount() => new byte[] {
                                190,
                                80,
                                114,
                                111,
                                104,
                                105,
                                98,
                                105,
                                116,
                                101,
                                100,
                                67,
                                104,
                                97,
                                114,
                                97,
                                99,
                                116,
                                101,
                                114,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_NoAuthorityStatusCount() => new byte[] {
                                182,
                                78,
                                111,
                                65,
                                117,
                                116,
                                104,
                                111,
                                114,
                                105,
                                116,
                                121,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CommunicationErrorStatusCount() => new byte[] {
                                189,
                                67,
                                111,
                                109,
                                109,
                                117,
                                110,
                                105,
                                99,
                                97,
                                116,
                                105,
                                111,
                                110,
                                69,
                                114,
                                114,
                                111,
                                114,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_MemoryShortageStatusCount() => new byte[] {
                                185,
                                77,
                                101,
                                109,
                                111,
                                114,
                                121,
                                83,
                                104,
                                111,
                                114,
                                116,
                                97,
                                103,
                                101,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_PreferenceFraudStatusCount() => new byte[] {
                                186,
                                80,
                                114,
                                101,
                                102,
                                101,
                                114,
                                101,
                                110,
                                99,
                                101,
                                70,
                                114,
                                97,
                                117,
                                100,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_PathLengthTooLongStatusCount() => new byte[] {
                                188,
                                80,
                                97,
                                116,
                                104,
                                76,
                                101,
                                110,
                                103,
                                116,
                                104,
                                84,
                                111,
                                111,
                                76,
                                111,
                                110,
                                103,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_NetworkDriveInaccessibleStatusCount() => new byte[] {
                                217,
                                35,
                                78,
                                101,
                                116,
                                119,
                                111,
                                114,
                                107,
                                68,
                                114,
                                105,
                                118,
                                101,
                                73,
                                110,
                                97,
                                99,
                                99,
                                101,
                                115,
                                115,
                                105,
                                98,
                                108,
                                101,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_PowerOffInterruptionStatusCount() => new byte[] {
                                191,
                                80,
                                111,
                                119,
                                101,
                                114,
                                79,
                                102,
                                102,
                                73,
                                110,
                                116,
                                101,
                                114,
                                114,
                                117,
                                112,
                                116,
                                105,
                                111,
                                110,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_FileSizeOverStatusCount() => new byte[] {
                                183,
                                70,
                                105,
                                108,
                                101,
                                83,
                                105,
                                122,
                                101,
                                79,
                                118,
                                101,
                                114,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_TerminalAuthAccessRestrictStatusCount() => new byte[] {
                                217,
                                37,
                                84,
                                101,
                                114,
                                109,
                                105,
                                110,
                                97,
                                108,
                                65,
                                117,
                                116,
                                104,
                                65,
                                99,
                                99,
                                101,
                                115,
                                115,
                                82,
                                101,
                                115,
                                116,
                                114,
                                105,
                                99,
                                116,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_FolderCreateErrorStatusCount() => new byte[] {
                                188,
                                70,
                                111,
                                108,
                                100,
                                101,
                                114,
                                67,
                                114,
                                101,
                                97,
                                116,
                                101,
                                69,
                                114,
                                114,
                                111,
                                114,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_UnexpectedErrorStatusCount() => new byte[] {
                                186,
                                85,
                                110,
                                101,
                                120,
                                112,
                                101,
                                99,
                                116,
                                101,
                                100,
                                69,
                                114,
                                114,
                                111,
                                114,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_NotExecutedCount() => new byte[] {
                                176,
                                78,
                                111,
                                116,
                                69,
                                120,
                                101,
                                99,
                                117,
                                116,
                                101,
                                100,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_DeletedFileCount() => new byte[] {
                                176,
                                68,
                                101,
                                108,
                                101,
                                116,
                                101,
                                100,
                                70,
                                105,
                                108,
                                101,
                                67,
                                111,
                                117,
                                110,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_DeletedFileSize() => new byte[] {
                                175,
                                68,
                                101,
                                108,
                                101,
                                116,
                                101,
                                100,
                                70,
                                105,
                                108,
                                101,
                                83,
                                105,
                                122,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ErrorCSVPath() => new byte[] {
                                172,
                                69,
                                114,
                                114,
                                111,
                                114,
                                67,
                                83,
                                86,
                                80,
                                97,
                                116,
                                104};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_DeleteCSVPath() => new byte[] {
                                173,
                                68,
                                101,
                                108,
                                101,
                                116,
                                101,
                                67,
                                83,
                                86,
                                80,
                                97,
                                116,
                                104};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_DiffCompareDeleteIsCancelled() => new byte[] {
                                188,
                                68,
                                105,
                                102,
                                102,
                                67,
                                111,
                                109,
                                112,
                                97,
                                114,
                                101,
                                68,
                                101,
                                108,
                                101,
                                116,
                                101,
                                73,
                                115,
                                67,
                                97,
                                110,
                                99,
                                101,
                                108,
                                108,
                                101,
                                100};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.AutoBackupIndividualHistoryModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // Must equal the 33 pairs written below. Adding a property means
                            // raising this count as well.
                            writer.WriteMapHeader(33);
                            writer.WriteRaw(GetSpan_GroupId());
                            formatterResolver.GetFormatterWithVerify<global::System.Guid>().Serialize(ref writer, value.GroupId, options);
                            writer.WriteRaw(GetSpan_ClientAutoBackupId());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ClientAutoBackupId, options);
                            writer.WriteRaw(GetSpan_AutoBackupId());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.AutoBackupId, options);
                            writer.WriteRaw(GetSpan_FullPath());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.FullPath, options);
                            writer.WriteRaw(GetSpan_BeginTime());
                            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.BeginTime, options);
                            writer.WriteRaw(GetSpan_EndTime());
                            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.EndTime, options);
                            writer.WriteRaw(GetSpan_TotalObjectCount());
                            writer.Write(value.TotalObjectCount);
                            writer.WriteRaw(GetSpan_TotalFileSize());
                            writer.Write(value.TotalFileSize);
                            writer.WriteRaw(GetSpan_Status());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupHistoryStatus>().Serialize(ref writer, value.Status, options);
                            writer.WriteRaw(GetSpan_OldErrorStatus());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupHistoryErrorStatus>().Serialize(ref writer, value.OldErrorStatus, options);
                            writer.WriteRaw(GetSpan_BackupDestObjectPath());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.BackupDestObjectPath, options);
                            writer.WriteRaw(GetSpan_CompletedStatusCount());
                            writer.Write(value.CompletedStatusCount);
                            writer.WriteRaw(GetSpan_NoDifferenceStatusCount());
                            writer.Write(value.NoDifferenceStatusCount);
                            writer.WriteRaw(GetSpan_CancelledStatusCount());
                            writer.Write(value.CancelledStatusCount);
                            writer.WriteRaw(GetSpan_CapacityShortageStatusCount());
                            writer.Write(value.CapacityShortageStatusCount);
                            writer.WriteRaw(GetSpan_ProhibitedCharacterStatusCount());
                            writer.Write(value.ProhibitedCharacterStatusCount);
                            writer.WriteRaw(GetSpan_NoAuthorityStatusCount());
                            writer.Write(value.NoAuthorityStatusCount);
                            writer.WriteRaw(GetSpan_CommunicationErrorStatusCount());
                            writer.Write(value.CommunicationErrorStatusCount);
                            writer.WriteRaw(GetSpan_MemoryShortageStatusCount());
                            writer.Write(value.MemoryShortageStatusCount);
                            writer.WriteRaw(GetSpan_PreferenceFraudStatusCount());
                            writer.Write(value.PreferenceFraudStatusCount);
                            writer.WriteRaw(GetSpan_PathLengthTooLongStatusCount());
                            writer.Write(value.PathLengthTooLongStatusCount);
                            writer.WriteRaw(GetSpan_NetworkDriveInaccessibleStatusCount());
                            writer.Write(value.NetworkDriveInaccessibleStatusCount);
                            writer.WriteRaw(GetSpan_PowerOffInterruptionStatusCount());
                            writer.Write(value.PowerOffInterruptionStatusCount);
                            writer.WriteRaw(GetSpan_FileSizeOverStatusCount());
                            writer.Write(value.FileSizeOverStatusCount);
                            writer.WriteRaw(GetSpan_TerminalAuthAccessRestrictStatusCount());
                            writer.Write(value.TerminalAuthAccessRestrictStatusCount);
                            writer.WriteRaw(GetSpan_FolderCreateErrorStatusCount());
                            writer.Write(value.FolderCreateErrorStatusCount);
                            writer.WriteRaw(GetSpan_UnexpectedErrorStatusCount());
                            writer.Write(value.UnexpectedErrorStatusCount);
                            writer.WriteRaw(GetSpan_NotExecutedCount());
                            writer.Write(value.NotExecutedCount);
                            writer.WriteRaw(GetSpan_DeletedFileCount());
                            writer.Write(value.DeletedFileCount);
                            writer.WriteRaw(GetSpan_DeletedFileSize());
                            writer.Write(value.DeletedFileSize);
                            writer.WriteRaw(GetSpan_ErrorCSVPath());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ErrorCSVPath, options);
                            writer.WriteRaw(GetSpan_DeleteCSVPath());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.DeleteCSVPath, options);
                            writer.WriteRaw(GetSpan_DiffCompareDeleteIsCancelled());
                            // The bool is written directly. The reader uses ReadBoolean, so a
                            // stored integer would fail to read.
                            writer.Write(value.DiffCompareDeleteIsCancelled);
                        }
                        
                        public global::GalmeRen.Core.Models.AutoBackupIndividualHistoryModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.AutoBackupIndividualHistoryModel result = new global::GalmeRen.Core.Models.AutoBackupIndividualHistoryModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 6:
                                        // Status is matched as one packed 6-byte key.
                                        // AutoBackupStatusModel and BackupFileSystemObjectModel
                                        // use the same check.
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 126948300911699UL) {
                                            result.Status = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupHistoryStatus>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 7: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 28228245026468423UL) {
                                            result.GroupId = formatterResolver.GetFormatterWithVerify<global::System.Guid>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        if (key == 28549271802637893UL) {
                                            result.EndTime = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    }
                                    case 8:
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 7526747875287266630UL) {
                                            result.FullPath = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 9:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_BeginTime().Slice(1))) {
                                            result.BeginTime = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    // Keys of 9 to 16 bytes are matched as two packed integers:
                                    // the first 8 bytes, then the rest. ErrorCSVPath and
                                    // AutoBackupId share this length and are told apart by the
                                    // first integer.
                                    case 12: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 6220389669103891013UL) {
                                            // This second GetKey reads the remaining 4 bytes. It
                                            // is valid only after the first GetKey has advanced
                                            // the span.
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 1752457552UL) {
                                                result.ErrorCSVPath = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7738135522718283073UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 1682534517UL) {
                                                result.AutoBackupId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 13: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 5999750679179846980UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 448629133398UL) {
                                                result.DeleteCSVPath = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7811852459956268884UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 435845419877UL) {
                                                result.TotalFileSize = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 14:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_OldErrorStatus().Slice(1))) {
                                            result.OldErrorStatus = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupHistoryErrorStatus>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 15:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_DeletedFileSize().Slice(1))) {
                                            result.DeletedFileSize = reader.ReadInt64();
                                            continue;
                                        }
                                        break;
                                    // Three keys share length 16 and their first 8 bytes differ,
                                    // so one branch per prefix is enough.
                                    case 16: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 5072290630918235460UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 8389772276570352745UL) {
                                                result.DeletedFileCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        else if (key == 7665776842648088404UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 8389772276571333477UL) {
                                                result.TotalObjectCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        else if (key == 8458716092367662926UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 8389772276570285428UL) {
                                                result.NotExecutedCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 18:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ClientAutoBackupId().Slice(1))) {
                                            result.ClientAutoBackupId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    // Keys longer than 16 bytes check their first 8 bytes as an
                                    // integer, then compare the rest. Slice(9) drops the header
                                    // byte plus those 8 bytes.
                                    case 20: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7297080945862205762UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_BackupDestObjectPath().Slice(9))) {
                                                result.BackupDestObjectPath = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7308335478031147331UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CancelledStatusCount().Slice(9))) {
                                                result.CancelledStatusCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        else if (key == 7310579611546251075UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CompletedStatusCount().Slice(9))) {
                                                result.CompletedStatusCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 22:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_NoAuthorityStatusCount().Slice(1))) {
                                            result.NoAuthorityStatusCount = reader.ReadInt64();
                                            continue;
                                        }
                                        break;
                                    // FileSizeOver and NoDifference counters share length 23 and
                                    // are split by their first 8 bytes.
                                    case 23: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7312272751894227270UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_FileSizeOverStatusCount().Slice(9))) {
                                                result.FileSizeOverStatusCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        else if (key == 8243107283010350926UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_NoDifferenceStatusCount().Slice(9))) {
                                                result.NoDifferenceStatusCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 25:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_MemoryShortageStatusCount().Slice(1))) {
                                            result.MemoryShortageStatusCount = reader.ReadInt64();
                                            continue;
                                        }
                                        break;
                                    case 26: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7954890096655037008UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_PreferenceFraudStatusCount().Slice(9))) {
                                                result.PreferenceFraudStatusCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        else if (key == 8386658464824651349UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_UnexpectedErrorStatusCount().Slice(9))) {
                                                result.UnexpectedErrorStatusCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 27:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CapacityShortageStatusCount().Slice(1))) {
                                            result.CapacityShortageStatusCount = reader.ReadInt64();
                                            continue;
                                        }
                                        break;
                                    // Three different keys are 28 bytes long. Each branch checks
                                    // the 8-byte prefix and then the tail after it.
                                    case 28: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7453005812189126992UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_PathLengthTooLongStatusCount().Slice(9))) {
                                                result.PathLengthTooLongStatusCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        else if (key == 8101253639980869956UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_DiffCompareDeleteIsCancelled().Slice(9))) {
                                                result.DiffCompareDeleteIsCancelled = reader.ReadBoolean();
                                                continue;
                                            }
                                        }
                                        else if (key == 8233550323565489990UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_FolderCreateErrorStatusCount().Slice(9))) {
                                                result.FolderCreateErrorStatusCount = reader.ReadInt64();
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 29:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CommunicationErrorStatusCount().Slice(1))) {
                                            result.CommunicationErrorStatusCount = reader.ReadInt64();
                                            continue;
                                        }
                                        break;
                                    case 30:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ProhibitedCharacterStatusCount().Slice(1))) {
                                            result.ProhibitedCharacterStatusCount = reader.ReadInt64();
                                            continue;
                                        }
                                        break;
                                    case 31:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_PowerOffInterruptionStatusCount().Slice(1))) {
                                            result.PowerOffInterruptionStatusCount = reader.ReadInt64();
                                            continue;
                                        }
                                        break;
                                    // Slice(2) is used because this key's header takes two bytes.
                                    case 35:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_NetworkDriveInaccessibleStatusCount().Slice(2))) {
                                            result.NetworkDriveInaccessibleStatusCount = reader.ReadInt64();
                                            continue;
                                        }
                                        break;
                                    case 37:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_TerminalAuthAccessRestrictStatusCount().Slice(2))) {
                                            result.TerminalAuthAccessRestrictStatusCount = reader.ReadInt64();
                                            continue;
                                        }
                                        break;
                                }
                                // Unknown keys or near misses are skipped, so older or newer files
                                // still load with the remaining counters at their default 0.
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Per-file statuses for one backup source, tagged with that source's client
                    /// id.
                    /// </summary>
                    internal sealed class AutoBackupStatusListModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.AutoBackupStatusListModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ClientAutoBackupId() => new byte[] {
                                178,
                                67,
                                108,
                                105,
                                101,
                                110,
                                116,
                                65,
                                117,
                                116,
                                111,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_Models() => new byte[] {
                                182,
                                65,
                                117,
                                116,
                                111,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115,
                                77,
                                111,
                                100,
                                101,
                                108,
                                115};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.AutoBackupStatusListModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // Two pairs follow: the id and the list.
                            writer.WriteMapHeader(2);
                            writer.WriteRaw(GetSpan_ClientAutoBackupId());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ClientAutoBackupId, options);
                            writer.WriteRaw(GetSpan_Models());
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AutoBackupStatusModel>>().Serialize(ref writer, value.Models, options);
                        }
                        
                        public global::GalmeRen.Core.Models.AutoBackupStatusListModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.AutoBackupStatusListModel result = new global::GalmeRen.Core.Models.AutoBackupStatusListModel();

                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 18:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ClientAutoBackupId().Slice(1))) {
                                            result.ClientAutoBackupId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 22:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_Models().Slice(1))) {
                                            result.Models = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.AutoBackupStatusModel>>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Status of one file. LastUpdatedUnixTime is stored as a raw int64, not as a
                    /// DateTime.
                    /// </summary>
                    internal sealed class AutoBackupStatusModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.AutoBackupStatusModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_FullPath() => new byte[] {
                                168,
                                70,
                                117,
                                108,
                                108,
                                80,
                                97,
                                116,
                                104};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ObjectId() => new byte[] {
                                168,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_FileSize() => new byte[] {
                                168,
                                70,
                                105,
                                108,
                                101,
                                83,
                                105,
                                122,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_LastUpdatedUnixTime() => new byte[] {
                                179,
                                76,
                                97,
                                115,
                                116,
                                85,
                                112,
                                100,
                                97,
                                116,
                                101,
                                100,
                                85,
                                110,
                                105,
                                120,
                                84,
                                105,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_Status() => new byte[] {
                                166,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ErrorStatus() => new byte[] {
                                171,
                                69,
                                114,
                                114,
                                111,
                                114,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.AutoBackupStatusModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // Six pairs follow.
                            writer.WriteMapHeader(6);
                            writer.WriteRaw(GetSpan_FullPath());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.FullPath, options);
                            writer.WriteRaw(GetSpan_ObjectId());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ObjectId, options);
                            writer.WriteRaw(GetSpan_FileSize());
                            writer.Write(value.FileSize);
                            writer.WriteRaw(GetSpan_LastUpdatedUnixTime());
                            writer.Write(value.LastUpdatedUnixTime);
                            writer.WriteRaw(GetSpan_Status());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupDetailStatus>().Serialize(ref writer, value.Status, options);
                            writer.WriteRaw(GetSpan_ErrorStatus());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupDetailErrorStatus>().Serialize(ref writer, value.ErrorStatus, options);
                        }
                        
                        public global::GalmeRen.Core.Models.AutoBackupStatusModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.AutoBackupStatusModel result = new global::GalmeRen.Core.Models.AutoBackupStatusModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 6:
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 126948300911699UL) {
                                            result.Status = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupDetailStatus>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    // ObjectId, FileSize and FullPath are all 8 bytes long and are
                                    // each compared as a single packed integer.
                                    case 8: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7226435047344726607UL) {
                                            result.ObjectId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        if (key == 7312272751894227270UL) {
                                            result.FileSize = reader.ReadInt64();
                                            continue;
                                        }
                                        if (key == 7526747875287266630UL) {
                                            result.FullPath = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    }
                                    case 11:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ErrorStatus().Slice(1))) {
                                            result.ErrorStatus = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupDetailErrorStatus>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 19:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_LastUpdatedUnixTime().Slice(1))) {
                                            result.LastUpdatedUnixTime = reader.ReadInt64();
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// The property is named models in lower case, but its stored key is the one
                    /// given in the Key attribute.
                    /// </summary>
                    internal sealed class BackupFileSystemObjectListModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.BackupFileSystemObjectListModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_models() => new byte[] {
                                188,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                70,
                                105,
                                108,
                                101,
                                83,
                                121,
                                115,
                                116,
                                101,
                                109,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116,
                                77,
                                111,
                                100,
                                101,
                                108,
                                115};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.BackupFileSystemObjectListModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            writer.WriteMapHeader(1);
                            writer.WriteRaw(GetSpan_models());
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.BackupFileSystemObjectModel>>().Serialize(ref writer, value.models, options);
                        }
                        
                        public global::GalmeRen.Core.Models.BackupFileSystemObjectListModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.BackupFileSystemObjectListModel result = new global::GalmeRen.Core.Models.BackupFileSystemObjectListModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 28:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_models().Slice(1))) {
                                            result.models = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.BackupFileSystemObjectModel>>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Eleven pairs are written, and all eleven keys are recognised when read.
                    /// </summary>
                    internal sealed class BackupFileSystemObjectModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.BackupFileSystemObjectModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ObjectId() => new byte[] {
                                168,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ObjectFullPath() => new byte[] {
                                174,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116,
                                70,
                                117,
                                108,
                                108,
                                80,
                                97,
                                116,
                                104};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_FileSize() => new byte[] {
                                168,
                                70,
                                105,
                                108,
                                101,
                                83,
                                105,
                                122,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsFolder() => new byte[] {
                                168,
                                73,
                                115,
                                70,
                                111,
                                108,
                                100,
                                101,
                                114};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_LastUpdatedAt() => new byte[] {
                                173,
                                76,
                                97,
                                115,
                                116,
                                85,
                                112,
                                100,
                                97,
                                116,
                                101,
                                100,
                                65,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsHidden() => new byte[] {
                                168,
                                73,
                                115,
                                72,
                                105,
                                100,
                                100,
                                101,
                                110};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsTarget() => new byte[] {
                                168,
                                73,
                                115,
                                84,
                                97,
                                114,
                                103,
                                101,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsNoAuthority() => new byte[] {
                                173,
                                73,
                                115,
                                78,
                                111,
                                65,
                                117,
                                116,
                                104,
                                111,
                                114,
                                105,
                                116,
                                121};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsProhibitedCharacters() => new byte[] {
                                182,
                                73,
                                115,
                                80,
                                114,
                                111,
                                104,
                                105,
                                98,
                                105,
                                116,
                                101,
                                100,
                                67,
                                104,
                                97,
                                114,
                                97,
                                99,
                                116,
                                101,
                                114,
                                115};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_Status() => new byte[] {
                                166,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ErrorStatus() => new byte[] {
                                171,
                                69,
                                114,
                                114,
                                111,
                                114,
                                83,
                                116,
                                97,
                                116,
                                117,
                                115};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.BackupFileSystemObjectModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // Must match the 11 pairs written below.
                            writer.WriteMapHeader(11);
                            writer.WriteRaw(GetSpan_ObjectId());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ObjectId, options);
                            writer.WriteRaw(GetSpan_ObjectFullPath());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ObjectFullPath, options);
                            writer.WriteRaw(GetSpan_FileSize());
                            writer.Write(value.FileSize);
                            writer.WriteRaw(GetSpan_IsFolder());
                            writer.Write(value.IsFolder);
                            writer.WriteRaw(GetSpan_LastUpdatedAt());
                            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.LastUpdatedAt, options);
                            writer.WriteRaw(GetSpan_IsHidden());
                            writer.Write(value.IsHidden);
                            writer.WriteRaw(GetSpan_IsTarget());
                            writer.Write(value.IsTarget);
                            writer.WriteRaw(GetSpan_IsNoAuthority());
                            writer.Write(value.IsNoAuthority);
                            writer.WriteRaw(GetSpan_IsProhibitedCharacters());
                            writer.Write(value.IsProhibitedCharacters);
                            writer.WriteRaw(GetSpan_Status());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupDetailStatus>().Serialize(ref writer, value.Status, options);
                            writer.WriteRaw(GetSpan_ErrorStatus());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupDetailErrorStatus>().Serialize(ref writer, value.ErrorStatus, options);
                        }
                        
                        public global::GalmeRen.Core.Models.BackupFileSystemObjectModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.BackupFileSystemObjectModel result = new global::GalmeRen.Core.Models.BackupFileSystemObjectModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 6:
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 126948300911699UL) {
                                            result.Status = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupDetailStatus>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    // Five 8-byte keys are dispatched by comparing one packed
                                    // integer.
                                    case 8: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7226435047344726607UL) {
                                            result.ObjectId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        if (key == 7312272751894227270UL) {
                                            result.FileSize = reader.ReadInt64();
                                            continue;
                                        }
                                        if (key == 7954874699245712201UL) {
                                            result.IsHidden = reader.ReadBoolean();
                                            continue;
                                        }
                                        if (key == 8243105109857694537UL) {
                                            result.IsFolder = reader.ReadBoolean();
                                            continue;
                                        }
                                        if (key == 8387223622004273993UL) {
                                            result.IsTarget = reader.ReadBoolean();
                                            continue;
                                        }
                                        break;
                                    }
                                    case 11:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ErrorStatus().Slice(1))) {
                                            result.ErrorStatus = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.BackupDetailErrorStatus>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    // LastUpdatedAt and IsNoAuthority are 13 bytes long. Each is
                                    // matched by its 8-byte prefix, then its 5-byte rest.
                                    case 13: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7017857631678325068UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 499313304948UL) {
                                                result.LastUpdatedAt = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7526769801143677769UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 521644110447UL) {
                                                result.IsNoAuthority = reader.ReadBoolean();
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 14:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ObjectFullPath().Slice(1))) {
                                            result.ObjectFullPath = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 22:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsProhibitedCharacters().Slice(1))) {
                                            // The stored value is read past and not assigned, so
                                            // IsProhibitedCharacters always comes back as false
                                            // after a round trip.
                                            reader.Skip();
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Writes all 18 settings on each save. On load, missing keys keep the model
                    /// defaults, for example a block size of 1 and weekly diff delete.
                    /// </summary>
                    internal sealed class BackupSettingModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.BackupSettingModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsInitialized() => new byte[] {
                                173,
                                73,
                                115,
                                73,
                                110,
                                105,
                                116,
                                105,
                                97,
                                108,
                                105,
                                122,
                                101,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableAutoBackup() => new byte[] {
                                178,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                65,
                                117,
                                116,
                                111,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_AutoBackupTiming() => new byte[] {
                                176,
                                65,
                                117,
                                116,
                                111,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                84,
                                105,
                                109,
                                105,
                                110,
                                103};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableBackupTimingOnWeekList() => new byte[] {
                                190,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                84,
                                105,
                                109,
                                105,
                                110,
                                103,
                                79,
                                110,
                                87,
                                101,
                                101,
                                107,
                                76,
                                105,
                                115,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableBackupPause() => new byte[] {
                                179,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                80,
                                97,
                                117,
                                115,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_BackupTimingTime() => new byte[] {
                                176,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                84,
                                105,
                                109,
                                105,
                                110,
                                103,
                                84,
                                105,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_BackupPauseTimingStartTime() => new byte[] {
                                186,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                80,
                                97,
                                117,
                                115,
                                101,
                                84,
                                105,
                                109,
                                105,
                                110,
                                103,
                                83,
                                116,
                                97,
                                114,
                                116,
                                84,
                                105,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_BackupPauseTimingEndTime() => new byte[] {
                                184,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                80,
                                97,
                                117,
                                115,
                                101,
                                84,
                                105,
                                109,
                                105,
                                110,
                                103,
                                69,
                                110,
                                100,
                                84,
                                105,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableDiffCompareUpload() => new byte[] {
                                185,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                68,
                                105,
                                102,
                                102,
                                67,
                                111,
                                109,
                                112,
                                97,
                                114,
                                101,
                                85,
                                112,
                                108,
                                111,
                                97,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableDiffCompareDelete() => new byte[] {
                                185,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                68,
                                105,
                                102,
                                102,
                                67,
                                111,
                                109,
                                112,
                                97,
                                114,
                                101,
                                68,
                                101,
                                108,
                                101,
                                116,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CanBackupHideFileSystemObject() => new byte[] {
                                189,
                                67,
                                97,
                                110,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                72,
                                105,
                                100,
                                101,
                                70,
                                105,
                                108,
                                101,
                                83,
                                121,
                                115,
                                116,
                                101,
                                109,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_BackupDestObjectId() => new byte[] {
                                178,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                68,
                                101,
                                115,
                                116,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_BackupDestObjectPath() => new byte[] {
                                180,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                68,
                                101,
                                115,
                                116,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116,
                                80,
                                97,
                                116,
                                104};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_MaxFileSystemObjectBlockSize() => new byte[] {
                                188,
                                77,
                                97,
                                120,
                                70,
                                105,
                                108,
                                101,
                                83,
                                121,
                                115,
                                116,
                                101,
                                109,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116,
                                66,
                                108,
                                111,
                                99,
                                107,
                                83,
                                105,
                                122,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_BackupSourceList() => new byte[] {
                                176,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                83,
                                111,
                                117,
                                114,
                                99,
                                101,
                                76,
                                105,
                                115,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ExcludeExtensionList() => new byte[] {
                                180,
                                69,
                                120,
                                99,
                                108,
                                117,
                                100,
                                101,
                                69,
                                120,
                                116,
                                101,
                                110,
                                115,
                                105,
                                111,
                                110,
                                76,
                                105,
                                115,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_DiffDeleteTiming() => new byte[] {
                                176,
                                68,
                                105,
                                102,
                                102,
                                68,
                                101,
                                108,
                                101,
                                116,
                                101,
                                84,
                                105,
                                109,
                                105,
                                110,
                                103};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsConvertedOldTool() => new byte[] {
                                178,
                                73,
                                115,
                                67,
                                111,
                                110,
                                118,
                                101,
                                114,
                                116,
                                101,
                                100,
                                79,
                                108,
                                100,
                                84,
                                111,
                                111,
                                108};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.BackupSettingModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // Must equal the 18 pairs written below.
                            writer.WriteMapHeader(18);
                            writer.WriteRaw(GetSpan_IsInitialized());
                            writer.Write(value.IsInitialized);
                            writer.WriteRaw(GetSpan_IsEnableAutoBackup());
                            writer.Write(value.IsEnableAutoBackup);
                            writer.WriteRaw(GetSpan_AutoBackupTiming());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.AutoBackupTiming>().Serialize(ref writer, value.AutoBackupTiming, options);
                            writer.WriteRaw(GetSpan_IsEnableBackupTimingOnWeekList());
                            // The weekday flags are an IList<bool>. Their length is not checked on
                            // write or read.
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<bool>>().Serialize(ref writer, value.IsEnableBackupTimingOnWeekList, options);
                            writer.WriteRaw(GetSpan_IsEnableBackupPause());
                            writer.Write(value.IsEnableBackupPause);
                            writer.WriteRaw(GetSpan_BackupTimingTime());
                            formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Serialize(ref writer, value.BackupTimingTime, options);
                            writer.WriteRaw(GetSpan_BackupPauseTimingStartTime());
                            formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Serialize(ref writer, value.BackupPauseTimingStartTime, options);
                            writer.WriteRaw(GetSpan_BackupPauseTimingEndTime());
                            formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Serialize(ref writer, value.BackupPauseTimingEndTime, options);
                            writer.WriteRaw(GetSpan_IsEnableDiffCompareUpload());
                            writer.Write(value.IsEnableDiffCompareUpload);
                            writer.WriteRaw(GetSpan_IsEnableDiffCompareDelete());
                            writer.Write(value.IsEnableDiffCompareDelete);
                            writer.WriteRaw(GetSpan_CanBackupHideFileSystemObject());
                            writer.Write(value.CanBackupHideFileSystemObject);
                            writer.WriteRaw(GetSpan_BackupDestObjectId());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.BackupDestObjectId, options);
                            writer.WriteRaw(GetSpan_BackupDestObjectPath());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.BackupDestObjectPath, options);
                            writer.WriteRaw(GetSpan_MaxFileSystemObjectBlockSize());
                            // Written as given. The 1 to 10 range stated on the property is not
                            // enforced on write or read.
                            writer.Write(value.MaxFileSystemObjectBlockSize);
                            writer.WriteRaw(GetSpan_BackupSourceList());
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.BackupSourceModel>>().Serialize(ref writer, value.BackupSourceList, options);
                            writer.WriteRaw(GetSpan_ExcludeExtensionList());
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<string>>().Serialize(ref writer, value.ExcludeExtensionList, options);
                            writer.WriteRaw(GetSpan_DiffDeleteTiming());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.DiffDeleteTimingMode>().Serialize(ref writer, value.DiffDeleteTiming, options);
                            writer.WriteRaw(GetSpan_IsConvertedOldTool());
                            writer.Write(value.IsConvertedOldTool);
                        }
                        
                        public global::GalmeRen.Core.Models.BackupSettingModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.BackupSettingModel result = new global::GalmeRen.Core.Models.BackupSettingModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 13:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsInitialized().Slice(1))) {
                                            result.IsInitialized = reader.ReadBoolean();
                                            continue;
                                        }
                                        break;
                                    // Four 16-byte keys are each split into two packed integers.
                                    // The first one picks the branch.
                                    case 16: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7308327639765641540UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 7453010351984239988UL) {
                                                result.DiffDeleteTiming = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.DiffDeleteTimingMode>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7589814921641288002UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 7308613581525641581UL) {
                                                result.BackupTimingTime = formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7738135522718283073UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 7453010351984242805UL) {
                                                result.AutoBackupTiming = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Const.AutoBackupTiming>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 8021879010892144962UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 8391166307560813173UL) {
                                                result.BackupSourceList = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.BackupSourceModel>>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 18: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7297080945862205762UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_BackupDestObjectId().Slice(9))) {
                                                result.BackupDestObjectId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7308324465916867401UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsEnableAutoBackup().Slice(9))) {
                                                result.IsEnableAutoBackup = reader.ReadBoolean();
                                                continue;
                                            }
                                        }
                                        else if (key == 8243124909656732489UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsConvertedOldTool().Slice(9))) {
                                                result.IsConvertedOldTool = reader.ReadBoolean();
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 19:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsEnableBackupPause().Slice(1))) {
                                            result.IsEnableBackupPause = reader.ReadBoolean();
                                            continue;
                                        }
                                        break;
                                    case 20: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 5000513416757213253UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ExcludeExtensionList().Slice(9))) {
                                                result.ExcludeExtensionList = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<string>>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7297080945862205762UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_BackupDestObjectPath().Slice(9))) {
                                                result.BackupDestObjectPath = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 24:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_BackupPauseTimingEndTime().Slice(1))) {
                                            result.BackupPauseTimingEndTime = formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    // Both 25-byte keys share their first 16 bytes, so those are
                                    // checked once. The next 8 bytes pick Upload or Delete.
                                    case 25: {
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 7308324465916867401UL) {
                                            break;
                                        }
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 8101253639980869956UL) {
                                            break;
                                        }
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7020949573818741345UL) {
                                            // The last byte left is compared directly. This check
                                            // completes the match for the upload key.
                                            if (stringKey[0] == 100) {
                                                result.IsEnableDiffCompareUpload = reader.ReadBoolean();
                                                continue;
                                            }
                                        }
                                        else if (key == 8387229063242412641UL) {
                                            // The delete key differs from the upload key only in
                                            // its first 8-byte block and this last byte.
                                            if (stringKey[0] == 101) {
                                                result.IsEnableDiffCompareDelete = reader.ReadBoolean();
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 26:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_BackupPauseTimingStartTime().Slice(1))) {
                                            result.BackupPauseTimingStartTime = formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 28:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_MaxFileSystemObjectBlockSize().Slice(1))) {
                                            // Read as int32 with no range check.
                                            result.MaxFileSystemObjectBlockSize = reader.ReadInt32();
                                            continue;
                                        }
                                        break;
                                    case 29:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CanBackupHideFileSystemObject().Slice(1))) {
                                            result.CanBackupHideFileSystemObject = reader.ReadBoolean();
                                            continue;
                                        }
                                        break;
                                    case 30:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsEnableBackupTimingOnWeekList().Slice(1))) {
                                            result.IsEnableBackupTimingOnWeekList = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<bool>>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// One backup source folder, plus optional encrypted network drive credentials
                    /// stored as raw bytes.
                    /// </summary>
                    internal sealed class BackupSourceModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.BackupSourceModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_BackupSourceFolderFullPath() => new byte[] {
                                186,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                83,
                                111,
                                117,
                                114,
                                99,
                                101,
                                70,
                                111,
                                108,
                                100,
                                101,
                                114,
                                70,
                                117,
                                108,
                                108,
                                80,
                                97,
                                116,
                                104};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_NetworkDrivePhysicalPath() => new byte[] {
                                184,
                                78,
                                101,
                                116,
                                119,
                                111,
                                114,
                                107,
                                68,
                                114,
                                105,
                                118,
                                101,
                                80,
                                104,
                                121,
                                115,
                                105,
                                99,
                                97,
                                108,
                                80,
                                97,
                                116,
                                104};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CreatedAt() => new byte[] {
                                169,
                                67,
                                114,
                                101,
                                97,
                                116,
                                101,
                                100,
                                65,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ClientAutoBackupId() => new byte[] {
                                178,
                                67,
                                108,
                                105,
                                101,
                                110,
                                116,
                                65,
                                117,
                                116,
                                111,
                                66,
                                97,
                                99,
                                107,
                                117,
                                112,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ServerRootObjectId() => new byte[] {
                                178,
                                83,
                                101,
                                114,
                                118,
                                101,
                                114,
                                82,
                                111,
                                111,
                                116,
                                79,
                                98,
                                106,
                                101,
                                99,
                                116,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsNoAuthority() => new byte[] {
                                173,
                                73,
                                115,
                                78,
                                111,
                                65,
                                117,
                                116,
                                104,
                                111,
                                114,
                                105,
                                116,
                                121};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableDirectlyUnderTheFolder() => new byte[] {
                                190,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                68,
                                105,
                                114,
                                101,
                                99,
                                116,
                                108,
                                121,
                                85,
                                110,
                                100,
                                101,
                                114,
                                84,
                                104,
                                101,
                                70,
                                111,
                                108,
                                100,
                                101,
                                114};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_LastDiffCompareDeleteDate() => new byte[] {
                                185,
                                76,
                                97,
                                115,
                                116,
                                68,
                                105,
                                102,
                                102,
                                67,
                                111,
                                109,
                                112,
                                97,
                                114,
                                101,
                                68,
                                101,
                                108,
                                101,
                                116,
                                101,
                                68,
                                97,
                                116,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredNetworkDriveId() => new byte[] {
                                182,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                78,
                                101,
                                116,
                                119,
                                111,
                                114,
                                107,
                                68,
                                114,
                                105,
                                118,
                                101,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredNetworkDrivePassword() => new byte[] {
                                188,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                78,
                                101,
                                116,
                                119,
                                111,
                                114,
                                107,
                                68,
                                114,
                                105,
                                118,
                                101,
                                80,
                                97,
                                115,
                                115,
                                119,
                                111,
                                114,
                                100};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.BackupSourceModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // Must equal the 10 pairs written below.
                            writer.WriteMapHeader(10);
                            writer.WriteRaw(GetSpan_BackupSourceFolderFullPath());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.BackupSourceFolderFullPath, options);
                            writer.WriteRaw(GetSpan_NetworkDrivePhysicalPath());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.NetworkDrivePhysicalPath, options);
                            writer.WriteRaw(GetSpan_CreatedAt());
                            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.CreatedAt, options);
                            writer.WriteRaw(GetSpan_ClientAutoBackupId());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ClientAutoBackupId, options);
                            writer.WriteRaw(GetSpan_ServerRootObjectId());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ServerRootObjectId, options);
                            writer.WriteRaw(GetSpan_IsNoAuthority());
                            writer.Write(value.IsNoAuthority);
                            writer.WriteRaw(GetSpan_IsEnableDirectlyUnderTheFolder());
                            writer.Write(value.IsEnableDirectlyUnderTheFolder);
                            writer.WriteRaw(GetSpan_LastDiffCompareDeleteDate());
                            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.LastDiffCompareDeleteDate, options);
                            writer.WriteRaw(GetSpan_CipheredNetworkDriveId());
                            // byte[] is written as MessagePack binary. A null array is written as
                            // nil.
                            writer.Write(value.CipheredNetworkDriveId);
                            writer.WriteRaw(GetSpan_CipheredNetworkDrivePassword());
                            writer.Write(value.CipheredNetworkDrivePassword);
                        }
                        
                        public global::GalmeRen.Core.Models.BackupSourceModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.BackupSourceModel result = new global::GalmeRen.Core.Models.BackupSourceModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 9:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CreatedAt().Slice(1))) {
                                            result.CreatedAt = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 13:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsNoAuthority().Slice(1))) {
                                            result.IsNoAuthority = reader.ReadBoolean();
                                            continue;
                                        }
                                        break;
                                    // ServerRootObjectId and ClientAutoBackupId are both 18 bytes
                                    // long and are split by their first 8 bytes.
                                    case 18: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 8021599666404746579UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ServerRootObjectId().Slice(9))) {
                                                result.ServerRootObjectId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 8449162393420393539UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ClientAutoBackupId().Slice(9))) {
                                                result.ClientAutoBackupId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 22:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CipheredNetworkDriveId().Slice(1))) {
                                            // ReadBytes returns null for nil, and that null is
                                            // kept. Otherwise the bytes are copied into a new
                                            // array so they do not refer to the reader's buffer.
                                            result.CipheredNetworkDriveId = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        break;
                                    case 24:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_NetworkDrivePhysicalPath().Slice(1))) {
                                            result.NetworkDrivePhysicalPath = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 25:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_LastDiffCompareDeleteDate().Slice(1))) {
                                            result.LastDiffCompareDeleteDate = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 26:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_BackupSourceFolderFullPath().Slice(1))) {
                                            result.BackupSourceFolderFullPath = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 28:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CipheredNetworkDrivePassword().Slice(1))) {
                                            result.CipheredNetworkDrivePassword = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        break;
                                    case 30:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsEnableDirectlyUnderTheFolder().Slice(1))) {
                                            result.IsEnableDirectlyUnderTheFolder = reader.ReadBoolean();
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Encrypted per-account id pair. Both fields are binary and may be nil.
                    /// </summary>
                    internal sealed class CipheredAccountConnectSettingModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.CipheredAccountConnectSettingModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredLoggedInAccountId() => new byte[] {
                                185,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                76,
                                111,
                                103,
                                103,
                                101,
                                100,
                                73,
                                110,
                                65,
                                99,
                                99,
                                111,
                                117,
                                110,
                                116,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredTerminalAuthId() => new byte[] {
                                182,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                84,
                                101,
                                114,
                                109,
                                105,
                                110,
                                97,
                                108,
                                65,
                                117,
                                116,
                                104,
                                73,
                                100};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.CipheredAccountConnectSettingModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            // Two pairs follow. No resolver is needed because only binary values
                            // are written.
                            writer.WriteMapHeader(2);
                            writer.WriteRaw(GetSpan_CipheredLoggedInAccountId());
                            writer.Write(value.CipheredLoggedInAccountId);
                            writer.WriteRaw(GetSpan_CipheredTerminalAuthId());
                            writer.Write(value.CipheredTerminalAuthId);
                        }
                        
                        public global::GalmeRen.Core.Models.CipheredAccountConnectSettingModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.CipheredAccountConnectSettingModel result = new global::GalmeRen.Core.Models.CipheredAccountConnectSettingModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 25:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CipheredLoggedInAccountId().Slice(1))) {
                                            result.CipheredLoggedInAccountId = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        break;
                                    case 22:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CipheredTerminalAuthId().Slice(1))) {
                                            result.CipheredTerminalAuthId = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Proxy and protocol settings, plus the encrypted per-account entries.
                    /// </summary>
                    internal sealed class CipheredConnectSettingModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.CipheredConnectSettingModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ProxyUseType() => new byte[] {
                                172,
                                80,
                                114,
                                111,
                                120,
                                121,
                                85,
                                115,
                                101,
                                84,
                                121,
                                112,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredProxyAddress() => new byte[] {
                                180,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                80,
                                114,
                                111,
                                120,
                                121,
                                65,
                                100,
                                100,
                                114,
                                101,
                                115,
                                115};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ProxyPort() => new byte[] {
                                169,
                                80,
                                114,
                                111,
                                120,
                                121,
                                80,
                                111,
                                114,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredProxyUserName() => new byte[] {
                                181,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                80,
                                114,
                                111,
                                120,
                                121,
                                85,
                                115,
                                101,
                                114,
                                78,
                                97,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredProxyPassword() => new byte[] {
                                181,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                80,
                                114,
                                111,
                                120,
                                121,
                                80,
                                97,
                                115,
                                115,
                                119,
                                111,
                                114,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_Models() => new byte[] {
                                217,
                                35,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                65,
                                99,
                                99,
                                111,
                                117,
                                110,
                                116,
                                67,
                                111,
                                110,
                                110,
                                101,
                                99,
                                116,
                                83,
                                101,
                                116,
                                116,
                                105,
                                110,
                                103,
                                77,
                                111,
                                100,
                                101,
                                108,
                                115};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_InternetProtocol() => new byte[] {
                                176,
                                73,
                                110,
                                116,
                                101,
                                114,
                                110,
                                101,
                                116,
                                80,
                                114,
                                111,
                                116,
                                111,
                                99,
                                111,
                                108};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.CipheredConnectSettingModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            writer.WriteMapHeader(7);
                            writer.WriteRaw(GetSpan_ProxyUseType());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.API.Const.ProxyUseType>().Serialize(ref writer, value.ProxyUseType, options);
                            writer.WriteRaw(GetSpan_CipheredProxyAddress());
                            writer.Write(value.CipheredProxyAddress);
                            writer.WriteRaw(GetSpan_ProxyPort());
                            // The nullable port goes through the int? formatter, so null is
                            // written as nil and read back as null.
                            formatterResolver.GetFormatterWithVerify<int?>().Serialize(ref writer, value.ProxyPort, options);
                            writer.WriteRaw(GetSpan_CipheredProxyUserName());
                            writer.Write(value.CipheredProxyUserName);
                            writer.WriteRaw(GetSpan_CipheredProxyPassword());
                            writer.Write(value.CipheredProxyPassword);
                            writer.WriteRaw(GetSpan_Models());
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.CipheredAccountConnectSettingModel>>().Serialize(ref writer, value.Models, options);
                            writer.WriteRaw(GetSpan_InternetProtocol());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.API.Const.InternetProtocolType>().Serialize(ref writer, value.InternetProtocol, options);
                        }
                        
                        public global::GalmeRen.Core.Models.CipheredConnectSettingModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.CipheredConnectSettingModel result = new global::GalmeRen.Core.Models.CipheredConnectSettingModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 9:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ProxyPort().Slice(1))) {
                                            result.ProxyPort = formatterResolver.GetFormatterWithVerify<int?>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 12:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ProxyUseType().Slice(1))) {
                                            result.ProxyUseType = formatterResolver.GetFormatterWithVerify<global::GalmeRen.API.Const.ProxyUseType>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 16:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_InternetProtocol().Slice(1))) {
                                            result.InternetProtocol = formatterResolver.GetFormatterWithVerify<global::GalmeRen.API.Const.InternetProtocolType>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 20:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CipheredProxyAddress().Slice(1))) {
                                            result.CipheredProxyAddress = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        break;
                                    // The two credential keys share length 21 and their first 8
                                    // bytes, so those are checked once before splitting.
                                    case 21: {
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 7234314156310030659UL) {
                                            break;
                                        }
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7310280600352420432UL) {
                                            // The last 5 bytes tell the user-name key apart from
                                            // the password key, after the two shared 8-byte
                                            // blocks.
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 435626790514UL) {
                                                result.CipheredProxyUserName = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                                continue;
                                            }
                                        }
                                        else if (key == 8314014869744480848UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 431416637299UL) {
                                                result.CipheredProxyPassword = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 35:
                                        // Slice(2) is used because this long key has a two-byte
                                        // header.
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_Models().Slice(2))) {
                                            result.Models = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<global::GalmeRen.Core.Models.CipheredAccountConnectSettingModel>>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Encrypted login id and password, each binary or nil.
                    /// </summary>
                    internal sealed class CipheredLoginSettingModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.CipheredLoginSettingModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredLoginId() => new byte[] {
                                175,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                76,
                                111,
                                103,
                                105,
                                110,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredPassword() => new byte[] {
                                176,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                80,
                                97,
                                115,
                                115,
                                119,
                                111,
                                114,
                                100};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.CipheredLoginSettingModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            writer.WriteMapHeader(2);
                            writer.WriteRaw(GetSpan_CipheredLoginId());
                            writer.Write(value.CipheredLoginId);
                            writer.WriteRaw(GetSpan_CipheredPassword());
                            writer.Write(value.CipheredPassword);
                        }
                        
                        public global::GalmeRen.Core.Models.CipheredLoginSettingModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.CipheredLoginSettingModel result = new global::GalmeRen.Core.Models.CipheredLoginSettingModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 15:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CipheredLoginId().Slice(1))) {
                                            result.CipheredLoginId = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        break;
                                    case 16:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CipheredPassword().Slice(1))) {
                                            result.CipheredPassword = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Mail notification settings. Their defaults apply when a key is missing, for
                    /// example usage notify on and mail notify off.
                    /// </summary>
                    internal sealed class CipheredNotifySettingModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.CipheredNotifySettingModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableUsageNotify() => new byte[] {
                                179,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                85,
                                115,
                                97,
                                103,
                                101,
                                78,
                                111,
                                116,
                                105,
                                102,
                                121};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableMailNotify() => new byte[] {
                                178,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                77,
                                97,
                                105,
                                108,
                                78,
                                111,
                                116,
                                105,
                                102,
                                121};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_MailNotifyType() => new byte[] {
                                174,
                                77,
                                97,
                                105,
                                108,
                                78,
                                111,
                                116,
                                105,
                                102,
                                121,
                                84,
                                121,
                                112,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredServerName() => new byte[] {
                                178,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                83,
                                101,
                                114,
                                118,
                                101,
                                114,
                                78,
                                97,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredUserName() => new byte[] {
                                176,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                85,
                                115,
                                101,
                                114,
                                78,
                                97,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredPassword() => new byte[] {
                                176,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                80,
                                97,
                                115,
                                115,
                                119,
                                111,
                                114,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredSendFromAddress() => new byte[] {
                                183,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                83,
                                101,
                                110,
                                100,
                                70,
                                114,
                                111,
                                109,
                                65,
                                100,
                                100,
                                114,
                                101,
                                115,
                                115};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredSendToAddress1() => new byte[] {
                                182,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                83,
                                101,
                                110,
                                100,
                                84,
                                111,
                                65,
                                100,
                                100,
                                114,
                                101,
                                115,
                                115,
                                49};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_CipheredSendToAddress2() => new byte[] {
                                182,
                                67,
                                105,
                                112,
                                104,
                                101,
                                114,
                                101,
                                100,
                                83,
                                101,
                                110,
                                100,
                                84,
                                111,
                                65,
                                100,
                                100,
                                114,
                                101,
                                115,
                                115,
                                50};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_Port() => new byte[] {
                                164,
                                80,
                                111,
                                114,
                                116};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableSsl() => new byte[] {
                                171,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                83,
                                115,
                                108};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_DoNotRedisplays() => new byte[] {
                                175,
                                68,
                                111,
                                78,
                                111,
                                116,
                                82,
                                101,
                                100,
                                105,
                                115,
                                112,
                                108,
                                97,
                                121,
                                115};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_DoNotRedisplayCapacityWarningDate() => new byte[] {
                                217,
                                33,
                                68,
                                111,
                                78,
                                111,
                                116,
                                82,
                                101,
                                100,
                                105,
                                115,
                                112,
                                108,
                                97,
                                121,
                                67,
                                97,
                                112,
                                97,
                                99,
                                105,
                                116,
                                121,
                                87,
                                97,
                                114,
                                110,
                                105,
                                110,
                                103,
                                68,
                                97,
                                116,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_DoNotRedisplayUsageNotifyDate() => new byte[] {
                                189,
                                68,
                                111,
                                78,
                                111,
                                116,
                                82,
                                101,
                                100,
                                105,
                                115,
                                112,
                                108,
                                97,
                                121,
                                85,
                                115,
                                97,
                                103,
                                101,
                                78,
                                111,
                                116,
                                105,
                                102,
                                121,
                                68,
                                97,
                                116,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableSend() => new byte[] {
                                172,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                83,
                                101,
                                110,
                                100};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.CipheredNotifySettingModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            // Must equal the 15 pairs written below.
                            writer.WriteMapHeader(15);
                            writer.WriteRaw(GetSpan_IsEnableUsageNotify());
                            writer.Write(value.IsEnableUsageNotify);
                            writer.WriteRaw(GetSpan_IsEnableMailNotify());
                            writer.Write(value.IsEnableMailNotify);
                            writer.WriteRaw(GetSpan_MailNotifyType());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Models.MailNotifyType>().Serialize(ref writer, value.MailNotifyType, options);
                            writer.WriteRaw(GetSpan_CipheredServerName());
                            writer.Write(value.CipheredServerName);
                            writer.WriteRaw(GetSpan_CipheredUserName());
                            writer.Write(value.CipheredUserName);
                            writer.WriteRaw(GetSpan_CipheredPassword());
                            writer.Write(value.CipheredPassword);
                            writer.WriteRaw(GetSpan_CipheredSendFromAddress());
                            writer.Write(value.CipheredSendFromAddress);
                            writer.WriteRaw(GetSpan_CipheredSendToAddress1());
                            writer.Write(value.CipheredSendToAddress1);
                            writer.WriteRaw(GetSpan_CipheredSendToAddress2());
                            writer.Write(value.CipheredSendToAddress2);
                            writer.WriteRaw(GetSpan_Port());
                            formatterResolver.GetFormatterWithVerify<int?>().Serialize(ref writer, value.Port, options);
                            writer.WriteRaw(GetSpan_IsEnableSsl());
                            writer.Write(value.IsEnableSsl);
                            writer.WriteRaw(GetSpan_DoNotRedisplays());
                            // A list of ints. Their meaning is defined outside this formatter.
                            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<int>>().Serialize(ref writer, value.DoNotRedisplays, options);
                            writer.WriteRaw(GetSpan_DoNotRedisplayCapacityWarningDate());
                            // Stored as TimeSpan even though the property name speaks of a date.
                            formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Serialize(ref writer, value.DoNotRedisplayCapacityWarningDate, options);
                            writer.WriteRaw(GetSpan_DoNotRedisplayUsageNotifyDate());
                            formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Serialize(ref writer, value.DoNotRedisplayUsageNotifyDate, options);
                            writer.WriteRaw(GetSpan_IsEnableSend());
                            formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Models.SendStatus>().Serialize(ref writer, value.IsEnableSend, options);
                        }
                        
                        public global::GalmeRen.Core.Models.CipheredNotifySettingModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.CipheredNotifySettingModel result = new global::GalmeRen.Core.Models.CipheredNotifySettingModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 4:
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 1953656656UL) {
                                            result.Port = formatterResolver.GetFormatterWithVerify<int?>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 11:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsEnableSsl().Slice(1))) {
                                            result.IsEnableSsl = reader.ReadBoolean();
                                            continue;
                                        }
                                        break;
                                    case 12:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsEnableSend().Slice(1))) {
                                            result.IsEnableSend = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Models.SendStatus>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 14:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_MailNotifyType().Slice(1))) {
                                            result.MailNotifyType = formatterResolver.GetFormatterWithVerify<global::GalmeRen.Core.Models.MailNotifyType>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 15:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_DoNotRedisplays().Slice(1))) {
                                            result.DoNotRedisplays = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.IList<int>>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    // Both 16-byte binary keys share their first 8 bytes, which
                                    // are checked once. The last 8 bytes tell them apart.
                                    case 16: {
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 7234314156310030659UL) {
                                            break;
                                        }
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7237970109966541136UL) {
                                            result.CipheredPassword = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        if (key == 7308604759846777685UL) {
                                            result.CipheredUserName = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        break;
                                    }
                                    case 18: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7234314156310030659UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CipheredServerName().Slice(9))) {
                                                result.CipheredServerName = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                                continue;
                                            }
                                        }
                                        else if (key == 7308324465916867401UL) {
                                            if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsEnableMailNotify().Slice(9))) {
                                                result.IsEnableMailNotify = reader.ReadBoolean();
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    case 19:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsEnableUsageNotify().Slice(1))) {
                                            result.IsEnableUsageNotify = reader.ReadBoolean();
                                            continue;
                                        }
                                        break;
                                    // The two recipient keys share 16 bytes and differ only in the
                                    // packed final 6 bytes.
                                    case 22: {
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 7234314156310030659UL) {
                                            break;
                                        }
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 7224177685531878739UL) {
                                            break;
                                        }
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 54371927028324UL) {
                                            result.CipheredSendToAddress1 = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        if (key == 55471438656100UL) {
                                            result.CipheredSendToAddress2 = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        break;
                                    }
                                    case 23:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_CipheredSendFromAddress().Slice(1))) {
                                            result.CipheredSendFromAddress = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                                            continue;
                                        }
                                        break;
                                    case 29:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_DoNotRedisplayUsageNotifyDate().Slice(1))) {
                                            result.DoNotRedisplayUsageNotifyDate = formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    case 33:
                                        // Slice(2) is used because this key takes a two-byte
                                        // header.
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_DoNotRedisplayCapacityWarningDate().Slice(2))) {
                                            result.DoNotRedisplayCapacityWarningDate = formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Eleven string settings. A missing key keeps the empty-string default.
                    /// </summary>
                    internal sealed class CompanySettingModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.CompanySettingModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_OemCompanyCode() => new byte[] {
                                174,
                                79,
                                101,
                                109,
                                67,
                                111,
                                109,
                                112,
                                97,
                                110,
                                121,
                                67,
                                111,
                                100,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_OemCompanyId() => new byte[] {
                                172,
                                79,
                                101,
                                109,
                                67,
                                111,
                                109,
                                112,
                                97,
                                110,
                                121,
                                73,
                                100};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_OemServiceName() => new byte[] {
                                174,
                                79,
                                101,
                                109,
                                83,
                                101,
                                114,
                                118,
                                105,
                                99,
                                101,
                                78,
                                97,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ReminderUrlIpv4() => new byte[] {
                                175,
                                82,
                                101,
                                109,
                                105,
                                110,
                                100,
                                101,
                                114,
                                85,
                                114,
                                108,
                                73,
                                112,
                                118,
                                52};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ReminderUrlIpv6() => new byte[] {
                                175,
                                82,
                                101,
                                109,
                                105,
                                110,
                                100,
                                101,
                                114,
                                85,
                                114,
                                108,
                                73,
                                112,
                                118,
                                54};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_AdminUrlIpv4() => new byte[] {
                                172,
                                65,
                                100,
                                109,
                                105,
                                110,
                                85,
                                114,
                                108,
                                73,
                                112,
                                118,
                                52};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_AdminUrlIpv6() => new byte[] {
                                172,
                                65,
                                100,
                                109,
                                105,
                                110,
                                85,
                                114,
                                108,
                                73,
                                112,
                                118,
                                54};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_OemCompanyName() => new byte[] {
                                174,
                                79,
                                101,
                                109,
                                67,
                                111,
                                109,
                                112,
                                97,
                                110,
                                121,
                                78,
                                97,
                                109,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ToolGuideLink() => new byte[] {
                                173,
                                84,
                                111,
                                111,
                                108,
                                71,
                                117,
                                105,
                                100,
                                101,
                                76,
                                105,
                                110,
                                107};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ServiceIntroLink() => new byte[] {
                                176,
                                83,
                                101,
                                114,
                                118,
                                105,
                                99,
                                101,
                                73,
                                110,
                                116,
                                114,
                                111,
                                76,
                                105,
                                110,
                                107};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_ToolGuidePdf() => new byte[] {
                                172,
                                84,
                                111,
                                111,
                                108,
                                71,
                                117,
                                105,
                                100,
                                101,
                                80,
                                100,
                                102};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.CompanySettingModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            writer.WriteMapHeader(11);
                            writer.WriteRaw(GetSpan_OemCompanyCode());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.OemCompanyCode, options);
                            writer.WriteRaw(GetSpan_OemCompanyId());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.OemCompanyId, options);
                            writer.WriteRaw(GetSpan_OemServiceName());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.OemServiceName, options);
                            writer.WriteRaw(GetSpan_ReminderUrlIpv4());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ReminderUrlIpv4, options);
                            writer.WriteRaw(GetSpan_ReminderUrlIpv6());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ReminderUrlIpv6, options);
                            writer.WriteRaw(GetSpan_AdminUrlIpv4());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.AdminUrlIpv4, options);
                            writer.WriteRaw(GetSpan_AdminUrlIpv6());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.AdminUrlIpv6, options);
                            writer.WriteRaw(GetSpan_OemCompanyName());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.OemCompanyName, options);
                            writer.WriteRaw(GetSpan_ToolGuideLink());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ToolGuideLink, options);
                            writer.WriteRaw(GetSpan_ServiceIntroLink());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ServiceIntroLink, options);
                            writer.WriteRaw(GetSpan_ToolGuidePdf());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ToolGuidePdf, options);
                        }
                        
                        public global::GalmeRen.Core.Models.CompanySettingModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.CompanySettingModel result = new global::GalmeRen.Core.Models.CompanySettingModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    // OemCompanyCode and OemCompanyName share their first 8 bytes.
                                    // The remaining 6 bytes decide between them.
                                    case 14: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7021232143710643535UL) {
                                            ulong restKey = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                            if (restKey == 111482037827950UL) {
                                                result.OemCompanyCode = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                            if (restKey == 111520458373486UL) {
                                                result.OemCompanyName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7599387200751232335UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 111520458368355UL) {
                                                result.OemServiceName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    // Three 12-byte keys. The AdminUrl pair shares a prefix and is
                                    // split by the last 4 bytes.
                                    case 12: {
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 7021232143710643535UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 1682536814UL) {
                                                result.OemCompanyId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7235443225969782612UL) {
                                            if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 1717850213UL) {
                                                result.ToolGuidePdf = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        else if (key == 7814402236144772161UL) {
                                            ulong restKey = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                            if (restKey == 880177225UL) {
                                                result.AdminUrlIpv4 = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                            if (restKey == 913731657UL) {
                                                result.AdminUrlIpv6 = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                continue;
                                            }
                                        }
                                        break;
                                    }
                                    // Both reminder URL keys share their first 8 bytes. The packed
                                    // remainder selects IPv4 or IPv6.
                                    case 15: {
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 8243105118349518162UL) {
                                            break;
                                        }
                                        ulong key = global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey);
                                        if (key == 14766923429212757UL) {
                                            result.ReminderUrlIpv4 = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        if (key == 15329873382634069UL) {
                                            result.ReminderUrlIpv6 = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    }
                                    case 13:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ToolGuideLink().Slice(1))) {
                                            result.ToolGuideLink = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                    // A second length-16 case is not possible in C#. This is the
                                    // 16 case of this formatter, separate from the 14 and 15 cases
                                    // above.
                                    case 16:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_ServiceIntroLink().Slice(1))) {
                                            result.ServiceIntroLink = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// A single int port. A missing key leaves it at 0.
                    /// </summary>
                    internal sealed class GrpcSettingModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.GrpcSettingModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_Port() => new byte[] {
                                164,
                                80,
                                111,
                                114,
                                116};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.GrpcSettingModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            writer.WriteMapHeader(1);
                            writer.WriteRaw(GetSpan_Port());
                            writer.Write(value.Port);
                        }
                        
                        public global::GalmeRen.Core.Models.GrpcSettingModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.GrpcSettingModel result = new global::GalmeRen.Core.Models.GrpcSettingModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 4:
                                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 1953656656UL) {
                                            result.Port = reader.ReadInt32();
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Only the company code. It has no initializer, so a missing key leaves it
                    /// null.
                    /// </summary>
                    internal sealed class OEMCompanyModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.OEMCompanyModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_OemCompanyCode() => new byte[] {
                                174,
                                79,
                                101,
                                109,
                                67,
                                111,
                                109,
                                112,
                                97,
                                110,
                                121,
                                67,
                                111,
                                100,
                                101};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.OEMCompanyModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            writer.WriteMapHeader(1);
                            writer.WriteRaw(GetSpan_OemCompanyCode());
                            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.OemCompanyCode, options);
                        }
                        
                        public global::GalmeRen.Core.Models.OEMCompanyModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.OEMCompanyModel result = new global::GalmeRen.Core.Models.OEMCompanyModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 14:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_OemCompanyCode().Slice(1))) {
                                            result.OemCompanyCode = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                    
                    /// <summary>
                    /// Two tool flags. Missing keys keep the defaults, auto update on and debug log
                    /// off.
                    /// </summary>
                    internal sealed class ToolSettingModelFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Models.ToolSettingModel> {
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableAutoUpdate() => new byte[] {
                                178,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                65,
                                117,
                                116,
                                111,
                                85,
                                112,
                                100,
                                97,
                                116,
                                101};
                        
                        private static global::System.ReadOnlySpan<byte> GetSpan_IsEnableDebugLog() => new byte[] {
                                176,
                                73,
                                115,
                                69,
                                110,
                                97,
                                98,
                                108,
                                101,
                                68,
                                101,
                                98,
                                117,
                                103,
                                76,
                                111,
                                103};
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Models.ToolSettingModel value, global::MessagePack.MessagePackSerializerOptions options) {
                            if ((value == null)) {
                                writer.WriteNil();
                                return;
                            }
                            writer.WriteMapHeader(2);
                            writer.WriteRaw(GetSpan_IsEnableAutoUpdate());
                            writer.Write(value.IsEnableAutoUpdate);
                            writer.WriteRaw(GetSpan_IsEnableDebugLog());
                            writer.Write(value.IsEnableDebugLog);
                        }
                        
                        public global::GalmeRen.Core.Models.ToolSettingModel Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            if (reader.TryReadNil()) {
                                return null;
                            }
                            options.Security.DepthStep(ref reader);
                            int length = reader.ReadMapHeader();
                            global::GalmeRen.Core.Models.ToolSettingModel result = new global::GalmeRen.Core.Models.ToolSettingModel();
                            
                            for (int i = 0; (i < length); i++) {
                                ReadOnlySpan<byte> stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                                switch (stringKey.Length) {
                                    case 18:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsEnableAutoUpdate().Slice(1))) {
                                            result.IsEnableAutoUpdate = reader.ReadBoolean();
                                            continue;
                                        }
                                        break;
                                    case 16:
                                        if (global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsEnableDebugLog().Slice(1))) {
                                            result.IsEnableDebugLog = reader.ReadBoolean();
                                            continue;
                                        }
                                        break;
                                }
                                reader.Skip();
                            }
                            
                            reader.Depth--;
                            return result;
                        }
                    }
                }
                
                internal class Const {
                    
                    /// <summary>
                    /// Stored as its int value. The enum member order fixes the stored numbers.
                    /// </summary>
                    internal sealed class AutoBackupExecModeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Const.AutoBackupExecMode> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Const.AutoBackupExecMode value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        public global::GalmeRen.Core.Const.AutoBackupExecMode Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.Core.Const.AutoBackupExecMode)(reader.ReadInt32()));
                        }
                    }
                    
                    internal sealed class AutoBackupTimingFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Const.AutoBackupTiming> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Const.AutoBackupTiming value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        public global::GalmeRen.Core.Const.AutoBackupTiming Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.Core.Const.AutoBackupTiming)(reader.ReadInt32()));
                        }
                    }
                    
                    internal sealed class BackupDetailErrorStatusFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Const.BackupDetailErrorStatus> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Const.BackupDetailErrorStatus value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        public global::GalmeRen.Core.Const.BackupDetailErrorStatus Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.Core.Const.BackupDetailErrorStatus)(reader.ReadInt32()));
                        }
                    }
                    
                    internal sealed class BackupDetailStatusFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Const.BackupDetailStatus> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Const.BackupDetailStatus value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        public global::GalmeRen.Core.Const.BackupDetailStatus Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.Core.Const.BackupDetailStatus)(reader.ReadInt32()));
                        }
                    }
                    
                    internal sealed class BackupHistoryErrorStatusFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Const.BackupHistoryErrorStatus> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Const.BackupHistoryErrorStatus value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        public global::GalmeRen.Core.Const.BackupHistoryErrorStatus Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.Core.Const.BackupHistoryErrorStatus)(reader.ReadInt32()));
                        }
                    }
                    
                    internal sealed class BackupHistoryStatusFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Const.BackupHistoryStatus> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Const.BackupHistoryStatus value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        public global::GalmeRen.Core.Const.BackupHistoryStatus Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.Core.Const.BackupHistoryStatus)(reader.ReadInt32()));
                        }
                    }
                    
                    internal sealed class DiffDeleteTimingModeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.Core.Const.DiffDeleteTimingMode> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.Core.Const.DiffDeleteTimingMode value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        public global::GalmeRen.Core.Const.DiffDeleteTimingMode Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.Core.Const.DiffDeleteTimingMode)(reader.ReadInt32()));
                        }
                    }
                }
            }
            
            internal class API {
                
                internal class Const {
                    
                    internal sealed class InternetProtocolTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.API.Const.InternetProtocolType> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.API.Const.InternetProtocolType value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        /// <summary>
                        /// Any int is accepted on read, including values outside the named members.
                        /// </summary>
                        public global::GalmeRen.API.Const.InternetProtocolType Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.API.Const.InternetProtocolType)(reader.ReadInt32()));
                        }
                    }
                    
                    internal sealed class ProxyUseTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GalmeRen.API.Const.ProxyUseType> {
                        
                        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::GalmeRen.API.Const.ProxyUseType value, global::MessagePack.MessagePackSerializerOptions options) {
                            writer.Write(((int)(value)));
                        }
                        
                        public global::GalmeRen.API.Const.ProxyUseType Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options) {
                            return ((global::GalmeRen.API.Const.ProxyUseType)(reader.ReadInt32()));
                        }
                    }
                }
            }
        }
    }
}
