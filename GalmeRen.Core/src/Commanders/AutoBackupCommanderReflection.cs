#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace GalmeRen.Core.Commanders {

  /// <summary>Holder for reflection information generated from Commanders/AutoBackupCommander.proto</summary>
  public static partial class AutoBackupCommanderReflection {

    #region Descriptor
    /// <summary>File descriptor for Commanders/AutoBackupCommander.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the descriptor stored by the static constructor. C# runs that constructor before
      // the first access to any static member, so callers never see the field before it is
      // assigned. If the constructor throws, this access and every later one raises
      // TypeInitializationException instead of returning a value.
      get { return descriptor; }
    }
    /// <summary>
    /// Only the static constructor writes this field, and only the Descriptor property reads it. It
    /// stays null until the constructor has finished, and nothing reassigns it afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs at most once per application domain. The runtime lets one thread run it while any other
    /// thread touching this class waits, so the descriptor is built a single time even when several
    /// threads reach it first together. Decoding the bytes has to come before building the
    /// descriptor, because the build step reads those bytes.
    /// </summary>
    static AutoBackupCommanderReflection() {
      // The pieces are joined in the order listed before decoding. Adding, dropping or reordering
      // a piece changes the bytes, so the descriptor either fails to parse or no longer lines up
      // with the type table below. Convert.FromBase64String throws FormatException on malformed
      // text, and that surfaces as a failure to initialise this class. The decoded bytes must stay
      // consistent with the enums, messages and property names listed in the call that follows.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiRDb21tYW5kZXJzL0F1dG9CYWNrdXBDb21tYW5kZXIucHJvdG8aG2dvb2ds",
            "ZS9wcm90b2J1Zi9lbXB0eS5wcm90byKGAwoZQXV0b0JhY2t1cENvbW1hbmRl",
            "clJlc3VsdBISCgpJc0FjY2VwdGVkGAEgASgIEksKCUVycm9yQ29kZRgCIAEo",
            "DjI4LkF1dG9CYWNrdXBDb21tYW5kZXJSZXN1bHQuQXV0b0JhY2t1cE1hbnVh",
            "bEV4ZWNFcnJvckNvZGUihwIKHUF1dG9CYWNrdXBNYW51YWxFeGVjRXJyb3JD",
            "b2RlEggKBE5vbmUQABIUChBTZXR0aW5nRmlsZUZyYXVkEAESHQoZQWxyZWFk",
            "eVJ1bm5naW5nQXV0b0JhY2t1cBACEiUKIU5vdEV4aXN0UmVxdWVzdENsaWVu",
            "dEF1dG9CYWNrdXBJZBADEhsKF0lzTm90UnVubmdpbmdBdXRvQmFja3VwEAQS",
            "GQoVSXNOb3RQYXVzZWRBdXRvQmFja3VwEAUSEwoPQWxyZWFkeVVwZGF0aW5n",
            "EAYSGAoUQWxyZWFkeURlbGV0aW5nSXRlbXMQBxIZChVBbHJlYWR5UmVzdG9y",
            "aW5nSXRlbXMQCCKPAQoaRWFjaEF1dG9CYWNrdXBTdGF0dXNSZXN1bHQSKQoG",
            "U3RhdHVzGAEgASgOMhkuRWFjaEF1dG9CYWNrdXBTdGF0dXNDb2RlEhQKDE1h",
            "eEZpbGVDb3VudBgCIAEoAxIYChBDdXJyZW50RmlsZUNvdW50GAMgASgDEhYK",
            "DlJldHJ5RmlsZUNvdW50GAQgASgDIjgKEE5vdGlmeUxpc3RSZXN1bHQSJAoN",
            "Tm90aWZ5UmVzdWx0cxgBIAMoCzINLk5vdGlmeVJlc3VsdCKjAQoMTm90aWZ5",
            "UmVzdWx0EhUKDUVudW1NZXNzYWdlSWQYASABKAMSNQoMRXh0ZXJuYWxEYXRh",
            "GAIgAygLMh8uTm90aWZ5UmVzdWx0LkV4dGVybmFsRGF0YUVudHJ5EhAKCERh",
            "dGVUaW1lGAMgASgJGjMKEUV4dGVybmFsRGF0YUVudHJ5EgsKA2tleRgBIAEo",
            "CRINCgV2YWx1ZRgCIAEoCToCOAEiRwoVQmFja3VwRXJyb3JMaXN0UmVzdWx0",
            "Ei4KEkJhY2t1cEVycm9yUmVzdWx0cxgBIAMoCzISLkJhY2t1cEVycm9yUmVz",
            "dWx0IkUKEUJhY2t1cEVycm9yUmVzdWx0EhQKDEF1dG9CYWNrdXBJZBgBIAEo",
            "CRIaChJJc0NhcGFjaXR5U2hvcnRhZ2UYAiABKAgiKwoQQ29ycmVjdGlvblJl",
            "c3VsdBIXCg9Db3JyZWN0aW9uQ291bnQYASABKAMiqgIKHUN1cnJlbnRBdXRv",
            "QmFja3VwRGV0YWlsUmVzdWx0EikKBlN0YXR1cxgBIAEoDjIZLkVhY2hBdXRv",
            "QmFja3VwU3RhdHVzQ29kZRIWCg5NYXhPYmplY3RDb3VudBgCIAEoAxIaChJD",
            "dXJyZW50T2JqZWN0Q291bnQYAyABKAMSKgoiQ3VycmVudEV4ZWN1dGluZ0Ns",
            "aWVudEF1dG9CYWNrdXBJZBgEIAEoCRIcChRDdXJyZW50RXhlY3V0aW5nTmFt",
            "ZRgFIAEoCRIoCiBDdXJyZW50RXhlY3V0ZWRCYWNrdXBUYXJnZXRDb3VudBgG",
            "IAEoAxIcChRNYXhCYWNrdXBUYXJnZXRDb3VudBgHIAEoAxIYChBSZXRyeU9i",
            "amVjdENvdW50GAggASgDIisKDU1hbnVhbFJlcXVlc3QSGgoSQ2xpZW50QXV0",
            "b0JhY2t1cElkGAEgASgJImoKE05ldHdvcmtEcml2ZVJlcXVlc3QSIAoYTmV0",
            "d29ya0RyaXZlUGh5c2ljYWxQYXRoGAEgASgJEgoKAklkGAIgASgJEhAKCFBh",
            "c3N3b3JkGAMgASgJEhMKC0RyaXZlTGV0dGVyGAQgASgJIkAKEEltYWdlQXV0",
            "aFJlcXVlc3QSDwoHSW1hZ2VJZBgBIAEoCRIbChNJbWFnZUF1dGhlbnRpY2F0",
            "aW9uGAIgASgJIlkKG0RlbGV0ZUZpbGVGb2xkZXJMaXN0UmVxdWVzdBI6ChhE",
            "ZWxldGVGaWxlRm9sZGVyUmVxdWVzdHMYASADKAsyGC5EZWxldGVGaWxlRm9s",
            "ZGVyUmVxdWVzdCJkChdEZWxldGVGaWxlRm9sZGVyUmVxdWVzdBIQCghPYmpl",
            "Y3RJZBgBIAEoCRISCgpPYmplY3ROYW1lGAIgASgJEiMKCk9iamVjdFR5cGUY",
            "AyABKA4yDy5FbnVtT2JqZWN0VHlwZSIkCg9Jc1N1Y2Nlc3NSZXN1bHQSEQoJ",
            "SXNTdWNjZXNzGAEgASgIIjgKDExvZ291dFJlc3VsdBIRCglJc1N1Y2Nlc3MY",
            "ASABKAgSFQoNWEZCU0Vycm9yQ29kZRgCIAEoAyJAChtDaGVja0JhY2t1cE9u",
            "U2xlZXBpbmdSZXN1bHQSIQoZSGFzTm90RXhlY3V0ZWREdXJpbmdTbGVlcBgB",
            "IAEoCCI7CiZDaGVja0F1dG9CYWNrdXBIaXN0b3J5Q29ycmVjdGlvblJlc3Vs",
            "dBIRCglJc1J1bm5pbmcYASABKAgiKgoKRmlsZUl0ZW1JRBIQCghJc0ZvbGRl",
            "chgBIAEoCBIKCgJJRBgCIAEoCSJMCglGaWxlSXRlbXMSHAoIQXJlYVR5cGUY",
            "ASABKA4yCi5BcmVhVHlwZXMSIQoMRmlsZUl0ZW1MaXN0GAIgAygLMgsuRmls",
            "ZUl0ZW1JRCL5AQoLUmVzdG9yZUluZm8SEgoKVGFyZ2V0RGF0ZRgBIAEoCRIQ",
            "CghPYmplY3RJZBgCIAEoCRISCgpPYmplY3ROYW1lGAMgASgJEhYKDkRlc3RG",
            "b2xkZXJQYXRoGAQgASgJEhgKEFNvdXJjZUZvbGRlclBhdGgYBSABKAkSHQoV",
            "RGVzdE5ldHdvcmtGb2xkZXJQYXRoGAYgASgJEh8KF05ldHdvcmtEcml2ZURy",
            "aXZlTGV0dGVyGAcgASgJEhsKE0Rlc3ROZXR3b3JrRm9sZGVySWQYCCABKAkS",
            "IQoZRGVzdE5ldHdvcmtGb2xkZXJQYXNzd29yZBgJIAEoCSIsChZQcm9jZXNz",
            "RmlsZUl0ZW1zUmVzdWx0EhIKCklzQWNjZXB0ZWQYASABKAgiTAoRRm9sZGVy",
            "TGlzdFJlcXVlc3QSGwoGU3RyYWdlGAEgASgOMgsuU3RyYWdlVHlwZRIaChJD",
            "bGllbnRBdXRvQmFja3VwSWQYAiABKAkixgIKEEZvbGRlckxpc3RSZXN1bHQS",
            "EgoKSXNBY2NlcHRlZBgBIAEoCBI9CglFcnJvckNvZGUYAiABKA4yKi5Gb2xk",
            "ZXJMaXN0UmVzdWx0LkZldGNoRm9sZGVyTGlzdEVycm9yQ29kZRIkCg1Gb2xk",
            "ZXJSZXN1bHRzGAMgAygLMg0uRm9sZGVyUmVzdWx0IrgBChhGZXRjaEZvbGRl",
            "ckxpc3RFcnJvckNvZGUSCAoETm9uZRAAEhQKEFNldHRpbmdGaWxlRnJhdWQQ",
            "ARIdChlBbHJlYWR5UnVubmdpbmdBdXRvQmFja3VwEAISJQohTm90RXhpc3RS",
            "ZXF1ZXN0Q2xpZW50QXV0b0JhY2t1cElkEAMSGwoXSXNOb3RSdW5uZ2luZ0F1",
            "dG9CYWNrdXAQBBIZChVJc05vdFBhdXNlZEF1dG9CYWNrdXAQBSKGAQoMRm9s",
            "ZGVyUmVzdWx0EhAKCEZvbGRlcklkGAEgASgDEjEKCkZvbGRlckRhdGEYAiAD",
            "KAsyHS5Gb2xkZXJSZXN1bHQuRm9sZGVyRGF0YUVudHJ5GjEKD0ZvbGRlckRh",
            "dGFFbnRyeRILCgNrZXkYASABKAkSDQoFdmFsdWUYAiABKAk6AjgBIrcCChND",
            "dXJyZW50RGVsZXRlUmVzdWx0EjkKBlN0YXR1cxgBIAEoDjIpLkN1cnJlbnRE",
            "ZWxldGVSZXN1bHQuRW51bURlbGV0ZVN0YXR1c0NvZGUSHAoUQ3VycmVudEV4",
            "ZWN1dGluZ05hbWUYAiABKAkSIgoaQ3VycmVudERlbGV0ZWRGYWlsdXJlQ291",
            "bnQYAyABKAMSIgoaQ3VycmVudERlbGV0ZWRTdWNjZXNzQ291bnQYBCABKAMS",
            "IgoaQ3VycmVudEV4ZWN1dGVkRGVsZXRlQ291bnQYBSABKAMSHQoVTWF4RGVs",
            "ZXRlZFRhcmdldENvdW50GAYgASgDIjwKFEVudW1EZWxldGVTdGF0dXNDb2Rl",
            "EggKBE5vbmUQABINCglQcmVwYXJpbmcQARILCgdSdW5uaW5nEAIiRwoWRXhl",
            "Y3V0aW5nU2VydmljZVJlc3VsdBIOCgZTdGF0dXMYASABKAQSHQoVSXNEZWxl",
            "dGVJdGVtc0NvbXBsZXRlGAIgASgIIrQCChRDdXJyZW50UmVzdG9yZVJlc3Vs",
            "dBI7CgZTdGF0dXMYASABKA4yKy5DdXJyZW50UmVzdG9yZVJlc3VsdC5FbnVt",
            "UmVzdG9yZVN0YXR1c0NvZGUSHAoUQ3VycmVudERzdEZvbGRlck5hbWUYAiAB",
            "KAkSHQoVVG90YWxSZXN0b3JlRmlsZUNvdW50GAMgASgDEiMKG0N1cnJlbnRS",
            "ZXN0b3JlZEZhaWx1cmVDb3VudBgEIAEoAxIjChtDdXJyZW50UmVzdG9yZWRT",
            "dWNjZXNzQ291bnQYBSABKAMSGQoRQ3VycmVudFJlc3RvcmVkSWQYBiABKAki",
            "PQoVRW51bVJlc3RvcmVTdGF0dXNDb2RlEggKBE5vbmUQABINCglQcmVwYXJp",
            "bmcQARILCgdSdW5uaW5nEAIiIQoPRXhlY3V0ZUZ1bmNUeXBlEg4KBlN0YXR1",
            "cxgBIAEoBCJtChRVc2VyUmV0cnlSZXN0b3JlSW5mbxIlCg9SZXN0b3JlQmFz",
            "ZUluZm8YASABKAsyDC5SZXN0b3JlSW5mbxIWCg5FcnJDc3ZGaWxlUGF0aBgC",
            "IAEoCRIWCg5Ub3RhbEZpbGVDb3VudBgDIAEoAyJGChBUcnlFeGVjdXRlUmVz",
            "dWx0EhYKDkV4Y2x1ZGVkUmVhc29uGAEgASgEEhoKEkV4ZWN1dGluZ0Z1bmN0",
            "aW9ucxgCIAEoBCIpCg9NYWlsRXJyb3JSZXN1bHQSFgoOTWFpbEVycm9yQ291",
            "bnQYASABKAMqZgoYRWFjaEF1dG9CYWNrdXBTdGF0dXNDb2RlEggKBE5vbmUQ",
            "ABINCglQcmVwYXJpbmcQARILCgdSdW5uaW5nEAISCwoHV2FpdGluZxADEgsK",
            "B1BhdXNpbmcQBBIKCgZQYXVzZWQQBSomCg5FbnVtT2JqZWN0VHlwZRIKCgZG",
            "b2xkZXIQABIICgRGaWxlEAEqLQoJQXJlYVR5cGVzEg4KCk9ubGluZUFyZWEQ",
            "ABIQCgxTZWN1cml0eUFyZWEQASomCgpTdHJhZ2VUeXBlEgoKBk9ubGluZRAA",
            "EgwKCFNlY3VyaXR5EAEytBAKE0F1dG9CYWNrdXBDb21tYW5kZXISRAoWRXhl",
            "Y0F1dG9CYWNrdXBNYW51YWxseRIOLk1hbnVhbFJlcXVlc3QaGi5BdXRvQmFj",
            "a3VwQ29tbWFuZGVyUmVzdWx0EkQKFlN0b3BBdXRvQmFja3VwTWFudWFsbHkS",
            "Di5NYW51YWxSZXF1ZXN0GhouQXV0b0JhY2t1cENvbW1hbmRlclJlc3VsdBJG",
            "ChhSZXN1bWVBdXRvQmFja3VwTWFudWFsbHkSDi5NYW51YWxSZXF1ZXN0Ghou",
            "QXV0b0JhY2t1cENvbW1hbmRlclJlc3VsdBJEChVGZXRjaEF1dG9CYWNrdXBT",
            "dGF0dXMSDi5NYW51YWxSZXF1ZXN0GhsuRWFjaEF1dG9CYWNrdXBTdGF0dXNS",
            "ZXN1bHQSVgocRmV0Y2hDdXJyZW50QXV0b0JhY2t1cERldGFpbBIWLmdvb2ds",
            "ZS5wcm90b2J1Zi5FbXB0eRoeLkN1cnJlbnRBdXRvQmFja3VwRGV0YWlsUmVz",
            "dWx0EkMKFkZldGNoTm90aWZ5RnJvbVNlcnZpY2USFi5nb29nbGUucHJvdG9i",
            "dWYuRW1wdHkaES5Ob3RpZnlMaXN0UmVzdWx0Ek0KG0ZldGNoQmFja3VwRXJy",
            "b3JGcm9tU2VydmljZRIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRoWLkJhY2t1",
            "cEVycm9yTGlzdFJlc3VsdBJCChVGZXRjaENvcnJlY3Rpb25SZXN1bHQSFi5n",
            "b29nbGUucHJvdG9idWYuRW1wdHkaES5Db3JyZWN0aW9uUmVzdWx0Ej0KD0V4",
            "ZWNEaWZmQ29tcGFyZRIOLk1hbnVhbFJlcXVlc3QaGi5BdXRvQmFja3VwQ29t",
            "bWFuZGVyUmVzdWx0EjgKEUV4ZWNMb2dpbk1hbnVhbGx5EhEuSW1hZ2VBdXRo",
            "UmVxdWVzdBoQLklzU3VjY2Vzc1Jlc3VsdBI7ChJFeGVjTG9nb3V0TWFudWFs",
            "bHkSFi5nb29nbGUucHJvdG9idWYuRW1wdHkaDS5Mb2dvdXRSZXN1bHQSTQoV",
            "Q2hlY2tCYWNrdXBPblNsZWVwaW5nEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5",
            "GhwuQ2hlY2tCYWNrdXBPblNsZWVwaW5nUmVzdWx0EkMKGUNoZWNrTmV0d29y",
            "a0RydmVNb3VudGFibGUSFC5OZXR3b3JrRHJpdmVSZXF1ZXN0GhAuSXNTdWNj",
            "ZXNzUmVzdWx0EkMKGUNoZWNrSXNNb3VudGVkTmV0d29ya0RydmUSFC5OZXR3",
            "b3JrRHJpdmVSZXF1ZXN0GhAuSXNTdWNjZXNzUmVzdWx0Ej8KE0NoZWNrSVB2",
            "NkNvbm5lY3Rpb24SFi5nb29nbGUucHJvdG9idWYuRW1wdHkaEC5Jc1N1Y2Nl",
            "c3NSZXN1bHQSYwogQ2hlY2tBdXRvQmFja3VwSGlzdG9yeUNvcnJlY3Rpb24S",
            "Fi5nb29nbGUucHJvdG9idWYuRW1wdHkaJy5DaGVja0F1dG9CYWNrdXBIaXN0",
            "b3J5Q29ycmVjdGlvblJlc3VsdBJCChZFeGVjVXBkYXRlSG9zdHNTZXR0aW5n",
            "EhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GhAuSXNTdWNjZXNzUmVzdWx0EkIK",
            "EkZldGNoQ3VycmVudERlbGV0ZRIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRoU",
            "LkN1cnJlbnREZWxldGVSZXN1bHQSTQoURXhlY0RlbGV0ZUZpbGVGb2xkZXIS",
            "HC5EZWxldGVGaWxlRm9sZGVyTGlzdFJlcXVlc3QaFy5Qcm9jZXNzRmlsZUl0",
            "ZW1zUmVzdWx0EkgKFlN0b3BEZWxldGluZ0ZpbGVGb2xkZXISFi5nb29nbGUu",
            "cHJvdG9idWYuRW1wdHkaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSOQoQUmVz",
            "dG9yZUZpbGVJdGVtcxIMLlJlc3RvcmVJbmZvGhcuUHJvY2Vzc0ZpbGVJdGVt",
            "c1Jlc3VsdBJIChZTdG9wUmVzdG9yaW5nRmlsZUl0ZW1zEhYuZ29vZ2xlLnBy",
            "b3RvYnVmLkVtcHR5GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5EkQKE0ZldGNo",
            "Q3VycmVudFJlc3RvcmUSFi5nb29nbGUucHJvdG9idWYuRW1wdHkaFS5DdXJy",
            "ZW50UmVzdG9yZVJlc3VsdBJIChVGZXRjaEV4ZWN1dGluZ1NlcnZpY2USFi5n",
            "b29nbGUucHJvdG9idWYuRW1wdHkaFy5FeGVjdXRpbmdTZXJ2aWNlUmVzdWx0",
            "EkAKGVRyeUdldEZ1bmNFeGVjdXRpbmdSaWdodHMSEC5FeGVjdXRlRnVuY1R5",
            "cGUaES5UcnlFeGVjdXRlUmVzdWx0EkYKGlJlbGVhc2VGdW5jRXhlY3V0aW5n",
            "UmlnaHRzEhAuRXhlY3V0ZUZ1bmNUeXBlGhYuZ29vZ2xlLnByb3RvYnVmLkVt",
            "cHR5EksKGVVzZXJSZXRyeVJlc3RvcmVGaWxlSXRlbXMSFS5Vc2VyUmV0cnlS",
            "ZXN0b3JlSW5mbxoXLlByb2Nlc3NGaWxlSXRlbXNSZXN1bHQSTwocRmV0Y2hF",
            "eGVjdXRpbmdTZXJ2aWNlRGVsSXRlbRIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0",
            "eRoXLkV4ZWN1dGluZ1NlcnZpY2VSZXN1bHQSQAoURmV0Y2hNYWlsRXJyb3JS",
            "ZXN1bHQSFi5nb29nbGUucHJvdG9idWYuRW1wdHkaEC5NYWlsRXJyb3JSZXN1",
            "bHRCI6oCIEZsZXRzQXp1a2VydU5leHQuQ29yZS5Db21tYW5kZXJzYgZwcm90",
            "bzM="));
      // FromGeneratedCode parses descriptorData and resolves its references against the dependency
      // array, which holds only the Empty descriptor. It then binds the type table by position.
      // The four enum types map to the file's top-level enums in order, and each message entry
      // maps to the top-level message at the same index, so reordering entries breaks the binding.
      // Each message entry gives the class, its static Parser and its field property names in
      // field order; the library finds those properties by reflection. The nulls mean no
      // extensions or oneofs are bound. The lone null in the nested arrays of NotifyResult and
      // FolderResult marks a nested message with no class of its own.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::GalmeRen.Core.Commanders.EachAutoBackupStatusCode), typeof(global::GalmeRen.Core.Commanders.EnumObjectType), typeof(global::GalmeRen.Core.Commanders.AreaTypes), typeof(global::GalmeRen.Core.Commanders.StrageType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.AutoBackupCommanderResult), global::GalmeRen.Core.Commanders.AutoBackupCommanderResult.Parser, new[]{ "IsAccepted", "ErrorCode" }, null, new[]{ typeof(global::GalmeRen.Core.Commanders.AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.EachAutoBackupStatusResult), global::GalmeRen.Core.Commanders.EachAutoBackupStatusResult.Parser, new[]{ "Status", "MaxFileCount", "CurrentFileCount", "RetryFileCount" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.NotifyListResult), global::GalmeRen.Core.Commanders.NotifyListResult.Parser, new[]{ "NotifyResults" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.NotifyResult), global::GalmeRen.Core.Commanders.NotifyResult.Parser, new[]{ "EnumMessageId", "ExternalData", "DateTime" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.BackupErrorListResult), global::GalmeRen.Core.Commanders.BackupErrorListResult.Parser, new[]{ "BackupErrorResults" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.BackupErrorResult), global::GalmeRen.Core.Commanders.BackupErrorResult.Parser, new[]{ "AutoBackupId", "IsCapacityShortage" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.CorrectionResult), global::GalmeRen.Core.Commanders.CorrectionResult.Parser, new[]{ "CorrectionCount" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.CurrentAutoBackupDetailResult), global::GalmeRen.Core.Commanders.CurrentAutoBackupDetailResult.Parser, new[]{ "Status", "MaxObjectCount", "CurrentObjectCount", "CurrentExecutingClientAutoBackupId", "CurrentExecutingName", "CurrentExecutedBackupTargetCount", "MaxBackupTargetCount", "RetryObjectCount" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.ManualRequest), global::GalmeRen.Core.Commanders.ManualRequest.Parser, new[]{ "ClientAutoBackupId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.NetworkDriveRequest), global::GalmeRen.Core.Commanders.NetworkDriveRequest.Parser, new[]{ "NetworkDrivePhysicalPath", "Id", "Password", "DriveLetter" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.ImageAuthRequest), global::GalmeRen.Core.Commanders.ImageAuthRequest.Parser, new[]{ "ImageId", "ImageAuthentication" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.DeleteFileFolderListRequest), global::GalmeRen.Core.Commanders.DeleteFileFolderListRequest.Parser, new[]{ "DeleteFileFolderRequests" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.DeleteFileFolderRequest), global::GalmeRen.Core.Commanders.DeleteFileFolderRequest.Parser, new[]{ "ObjectId", "ObjectName", "ObjectType" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.IsSuccessResult), global::GalmeRen.Core.Commanders.IsSuccessResult.Parser, new[]{ "IsSuccess" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.LogoutResult), global::GalmeRen.Core.Commanders.LogoutResult.Parser, new[]{ "IsSuccess", "XFBSErrorCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.CheckBackupOnSleepingResult), global::GalmeRen.Core.Commanders.CheckBackupOnSleepingResult.Parser, new[]{ "HasNotExecutedDuringSleep" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.CheckAutoBackupHistoryCorrectionResult), global::GalmeRen.Core.Commanders.CheckAutoBackupHistoryCorrectionResult.Parser, new[]{ "IsRunning" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.FileItemID), global::GalmeRen.Core.Commanders.FileItemID.Parser, new[]{ "IsFolder", "ID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.FileItems), global::GalmeRen.Core.Commanders.FileItems.Parser, new[]{ "AreaType", "FileItemList" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.RestoreInfo), global::GalmeRen.Core.Commanders.RestoreInfo.Parser, new[]{ "TargetDate", "ObjectId", "ObjectName", "DestFolderPath", "SourceFolderPath", "DestNetworkFolderPath", "NetworkDriveDriveLetter", "DestNetworkFolderId", "DestNetworkFolderPassword" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.ProcessFileItemsResult), global::GalmeRen.Core.Commanders.ProcessFileItemsResult.Parser, new[]{ "IsAccepted" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.FolderListRequest), global::GalmeRen.Core.Commanders.FolderListRequest.Parser, new[]{ "Strage", "ClientAutoBackupId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.FolderListResult), global::GalmeRen.Core.Commanders.FolderListResult.Parser, new[]{ "IsAccepted", "ErrorCode", "FolderResults" }, null, new[]{ typeof(global::GalmeRen.Core.Commanders.FolderListResult.Types.FetchFolderListErrorCode) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.FolderResult), global::GalmeRen.Core.Commanders.FolderResult.Parser, new[]{ "FolderId", "FolderData" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.CurrentDeleteResult), global::GalmeRen.Core.Commanders.CurrentDeleteResult.Parser, new[]{ "Status", "CurrentExecutingName", "CurrentDeletedFailureCount", "CurrentDeletedSuccessCount", "CurrentExecutedDeleteCount", "MaxDeletedTargetCount" }, null, new[]{ typeof(global::GalmeRen.Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.ExecutingServiceResult), global::GalmeRen.Core.Commanders.ExecutingServiceResult.Parser, new[]{ "Status", "IsDeleteItemsComplete" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.CurrentRestoreResult), global::GalmeRen.Core.Commanders.CurrentRestoreResult.Parser, new[]{ "Status", "CurrentDstFolderName", "TotalRestoreFileCount", "CurrentRestoredFailureCount", "CurrentRestoredSuccessCount", "CurrentRestoredId" }, null, new[]{ typeof(global::GalmeRen.Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.ExecuteFuncType), global::GalmeRen.Core.Commanders.ExecuteFuncType.Parser, new[]{ "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.UserRetryRestoreInfo), global::GalmeRen.Core.Commanders.UserRetryRestoreInfo.Parser, new[]{ "RestoreBaseInfo", "ErrCsvFilePath", "TotalFileCount" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.TryExecuteResult), global::GalmeRen.Core.Commanders.TryExecuteResult.Parser, new[]{ "ExcludedReason", "ExecutingFunctions" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalmeRen.Core.Commanders.MailErrorResult), global::GalmeRen.Core.Commanders.MailErrorResult.Parser, new[]{ "MailErrorCount" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
