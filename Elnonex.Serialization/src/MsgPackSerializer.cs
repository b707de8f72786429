/*
 * Pairs Serialize and Deserialize overloads for each primitive type, each forwarding directly to
 * MessagePackWriter or MessagePackReader, so a caller picks the overload by the argument's type
 * and must read values back in the order they were written. Nil has its own write call and a
 * check-and-consume call to use before reading a value that may be absent. Guids travel as
 * MessagePack binary holding their byte-array form, and a nil in that position reads back as
 * Guid.Empty.
 */
namespace Elnonex.Serialization
{
    using MessagePack;
    using System;

    public class MsgPackSerializer
    {
        public static void Serialize(ref MessagePackWriter writer, bool x)
        {
            writer.Write(x);
        }

        public static void Deserialize(ref MessagePackReader reader, out bool x)
        {
            x = reader.ReadBoolean();
        }

        public static void Serialize(ref MessagePackWriter writer, byte x)
        {
            writer.Write(x);
        }

        public static void Deserialize(ref MessagePackReader reader, out byte x)
        {
            x = reader.ReadByte();
        }
        

        public static void Serialize(ref MessagePackWriter writer, int x)
        {
            writer.Write(x);
        }

        public static void Deserialize(ref MessagePackReader reader, out int x)
        {
            x = reader.ReadInt32();
        }

        /// <summary>
        /// Same read as the out overload above, returning the value instead of assigning a
        /// parameter.
        /// </summary>
        public static int DeserializeInt(ref MessagePackReader reader)
        {
            return reader.ReadInt32();
        }



        public static void Serialize(ref MessagePackWriter writer, uint x)
        {
            writer.Write(x);
        }

        public static void Deserialize(ref MessagePackReader reader, out uint x)
        {
            x = reader.ReadUInt32();
        }
        

        public static void Serialize(ref MessagePackWriter writer, long x)
        {
            writer.Write(x);
        }

        public static void Deserialize(ref MessagePackReader reader, out long x)
        {
            x = reader.ReadInt64();
        }
        

        public static void Serialize(ref MessagePackWriter writer, ulong x)
        {
            writer.Write(x);
        }

        public static void Deserialize(ref MessagePackReader reader, out ulong x)
        {
            x = reader.ReadUInt64();
        }
        

        public static void Serialize(ref MessagePackWriter writer, double x)
        {
            writer.Write(x);
        }

        public static void Deserialize(ref MessagePackReader reader, out double x)
        {
            x = reader.ReadDouble();
        }
        

        public static void Serialize(ref MessagePackWriter writer, float x)
        {
            writer.Write(x);
        }

        public static void Deserialize(ref MessagePackReader reader, out float x)
        {
            x = reader.ReadSingle();
        }
        

        public static void SerializeNil(ref MessagePackWriter writer)
        {
            writer.WriteNil();
        }

        /// <summary>
        /// Peeks at the next token and consumes it only when it is nil, so after a false result the
        /// reader still sits on the real value and the caller must read it next.
        /// </summary>
        public static bool IsNilRead(ref MessagePackReader reader)
        {
            if (reader.IsNil)
            {
                reader.ReadNil();
                return true;
            }
            return false;
        }


        public static void Serialize(ref MessagePackWriter writer, string s)
        {
            writer.Write(s);
        }

        public static void Deserialize(ref MessagePackReader reader, out string x)
        {
            x = reader.ReadString(); 
        }

        /// <summary>
        /// Same read as the out overload above, returning the string directly.
        /// </summary>
        public static string DeserializeString(ref MessagePackReader reader)
        {
            return reader.ReadString();
        }
        

        public static void Serialize(ref MessagePackWriter writer, Guid x)
        {
            // ToByteArray yields 16 bytes, which are written as a single binary value, not as a
            // string.
            writer.Write(x.ToByteArray());
        }
        
        public static void Deserialize(ref MessagePackReader reader, out Guid x)
        {
            // ReadBytes gives no value for a nil token, and that case maps to Guid.Empty instead
            // of failing.
            var raw = reader.ReadBytes(); 
            if(!raw.HasValue)
            {
                x = Guid.Empty;
                return;
            }

            // Only the first memory segment of the sequence is used, so all 16 bytes must lie in
            // it; the Guid constructor throws if that array is not exactly 16 bytes long.
            foreach (var span in raw.Value)
            {
                x = new Guid(span.ToArray());
                return;
            }

            // Reached only when the byte sequence enumerates no segment at all.
            throw new Exception("Invalid guid");
        }
    }
}
