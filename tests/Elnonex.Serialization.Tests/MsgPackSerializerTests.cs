/*
 * Checks that MsgPackSerializer writes plain MessagePack into a ByteBufferWriter and reads it
 * back. One buffer of mixed values is read twice from the start: first with MessagePack's own
 * reader, then with MsgPackSerializer.Deserialize and IsNilRead in the same order. A second test
 * reads a nil as a Guid and expects Guid.Empty.
 */
using System;
using System.Buffers;
using Elnonex.Serialization;
using MessagePack;
using Xunit;

namespace Elnonex.Serialization.Tests
{
    public class MsgPackSerializerTests
    {
        [Fact]
        public void ValuesWrittenIntoTheBufferReadBackWithMessagePacksReader()
        {
            var group = Guid.NewGuid();
            // At 300 characters the string is too long for the short MessagePack string headers,
            // so the longer length form is exercised.
            var longText = new string('x', 300);
            var buffer = new ByteBufferWriter();
            var writer = new MessagePackWriter(buffer);
            MsgPackSerializer.Serialize(ref writer, 0);
            MsgPackSerializer.Serialize(ref writer, group);
            MsgPackSerializer.Serialize(ref writer, 9u);
            MsgPackSerializer.Serialize(ref writer, true);
            MsgPackSerializer.Serialize(ref writer, -8080);
            MsgPackSerializer.Serialize(ref writer, longText);
            MsgPackSerializer.SerializeNil(ref writer);
            MsgPackSerializer.Serialize(ref writer, 2.5);
            // MessagePackWriter buffers its output; without Flush the last bytes would not reach
            // the buffer before it is read.
            writer.Flush();

            Assert.Equal(buffer.GetReadOnlyMemory().Length, buffer.Length);
            var reader = new MessagePackReader(buffer.GetReadOnlyMemory());
            Assert.Equal(0, reader.ReadInt32());
            // A Guid is written as a binary value holding the 16 bytes of ToByteArray.
            Assert.Equal(group.ToByteArray(), reader.ReadBytes().Value.ToArray());
            Assert.Equal(9u, reader.ReadUInt32());
            Assert.True(reader.ReadBoolean());
            Assert.Equal(-8080, reader.ReadInt32());
            Assert.Equal(longText, reader.ReadString());
            Assert.True(reader.TryReadNil());
            Assert.Equal(2.5, reader.ReadDouble());
            Assert.True(reader.End);

            // A fresh reader starts over at the first byte for the second pass.
            reader = new MessagePackReader(buffer.GetReadOnlyMemory());
            MsgPackSerializer.Deserialize(ref reader, out int version);
            MsgPackSerializer.Deserialize(ref reader, out Guid readGroup);
            MsgPackSerializer.Deserialize(ref reader, out uint signature);
            MsgPackSerializer.Deserialize(ref reader, out bool enabled);
            MsgPackSerializer.Deserialize(ref reader, out int port);
            // A false IsNilRead must leave the string unread, since the string is deserialized
            // next; a true one must consume the nil, since the double follows it.
            Assert.False(MsgPackSerializer.IsNilRead(ref reader));
            MsgPackSerializer.Deserialize(ref reader, out string text);
            Assert.True(MsgPackSerializer.IsNilRead(ref reader));
            MsgPackSerializer.Deserialize(ref reader, out double number);
            Assert.Equal((0, group, 9u, true, -8080, longText, 2.5), (version, readGroup, signature, enabled, port, text, number));
        }

        [Fact]
        public void NilGuidReadsAsEmpty()
        {
            var buffer = new ByteBufferWriter();
            var writer = new MessagePackWriter(buffer);
            MsgPackSerializer.SerializeNil(ref writer);
            writer.Flush();

            var reader = new MessagePackReader(buffer.GetReadOnlyMemory());
            MsgPackSerializer.Deserialize(ref reader, out Guid value);
            Assert.Equal(Guid.Empty, value);
        }
    }
}
