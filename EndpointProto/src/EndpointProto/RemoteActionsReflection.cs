#pragma warning disable 1591, 0612, 3021

#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EndpointProto {

  /// <summary>Holder for reflection information generated from RemoteActions.proto</summary>
  public static class RemoteActionsReflection {

    #region Descriptor
    /// <summary>File descriptor for RemoteActions.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // If FromGeneratedCode threw during type initialization, this access throws
      // TypeInitializationException instead of returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned exactly once, inside the static constructor, and never changed afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first use of the class, and the runtime serializes that run across
    /// threads. Everything it builds is shared process-wide.
    /// </summary>
    static RemoteActionsReflection() {
      // The pieces are joined before Base64 decoding, so where the text is split has no effect on
      // the bytes. The decoded bytes are the serialized schema, and FromGeneratedCode parses them
      // as they stand.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNSZW1vdGVBY3Rpb25zLnByb3RvEg5lbmRwb2ludF9wcm90byKJBgoNQWN0",
            "aW9uUmVxdWVzdBIPCgd2ZXJzaW9uGAEgASgNEhIKCmFjdGlvbl91aWQYAiAB",
            "KAkSEwoLcmVxdWVzdF91aWQYAyABKA0SEQoJY2FjaGVhYmxlGAQgASgIEjgK",
            "BmFjdGlvbhgFIAEoCzIoLmVuZHBvaW50X3Byb3RvLkFjdGlvblJlcXVlc3Qu",
            "QWN0aW9uRGF0YRIMCgRoYXNoGAYgASgMEhcKD3RpbWVvdXRfc2Vjb25kcxgH",
            "IAEoDRI8Cg1leGVjdXRpb25fY3R4GAggASgOMiUuZW5kcG9pbnRfcHJvdG8u",
            "QWN0aW9uUmVxdWVzdC5Db250ZXh0EigKB3B1cnBvc2UYCSABKA4yFy5lbmRw",
            "b2ludF9wcm90by5QdXJwb3NlEjUKDnRyaWdnZXJfbWV0aG9kGAogASgOMh0u",
            "ZW5kcG9pbnRfcHJvdG8uVHJpZ2dlck1ldGhvZBqUAgoKQWN0aW9uRGF0YRIO",
            "CgZzY3JpcHQYASABKAwSPgoGaW5wdXRzGAIgAygLMi4uZW5kcG9pbnRfcHJv",
            "dG8uQWN0aW9uUmVxdWVzdC5BY3Rpb25EYXRhLklucHV0EkAKB291dHB1dHMY",
            "AyADKAsyLy5lbmRwb2ludF9wcm90by5BY3Rpb25SZXF1ZXN0LkFjdGlvbkRh",
            "dGEuT3V0cHV0GiQKBUlucHV0EgwKBG5hbWUYASABKAkSDQoFdmFsdWUYAiAB",
            "KAkaTgoGT3V0cHV0EjYKBHR5cGUYASABKA4yKC5lbmRwb2ludF9wcm90by5B",
            "Y3Rpb25SZXF1ZXN0Lk91dHB1dFR5cGUSDAoEbmFtZRgCIAEoCSJhCgpPdXRw",
            "dXRUeXBlEgsKB1VOS05PV04QABIKCgZTVFJJTkcQARIKCgZVSU5UMzIQAhIL",
            "CgdGTE9BVDMyEAMSDAoIREFURVRJTUUQBBITCg9MSVNUX09GX1NUUklOR1MQ",
            "BSIxCgdDb250ZXh0EhAKDExPQ0FMX1NZU1RFTRAAEhQKEElOVEVSQUNUSVZF",
            "X1VTRVIQASKbBwoOQWN0aW9uUmVzcG9uc2USDwoHdmVyc2lvbhgBIAEoDRIS",
            "CgphY3Rpb25fdWlkGAIgASgJEhMKC3JlcXVlc3RfdWlkGAMgASgNEj4KBnN0",
            "YXR1cxgEIAEoDjIuLmVuZHBvaW50X3Byb3RvLkFjdGlvblJlc3BvbnNlLkV4",
            "ZWN1dGlvblN0YXR1cxIWCg5zdGF0dXNfZGV0YWlscxgFIAEoCRIZChFzY3Jp",
            "cHRfZXhpdF9jb2RlcxgGIAMoDRIbChNzZXJ2aWNlX2Vycm9yX2NvZGVzGAcg",
            "AygNEjUKB291dHB1dHMYCCADKAsyJC5lbmRwb2ludF9wcm90by5BY3Rpb25S",
            "ZXNwb25zZS5WYWx1ZRIwCghwbGF0Zm9ybRgJIAEoDjIeLmVuZHBvaW50X3By",
            "b3RvLkRldmljZVBsYXRmb3JtEigKB3B1cnBvc2UYCiABKA4yFy5lbmRwb2lu",
            "dF9wcm90by5QdXJwb3NlEjUKDnRyaWdnZXJfbWV0aG9kGAsgASgOMh0uZW5k",
            "cG9pbnRfcHJvdG8uVHJpZ2dlck1ldGhvZBI+CgZpbnB1dHMYDCADKAsyLi5l",
            "bmRwb2ludF9wcm90by5BY3Rpb25SZXF1ZXN0LkFjdGlvbkRhdGEuSW5wdXQS",
            "PgoIb3V0cHV0czIYDSADKAsyLC5lbmRwb2ludF9wcm90by5BY3Rpb25SZXNw",
            "b25zZS5PdXRwdXRzMkVudHJ5Gh8KDUxpc3RPZlN0cmluZ3MSDgoGdmFsdWVz",
            "GAEgAygJGgYKBE51bGwaxwEKBVZhbHVlEg0KA3N0chgBIAEoCUgAEg0KA2kz",
            "MhgCIAEoDUgAEg0KA2YzMhgDIAEoAkgAEhIKCGRhdGV0aW1lGAQgASgNSAAS",
            "PwoHc3RyaW5ncxgFIAEoCzIsLmVuZHBvaW50X3Byb3RvLkFjdGlvblJlc3Bv",
            "bnNlLkxpc3RPZlN0cmluZ3NIABIzCgRudWxsGAYgASgLMiMuZW5kcG9pbnRf",
            "cHJvdG8uQWN0aW9uUmVzcG9uc2UuTnVsbEgAQgcKBXZhbHVlGlUKDU91dHB1",
            "dHMyRW50cnkSCwoDa2V5GAEgASgJEjMKBXZhbHVlGAIgASgLMiQuZW5kcG9p",
            "bnRfcHJvdG8uQWN0aW9uUmVzcG9uc2UuVmFsdWU6AjgBIisKD0V4ZWN1dGlv",
            "blN0YXR1cxILCgdGQUlMVVJFEAASCwoHU1VDQ0VTUxABIroCChNBY3Rpb25S",
            "ZXF1ZXN0U2NyaXB0Eg8KB3ZlcnNpb24YASABKA0SFgoOc3ludGF4X3ZlcnNp",
            "b24YAiABKA0SEgoKYWN0aW9uX3VpZBgDIAEoCRITCgtmZWF0dXJlX3NldBgE",
            "IAEoDBIwCghwbGF0Zm9ybRgFIAEoDjIeLmVuZHBvaW50X3Byb3RvLkRldmlj",
            "ZVBsYXRmb3JtEj4KBmlucHV0cxgGIAMoCzIuLmVuZHBvaW50X3Byb3RvLkFj",
            "dGlvblJlcXVlc3QuQWN0aW9uRGF0YS5JbnB1dBIoCgdwdXJwb3NlGAcgASgO",
            "MhcuZW5kcG9pbnRfcHJvdG8uUHVycG9zZRI1Cg50cmlnZ2VyX21ldGhvZBgI",
            "IAEoDjIdLmVuZHBvaW50X3Byb3RvLlRyaWdnZXJNZXRob2Qi4gEKG1JlbW90",
            "ZUFjdGlvbnNTZXJ2aWNlTWVzc2FnZRI3Cg5hY3Rpb25fcmVxdWVzdBgBIAEo",
            "CzIdLmVuZHBvaW50X3Byb3RvLkFjdGlvblJlcXVlc3RIABI5Cg9hY3Rpb25f",
            "cmVzcG9uc2UYAiABKAsyHi5lbmRwb2ludF9wcm90by5BY3Rpb25SZXNwb25z",
            "ZUgAEkQKFWFjdGlvbl9yZXF1ZXN0X3NjcmlwdBgDIAEoCzIjLmVuZHBvaW50",
            "X3Byb3RvLkFjdGlvblJlcXVlc3RTY3JpcHRIAEIJCgdtZXNzYWdlKiwKDkRl",
            "dmljZVBsYXRmb3JtEg4KCldJTkRPV1NfT1MQABIKCgZNQUNfT1MQASpICgdQ",
            "dXJwb3NlEg0KCVVOREVGSU5FRBAAEhMKD0RBVEFfQ09MTEVDVElPThABEg8K",
            "C1JFTUVESUFUSU9OEAISCAoEQk9USBADKkAKDVRyaWdnZXJNZXRob2QSCwoH",
            "VU5LTk9XThAAEg0KCUFVVE9NQVRJQxABEgcKA0FQSRACEgoKBk1BTlVBTBAD",
            "QjAKJmNvbS5uZXh0aGluay5lbmRwb2ludC5tZXNzYWdlcy5hY3Rpb25zQgZB",
            "Y3Rpb25iBnByb3RvMw=="));
      // The empty array means this schema is built with no dependency descriptors. The type info
      // is matched to the descriptor by position, not by name. The first array lists the top-level
      // enums DevicePlatform, Purpose and TriggerMethod. Each message entry then gives its CLR
      // type and parser, its property names in field order, any oneof names ("Value" on Value,
      // "Message" on RemoteActionsServiceMessage), its nested enums and its nested messages. The
      // final null in ActionResponse's nested list fills a slot that has no generated class.
      // Reordering any entry breaks the binding.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::EndpointProto.DevicePlatform), typeof(global::EndpointProto.Purpose), typeof(global::EndpointProto.TriggerMethod), }, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.ActionRequest), global::EndpointProto.ActionRequest.Parser, new[]{ "Version", "ActionUid", "RequestUid", "Cacheable", "Action", "Hash", "TimeoutSeconds", "ExecutionCtx", "Purpose", "TriggerMethod" }, null, new[]{ typeof(global::EndpointProto.ActionRequest.Types.OutputType), typeof(global::EndpointProto.ActionRequest.Types.Context) }, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.ActionRequest.Types.ActionData), global::EndpointProto.ActionRequest.Types.ActionData.Parser, new[]{ "Script", "Inputs", "Outputs" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.ActionRequest.Types.ActionData.Types.Input), global::EndpointProto.ActionRequest.Types.ActionData.Types.Input.Parser, new[]{ "Name", "Value" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.ActionRequest.Types.ActionData.Types.Output), global::EndpointProto.ActionRequest.Types.ActionData.Types.Output.Parser, new[]{ "Type", "Name" }, null, null, null)})}),
            new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.ActionResponse), global::EndpointProto.ActionResponse.Parser, new[]{ "Version", "ActionUid", "RequestUid", "Status", "StatusDetails", "ScriptExitCodes", "ServiceErrorCodes", "Outputs", "Platform", "Purpose", "TriggerMethod", "Inputs", "Outputs2" }, null, new[]{ typeof(global::EndpointProto.ActionResponse.Types.ExecutionStatus) }, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.ActionResponse.Types.ListOfStrings), global::EndpointProto.ActionResponse.Types.ListOfStrings.Parser, new[]{ "Values" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.ActionResponse.Types.Null), global::EndpointProto.ActionResponse.Types.Null.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.ActionResponse.Types.Value), global::EndpointProto.ActionResponse.Types.Value.Parser, new[]{ "Str", "I32", "F32", "Datetime", "Strings", "Null" }, new[]{ "Value" }, null, null),
            null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.ActionRequestScript), global::EndpointProto.ActionRequestScript.Parser, new[]{ "Version", "SyntaxVersion", "ActionUid", "FeatureSet", "Platform", "Inputs", "Purpose", "TriggerMethod" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.RemoteActionsServiceMessage), global::EndpointProto.RemoteActionsServiceMessage.Parser, new[]{ "ActionRequest", "ActionResponse", "ActionRequestScript" }, new[]{ "Message" }, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
