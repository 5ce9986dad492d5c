/*
 * Tests the data layer's DTO serializer and incoming-message parsing. A definition must survive a
 * serialize/deserialize round trip, a definition with syntax version 5 must end in
 * UnsupportedVersionException, and bytes that cannot be parsed must surface as
 * DeserializationFailedException wrapping protobuf's InvalidProtocolBufferException. ParseMessage
 * must turn a GenericMessage into an incoming message that exposes the header type, request id and
 * user SID, and must report bad bytes as an invalid result rather than throwing.
 */
using System;
using EndpointProto;
using Google.Protobuf;
using Meltalia.Tray.Comm.Parsing;
using Meltalia.Tray.Data;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Exceptions;
using Xunit;
using Definition = Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition;

namespace ValroDor.Tests
{
    public class DataTests
    {
        private static readonly Meltalia.Tray.Data.Services.Interfaces.IDtoSerializer Serializer = DataServicesFactory.CreateDtoSerializer();

        /// <summary>
        /// Only the syntax version varies, so the same small definition serves both the round-trip
        /// test and the rejection test.
        /// </summary>
        private static Definition NewDefinition(uint syntaxVersion) => new Definition
        {
            SyntaxVersion = syntaxVersion,
            MainLanguage = "en",
            Priority = "urgent",
            Questions = { new Definition.Types.Question { Id = "q1", Type = "SingleAnswer", Options = { new Definition.Types.Option { Id = "a1", Value = -2 } } } }
        };

        [Fact]
        public void DefinitionSurvivesSerialization()
        {
            var definition = NewDefinition(6);

            // Generated protobuf messages compare field by field, so any field lost in the round
            // trip fails this check.
            Assert.Equal(definition, Serializer.DeserializeDefinition(Serializer.SerializeDefinition(definition)));
        }

        [Fact]
        public void WrongVersionOrCorruptBytesRaiseTheDataExceptions()
        {
            // The lambda covers both calls, so the test fixes only that version 5 ends in this
            // exception, while version 6 round-trips.
            Assert.Throws<UnsupportedVersionException>(() => Serializer.DeserializeDefinition(Serializer.SerializeDefinition(NewDefinition(5))));

            var corrupt = ByteString.CopyFrom(0x0A, 0x10, 0x41);
            var ex = Assert.Throws<DeserializationFailedException>(() => Serializer.DeserializeDefinition(corrupt));
            // The underlying protobuf parse error is kept as the inner exception.
            Assert.IsType<InvalidProtocolBufferException>(ex.InnerException);
        }
    
        [Fact]
        public void GenericMessageParsesIntoIncomingMessage()
        {
            var payload = new GetPubList { UserSid = "S-1-5-21-1", Id = "req-1" }.ToByteString();
            var message = new GenericMessage { Version = 1, Header = new Header { Service = "euf", Type = "get_pub_list" }.ToByteString(), Payload = payload };

            var valid = message.ToByteString().ParseMessage();
            Assert.True(valid.IsValid);
            Assert.Equal(("get_pub_list", "req-1", "S-1-5-21-1"), (valid.Header.Type, valid.Id, valid.UserSid));

            // Bad bytes do not throw here; they come back as an invalid result carrying a failure
            // message.
            var corrupt = ByteString.CopyFrom(0x12, 0x10, 0x41).ParseMessage();
            Assert.False(corrupt.IsValid);
            Assert.StartsWith("Deserialization failed", corrupt.ParsingFailure);
        }
    }
}
