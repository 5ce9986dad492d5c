/*
 * Holds the two codecs the data layer uses: XmlSerializer for XElement and protobuf for
 * ByteString. Each codec rewraps the library's failure type into the project's own exceptions. The
 * XML pair takes a serializer factory as a parameter. GetSerializerForType, the factory passed in
 * practice, builds a new serializer on every call.
 */
using System;
using System.Xml.Linq;
using Google.Protobuf;
using Meltalia.Tray.Data.Exceptions;
using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Operations {
  public static class SerializationOperations {
    public static TData Deserialize<TData>(this XElement content, Func<Type, XmlSerializer> getSerializerForType) {
      using (var reader = content.CreateReader()) {
        try {
          return (TData) getSerializerForType(typeof(TData)).Deserialize(reader);
        }
        catch (InvalidOperationException ex) {
          // XmlSerializer reports failures as InvalidOperationException with the real cause
          // inside, so the inner exception is what gets reported.
          throw new DeserializationFailedException(typeof(TData), ex.InnerException);
        }
      }
    }

    public static XElement Serialize<TData>(this TData data, Func<Type, XmlSerializer> getSerializerForType) {
      // The serializer writes into an empty document, and its Root becomes the result. The using
      // block closes the writer before Root is read, which commits the written nodes to the
      // document.
      var document = new XDocument();
      using (var writer = document.CreateWriter()) {
        try {
          getSerializerForType(typeof(TData)).Serialize(writer, data);
        }
        catch (InvalidOperationException ex) {
          throw new SerializationFailedException(typeof(TData), ex.InnerException);
        }
      }

      return document.Root;
    }

    public static XmlSerializer GetSerializerForType(Type type) => new XmlSerializer(type);

    public static ByteString Serialize(this IMessage input) => input.ToByteString();

    public static T Deserialize<T>(this ByteString data)
      where T : IMessage, new() {
      try {
        // The bytes are merged into a fresh instance, so an empty ByteString yields a message with
        // every field at its default.
        var result = new T();
        result.MergeFrom(data);
        return result;
      }
      catch (InvalidProtocolBufferException ex) {
        // Malformed bytes raise InvalidProtocolBufferException, which is rewrapped with the target
        // type.
        throw new DeserializationFailedException(typeof(T), ex);
      }
    }
  }
}
