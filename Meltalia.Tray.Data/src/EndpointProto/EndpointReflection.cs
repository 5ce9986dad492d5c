/*
 * Builds the protobuf file descriptor for Endpoint.proto from a Base64-encoded serialized
 * descriptor and exposes it through Descriptor. The descriptor imports no other files. It binds
 * three message types to their CLR classes and parsers: UnknownMessage with no fields,
 * GenericMessage with Version, Header and Payload, and Header with Service and Type.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EndpointProto {

    /// <summary>Holder for reflection information generated from Endpoint.proto</summary>
    public static partial class EndpointReflection {

        #region Descriptor
        /// <summary>File descriptor for Endpoint.proto</summary>
        public static pbr::FileDescriptor Descriptor {
            get { return descriptor; }
        }
        private static pbr::FileDescriptor descriptor;

        /// <summary>
        /// The static constructor runs before the first read of Descriptor, so callers always see
        /// the built descriptor. If parsing fails, every later access to the class throws
        /// TypeInitializationException.
        /// </summary>
        static EndpointReflection() {
            byte[] descriptorData = global::System.Convert.FromBase64String(
                string.Concat(
                  "Cg5FbmRwb2ludC5wcm90bxIOZW5kcG9pbnRfcHJvdG8iEAoOVW5rbm93bk1l",
                  "c3NhZ2UiQgoOR2VuZXJpY01lc3NhZ2USDwoHdmVyc2lvbhgBIAEoDRIOCgZo",
                  "ZWFkZXIYAiABKAwSDwoHcGF5bG9hZBgDIAEoDCInCgZIZWFkZXISDwoHc2Vy",
                  "dmljZRgBIAEoCRIMCgR0eXBlGAIgASgJQiYKHmNvbS5uZXh0aGluay5lbmRw",
                  "b2ludC5tZXNzYWdlc0IEQmFzZWIGcHJvdG8z"));
            // Each property-name array maps, in order, to the fields declared for that message in
            // the descriptor. Reordering the names breaks the link between fields and C#
            // properties.
            descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
                new pbr::FileDescriptor[] { },
                new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
                new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.UnknownMessage), global::EndpointProto.UnknownMessage.Parser, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.GenericMessage), global::EndpointProto.GenericMessage.Parser, new[]{ "Version", "Header", "Payload" }, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::EndpointProto.Header), global::EndpointProto.Header.Parser, new[]{ "Service", "Type" }, null, null, null)
                }));
        }
        #endregion

    }
}

#endregion Designer generated code
