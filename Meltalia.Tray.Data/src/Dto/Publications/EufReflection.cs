/*
 * Builds the protobuf file descriptor for the publication, response, customization and branding
 * messages, and ties it to their C# classes so protobuf reflection can use them. The static
 * constructor runs once before the first access to Descriptor. It turns the embedded Base64 text
 * into descriptor bytes. It then hands those bytes, the Duration well-known type's descriptor as a
 * dependency and a tree of type entries to FromGeneratedCode. The static descriptor field holds
 * the result, and every later read of Descriptor returns that same instance.
 */
using System;
using System.IO;
using System.Linq;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Meltalia.Tray.Data.Dto.Publications {
  /// <summary>Holder for reflection information of the EUF protocol messages</summary>
  public static class EufReflection {
    #region Descriptor
    /// <summary>File descriptor of the EUF protocol messages</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the field set by the static constructor, so a finished type initialization means
      // this is never null. If the constructor threw, every access raises a
      // TypeInitializationException instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Shared, type-wide state with exactly one writer: the static constructor below. Nothing else
    /// in the shown code assigns it, so it behaves as a write-once value after type initialization.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    /// <summary>
    /// The runtime runs this static constructor at most once per application domain and serializes
    /// it across threads. That is why the descriptor can be built here without locking. Any
    /// exception thrown here leaves the whole class unusable for the life of the domain.
    /// </summary>
    static EufReflection() {
      // The serialized descriptor is split into string chunks that are joined back in order before
      // Base64 decoding. Reordering, dropping or editing a chunk changes the bytes. Text that is
      // not valid Base64 makes FromBase64String throw a FormatException, and bytes that do not
      // parse as a descriptor fail inside FromGeneratedCode.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CglFdWYucHJvdG8SCWV1Zl9wcm90bxoeZ29vZ2xlL3Byb3RvYnVmL2R1cmF0",
            "aW9uLnByb3RvIisKC01lc3NhZ2VJbmZvEhAKCHVzZXJfc2lkGAEgASgJEgoK",
            "AmlkGAIgASgJIkUKC05ld1B1Yk5vdGlmEhAKCHVzZXJfc2lkGAEgASgJEgoK",
            "AmlkGAIgASgJEhgKEHB1YmxpY2F0aW9uX3V1aWQYAyABKAkiSgoQTmV3UHVi",
            "Tm90aWZDbG91ZBIQCgh1c2VyX3NpZBgBIAEoCRIKCgJpZBgCIAEoCRIYChBw",
            "dWJsaWNhdGlvbl91dWlkGAMgASgJIkgKDk5ld1B1Yk5vdGlmQWNrEhAKCHVz",
            "ZXJfc2lkGAEgASgJEgoKAmlkGAIgASgJEhgKEHB1YmxpY2F0aW9uX3V1aWQY",
            "AyABKAkiawoHU2hvd0RlZhIQCgh1c2VyX3NpZBgBIAEoCRIKCgJpZBgCIAEo",
            "CRIYChBwdWJsaWNhdGlvbl91dWlkGAMgASgJEhQKDHJlcXVlc3RfdXVpZBgE",
            "IAEoCRISCgpzdGFuZGFsb25lGAUgASgIIl4KDlB1YlJlc3BXcmFwcGVyEhEK",
            "CXRpbWVzdGFtcBgBIAEoBBISCgppcF9hZGRyZXNzGAIgASgHEhMKC2Rldmlj",
            "ZV91dWlkGAMgASgJEhAKCHB1Yl9yZXNwGAQgASgMImQKB1B1YlJlc3ASEAoI",
            "dXNlcl9zaWQYASABKAkSCgoCaWQYAiABKAkSFAoMcmVxdWVzdF91dWlkGAMg",
            "ASgJEiUKCHJlc3BvbnNlGAQgASgLMhMuZXVmX3Byb3RvLlJlc3BvbnNlIpgC",
            "CghSZXNwb25zZRIWCg5zeW50YXhfdmVyc2lvbhgBIAEoDRIOCgZzdGF0dXMY",
            "AiABKAkSGAoQcHVibGljYXRpb25fdXVpZBgDIAEoCRI9ChBxdWVzdGlvbl9h",
            "bnN3ZXJzGAQgAygLMiMuZXVmX3Byb3RvLlJlc3BvbnNlLlF1ZXN0aW9uQW5z",
            "d2VycxqKAQoPUXVlc3Rpb25BbnN3ZXJzEhMKC3F1ZXN0aW9uX2lkGAEgASgJ",
            "EjsKB2Fuc3dlcnMYAiADKAsyKi5ldWZfcHJvdG8uUmVzcG9uc2UuUXVlc3Rp",
            "b25BbnN3ZXJzLkFuc3dlchIPCgdjb21tZW50GAMgASgJGhQKBkFuc3dlchIK",
            "CgJpZBgBIAEoCSJaCgpQdWJSZXNwQWNrEhAKCHVzZXJfc2lkGAEgASgJEgoK",
            "AmlkGAIgASgJEhgKEHB1YmxpY2F0aW9uX3V1aWQYAyABKAkSFAoMcmVxdWVz",
            "dF91dWlkGAQgASgJIoIBCgpHZXRQdWJMaXN0EhAKCHVzZXJfc2lkGAEgASgJ",
            "EgoKAmlkGAIgASgJEisKI3JlcXVlc3RlZF9kZWZpbml0aW9uX3N5bnRheF92",
            "ZXJzaW9uGAMgASgNEikKIXJlcXVlc3RlZF9yZXNwb25zZV9zeW50YXhfdmVy",
            "c2lvbhgEIAEoDSKIAgoHUHViTGlzdBIQCgh1c2VyX3NpZBgBIAEoCRIKCgJp",
            "ZBgCIAEoCRIsCgxwdWJsaWNhdGlvbnMYAyADKAsyFi5ldWZfcHJvdG8uUHVi",
            "TGlzdC5QdWIasAEKA1B1YhIYChBwdWJsaWNhdGlvbl91dWlkGAEgASgJEhQK",
            "DHJlcXVlc3RfdXVpZBgCIAEoCRIZChFyZXF1ZXN0X3RpbWVzdGFtcBgDIAEo",
            "BBIcChRsYXN0X3Jlc3BvbnNlX3N0YXR1cxgEIAEoCRIbChNudW1iZXJfb2Zf",
            "cXVlc3Rpb25zGAUgASgNEhAKCHByaW9yaXR5GAYgASgJEhEKCWZyZXF1ZW5j",
            "eRgHIAEoCSK1AQoNR2V0UHViRGV0YWlscxIQCgh1c2VyX3NpZBgBIAEoCRIK",
            "CgJpZBgCIAEoCRIYChBwdWJsaWNhdGlvbl91dWlkGAMgASgJEhQKDHJlcXVl",
            "c3RfdXVpZBgEIAEoCRIrCiNyZXF1ZXN0ZWRfZGVmaW5pdGlvbl9zeW50YXhf",
            "dmVyc2lvbhgFIAEoDRIpCiFyZXF1ZXN0ZWRfcmVzcG9uc2Vfc3ludGF4X3Zl",
            "cnNpb24YBiABKA0icAoJR2V0UHViRGVmEhAKCHVzZXJfc2lkGAEgASgJEgoK",
            "AmlkGAIgASgJEhgKEHB1YmxpY2F0aW9uX3V1aWQYAyABKAkSKwojcmVxdWVz",
            "dGVkX2RlZmluaXRpb25fc3ludGF4X3ZlcnNpb24YBCABKA0i5gEKClB1YkRl",
            "dGFpbHMSEAoIdXNlcl9zaWQYASABKAkSCgoCaWQYAiABKAkSGAoQcHVibGlj",
            "YXRpb25fdXVpZBgDIAEoCRIUCgxyZXF1ZXN0X3V1aWQYBCABKAkSNQoKZGVm",
            "aW5pdGlvbhgFIAEoCzIhLmV1Zl9wcm90by5QdWJsaWNhdGlvbi5EZWZpbml0",
            "aW9uEiUKCHJlc3BvbnNlGAYgASgLMhMuZXVmX3Byb3RvLlJlc3BvbnNlEhUK",
            "DWJyYW5kaW5nX3V1aWQYByABKAkSFQoNYnJhbmRpbmdfaGFzaBgIIAEoCSKl",
            "AQoGUHViRGVmEhAKCHVzZXJfc2lkGAEgASgJEgoKAmlkGAIgASgJEhgKEHB1",
            "YmxpY2F0aW9uX3V1aWQYAyABKAkSNQoKZGVmaW5pdGlvbhgEIAEoCzIhLmV1",
            "Zl9wcm90by5QdWJsaWNhdGlvbi5EZWZpbml0aW9uEhUKDWJyYW5kaW5nX3V1",
            "aWQYBSABKAkSFQoNYnJhbmRpbmdfaGFzaBgGIAEoCSKvDAoLUHVibGljYXRp",
            "b24SDAoEdXVpZBgBIAEoCRIMCgRuYW1lGAIgASgJEhYKDnN5bnRheF92ZXJz",
            "aW9uGAMgASgNEhoKEmRhdGFfbW9kZWxfdmVyc2lvbhgEIAEoDRITCgtkZXNj",
            "cmlwdGlvbhgFIAEoCRIOCgZzdGF0dXMYBiABKAkSLwoHdHJpZ2dlchgHIAEo",
            "CzIeLmV1Zl9wcm90by5QdWJsaWNhdGlvbi5UcmlnZ2VyEjUKCmRlZmluaXRp",
            "b24YCCABKAsyIS5ldWZfcHJvdG8uUHVibGljYXRpb24uRGVmaW5pdGlvbhIx",
            "CghzY2hlZHVsZRgJIAEoCzIfLmV1Zl9wcm90by5QdWJsaWNhdGlvbi5TY2hl",
            "ZHVsZRISCgp1c2FnZV9UeXBlGAogASgJGuwHCgpEZWZpbml0aW9uEhYKDnN5",
            "bnRheF92ZXJzaW9uGAEgASgNEkQKDG5vdGlmaWNhdGlvbhgCIAEoCzIuLmV1",
            "Zl9wcm90by5QdWJsaWNhdGlvbi5EZWZpbml0aW9uLk5vdGlmaWNhdGlvbhI6",
            "CgdlbWl0dGVyGAMgASgLMikuZXVmX3Byb3RvLlB1YmxpY2F0aW9uLkRlZmlu",
            "aXRpb24uRW1pdHRlchIVCg1maW5hbF9tZXNzYWdlGAQgASgJEhgKEGRlZmF1",
            "bHRfbGFuZ3VhZ2UYBSABKAkSFQoNbWFpbl9sYW5ndWFnZRgGIAEoCRI9Cglx",
            "dWVzdGlvbnMYByADKAsyKi5ldWZfcHJvdG8uUHVibGljYXRpb24uRGVmaW5p",
            "dGlvbi5RdWVzdGlvbhI5CglsYW5ndWFnZXMYCCADKAsyJi5ldWZfcHJvdG8u",
            "UHVibGljYXRpb24uRGVmaW5pdGlvbi5MYW5nEhAKCHByaW9yaXR5GAkgASgJ",
            "EhMKC3RyYXlfZGVzaWduGAogASgJGlEKBk9wdGlvbhINCgV2YWx1ZRgBIAEo",
            "ERIKCgJpZBgCIAEoCRINCgVsYWJlbBgDIAEoCRIPCgdjYXB0aW9uGAQgASgJ",
            "EgwKBG5leHQYBSABKAka1QEKCFF1ZXN0aW9uEgoKAmlkGAEgASgJEg0KBWxh",
            "YmVsGAIgASgJEhAKCGdyZWV0aW5nGAMgASgJEg4KBmhlYWRlchgEIAEoCRIM",
            "CgRib2R5GAUgASgJEg4KBmZvb3RlchgGIAEoCRIMCgR0eXBlGAcgASgJEhQK",
            "DGRlZmF1bHRfbmV4dBgIIAEoCRI5CgdvcHRpb25zGAkgAygLMiguZXVmX3By",
            "b3RvLlB1YmxpY2F0aW9uLkRlZmluaXRpb24uT3B0aW9uEg8KB2NvbW1lbnQY",
            "CiABKAkaZwoETGFuZxIKCgJpZBgBIAEoCRIOCgZzdGF0dXMYAiABKAkSQwoM",
            "dHJhbnNsYXRpb25zGAMgAygLMi0uZXVmX3Byb3RvLlB1YmxpY2F0aW9uLkRl",
            "ZmluaXRpb24uVHJhbnNsYXRpb24aKgoLVHJhbnNsYXRpb24SDAoEdF9pZBgB",
            "IAEoCRINCgV2YWx1ZRgCIAEoCRpiCgxOb3RpZmljYXRpb24SEQoJZnJlcXVl",
            "bmN5GAEgASgJEhAKCGR1cmF0aW9uGAIgASgJEg8KB3N1YmplY3QYAyABKAkS",
            "DgoGZm9vdGVyGAQgASgJEgwKBHNraXAYBSABKAgaNwoHRW1pdHRlchIMCgRu",
            "YW1lGAEgASgJEg0KBXRpdGxlGAIgASgJEg8KB3BpY3R1cmUYAyABKAkaoAEK",
            "B1RyaWdnZXISEAoIc2VsZWN0b3IYASABKAkSGwoTaW52ZXN0aWdhdGlvbl9s",
            "YWJlbBgCIAEoCRIaChJpbnZlc3RpZ2F0aW9uX3R5cGUYAyABKAkSIQoZaW52",
            "ZXN0aWdhdGlvbl9kZXNjcmlwdGlvbhgEIAEoCRIZChFyYXdfaW52ZXN0aWdh",
            "dGlvbhgFIAEoCRIMCgR0eXBlGAYgASgJGmoKCFNjaGVkdWxlEg4KBmlzX2Nz",
            "bRgBIAEoCBISCgpzdGFydF9kYXRlGAIgASgSEhAKCGVuZF9kYXRlGAMgASgS",
            "EhIKCnJlY3VycmVuY2UYBCABKBISFAoMcXVpZXRfcGVyaW9kGAUgASgSImQK",
            "FEN1c3RvbWl6YXRpb25SZXF1ZXN0EhAKCHVzZXJfc2lkGAEgASgJEgoKAmlk",
            "GAIgASgJEgwKBGhhc2gYAyABKAkSIAoYcmVxdWVzdGVkX3N5bnRheF92ZXJz",
            "aW9uGAQgASgNIoYDChVDdXN0b21pemF0aW9uUmVzcG9uc2USEAoIdXNlcl9z",
            "aWQYASABKAkSCgoCaWQYAiABKAkSRQoNY3VzdG9taXphdGlvbhgDIAEoCzIu",
            "LmV1Zl9wcm90by5DdXN0b21pemF0aW9uUmVzcG9uc2UuQ3VzdG9taXphdGlv",
            "bhqHAgoNQ3VzdG9taXphdGlvbhIWCg5zeW50YXhfdmVyc2lvbhgBIAEoDRIN",
            "CgV0aGVtZRgCIAEoCRIgChhidXR0b25fYmFja2dyb3VuZF9jb2xvdXIYAyAB",
            "KAkSDAoEbG9nbxgEIAEoCRIMCgRoYXNoGAUgASgJEjgKFWRvX25vdF9kaXN0",
            "dXJiX3BlcmlvZBgGIAEoCzIZLmdvb2dsZS5wcm90b2J1Zi5EdXJhdGlvbhJD",
            "CiBub25fbmVnb3RpYWJsZV9wcm90ZWN0aW9uX3BlcmlvZBgHIAEoCzIZLmdv",
            "b2dsZS5wcm90b2J1Zi5EdXJhdGlvbhISCgpmaW5hbF9sb2dvGAggASgJIloK",
            "DkVuZ2FnZUJyYW5kaW5nEhYKDnN5bnRheF92ZXJzaW9uGAEgASgNEgwKBHV1",
            "aWQYAiABKAkSFAoMYWNjZW50X2NvbG9yGAMgASgJEgwKBGxvZ28YBCABKAki",
            "XgoPQnJhbmRpbmdSZXF1ZXN0EhAKCHVzZXJfc2lkGAEgASgJEgoKAmlkGAIg",
            "ASgJEhYKDnN5bnRheF92ZXJzaW9uGAMgASgNEhUKDWJyYW5kaW5nX3V1aWQY",
            "BCABKAkidAoQQnJhbmRpbmdSZXNwb25zZRIQCgh1c2VyX3NpZBgBIAEoCRIK",
            "CgJpZBgCIAEoCRIrCghicmFuZGluZxgDIAEoCzIZLmV1Zl9wcm90by5Fbmdh",
            "Z2VCcmFuZGluZxIVCg1icmFuZGluZ19oYXNoGAQgASgJQk8KImNvbS5uZXh0",
            "aGluay5lbmRwb2ludC5tZXNzYWdlcy5ldWZCA0V1ZqoCI05leHRoaW5rLlRy",
            "YXkuRGF0YS5EdG8uUHVibGljYXRpb25zYgZwcm90bzM="));
      // FromGeneratedCode parses the bytes and resolves cross-file references against the
      // dependency array, which holds only DurationReflection.Descriptor; reading that property
      // first runs Duration's own static setup. The root GeneratedClrTypeInfo has a null type
      // because it stands for the file itself. Its children are matched to the descriptor's
      // messages by position, so their order must follow the message order encoded in the bytes.
      // Each entry gives the CLR class, its static Parser, its property names in field order and
      // its nested types, with oneofs and enums passed as null. For example, Response nests
      // QuestionAnswers, which nests Answer. Changing a message means keeping the bytes, the name
      // lists and the classes in step.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.DurationReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.MessageInfo), global::Meltalia.Tray.Data.Dto.Publications.MessageInfo.Parser, new[]{ "UserSid", "Id" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.NewPubNotif), global::Meltalia.Tray.Data.Dto.Publications.NewPubNotif.Parser, new[]{ "UserSid", "Id", "PublicationUuid" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.NewPubNotifCloud), global::Meltalia.Tray.Data.Dto.Publications.NewPubNotifCloud.Parser, new[]{ "UserSid", "Id", "PublicationUuid" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.NewPubNotifAck), global::Meltalia.Tray.Data.Dto.Publications.NewPubNotifAck.Parser, new[]{ "UserSid", "Id", "PublicationUuid" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.ShowDef), global::Meltalia.Tray.Data.Dto.Publications.ShowDef.Parser, new[]{ "UserSid", "Id", "PublicationUuid", "RequestUuid", "Standalone" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.PubRespWrapper), global::Meltalia.Tray.Data.Dto.Publications.PubRespWrapper.Parser, new[]{ "Timestamp", "IpAddress", "DeviceUuid", "PubResp" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.PubResp), global::Meltalia.Tray.Data.Dto.Publications.PubResp.Parser, new[]{ "UserSid", "Id", "RequestUuid", "Response" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Response), global::Meltalia.Tray.Data.Dto.Publications.Response.Parser, new[]{ "SyntaxVersion", "Status", "PublicationUuid", "QuestionAnswers" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Response.Types.QuestionAnswers), global::Meltalia.Tray.Data.Dto.Publications.Response.Types.QuestionAnswers.Parser, new[]{ "QuestionId", "Answers", "Comment" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Response.Types.QuestionAnswers.Types.Answer), global::Meltalia.Tray.Data.Dto.Publications.Response.Types.QuestionAnswers.Types.Answer.Parser, new[]{ "Id" }, null, null, null)})}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.PubRespAck), global::Meltalia.Tray.Data.Dto.Publications.PubRespAck.Parser, new[]{ "UserSid", "Id", "PublicationUuid", "RequestUuid" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.GetPubList), global::Meltalia.Tray.Data.Dto.Publications.GetPubList.Parser, new[]{ "UserSid", "Id", "RequestedDefinitionSyntaxVersion", "RequestedResponseSyntaxVersion" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.PubList), global::Meltalia.Tray.Data.Dto.Publications.PubList.Parser, new[]{ "UserSid", "Id", "Publications" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.PubList.Types.Pub), global::Meltalia.Tray.Data.Dto.Publications.PubList.Types.Pub.Parser, new[]{ "PublicationUuid", "RequestUuid", "RequestTimestamp", "LastResponseStatus", "NumberOfQuestions", "Priority", "Frequency" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.GetPubDetails), global::Meltalia.Tray.Data.Dto.Publications.GetPubDetails.Parser, new[]{ "UserSid", "Id", "PublicationUuid", "RequestUuid", "RequestedDefinitionSyntaxVersion", "RequestedResponseSyntaxVersion" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.GetPubDef), global::Meltalia.Tray.Data.Dto.Publications.GetPubDef.Parser, new[]{ "UserSid", "Id", "PublicationUuid", "RequestedDefinitionSyntaxVersion" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.PubDetails), global::Meltalia.Tray.Data.Dto.Publications.PubDetails.Parser, new[]{ "UserSid", "Id", "PublicationUuid", "RequestUuid", "Definition", "Response", "BrandingUuid", "BrandingHash" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.PubDef), global::Meltalia.Tray.Data.Dto.Publications.PubDef.Parser, new[]{ "UserSid", "Id", "PublicationUuid", "Definition", "BrandingUuid", "BrandingHash" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Publication), global::Meltalia.Tray.Data.Dto.Publications.Publication.Parser, new[]{ "Uuid", "Name", "SyntaxVersion", "DataModelVersion", "Description", "Status", "Trigger", "Definition", "Schedule", "UsageType" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition), global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Parser, new[]{ "SyntaxVersion", "Notification", "Emitter", "FinalMessage", "DefaultLanguage", "MainLanguage", "Questions", "Languages", "Priority", "TrayDesign" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Option), global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Option.Parser, new[]{ "Value", "Id", "Label", "Caption", "Next" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Question), global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Question.Parser, new[]{ "Id", "Label", "Greeting", "Header", "Body", "Footer", "Type", "DefaultNext", "Options", "Comment" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Lang), global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Lang.Parser, new[]{ "Id", "Status", "Translations" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Translation), global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Translation.Parser, new[]{ "TId", "Value" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Notification), global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Notification.Parser, new[]{ "Frequency", "Duration", "Subject", "Footer", "Skip" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Emitter), global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition.Types.Emitter.Parser, new[]{ "Name", "Title", "Picture" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Trigger), global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Trigger.Parser, new[]{ "Selector", "InvestigationLabel", "InvestigationType", "InvestigationDescription", "RawInvestigation", "Type" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Schedule), global::Meltalia.Tray.Data.Dto.Publications.Publication.Types.Schedule.Parser, new[]{ "IsCsm", "StartDate", "EndDate", "Recurrence", "QuietPeriod" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.CustomizationRequest), global::Meltalia.Tray.Data.Dto.Publications.CustomizationRequest.Parser, new[]{ "UserSid", "Id", "Hash", "RequestedSyntaxVersion" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.CustomizationResponse), global::Meltalia.Tray.Data.Dto.Publications.CustomizationResponse.Parser, new[]{ "UserSid", "Id", "Customization" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.CustomizationResponse.Types.Customization), global::Meltalia.Tray.Data.Dto.Publications.CustomizationResponse.Types.Customization.Parser, new[]{ "SyntaxVersion", "Theme", "ButtonBackgroundColour", "Logo", "Hash", "DoNotDisturbPeriod", "NonNegotiableProtectionPeriod", "FinalLogo" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.EngageBranding), global::Meltalia.Tray.Data.Dto.Publications.EngageBranding.Parser, new[]{ "SyntaxVersion", "Uuid", "AccentColor", "Logo" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.BrandingRequest), global::Meltalia.Tray.Data.Dto.Publications.BrandingRequest.Parser, new[]{ "UserSid", "Id", "SyntaxVersion", "BrandingUuid" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Meltalia.Tray.Data.Dto.Publications.BrandingResponse), global::Meltalia.Tray.Data.Dto.Publications.BrandingResponse.Parser, new[]{ "UserSid", "Id", "Branding", "BrandingHash" }, null, null, null)
          }));
    }
    #endregion

  }
}
