/*
 * Converts a MulticastDnsConfiguration to and from MessagePack as a flat sequence: a version
 * number, then Enabled, the three ports and the server name. Serialize writes nil for a null
 * object. The out overload of Deserialize turns nil back into null and otherwise allocates and
 * fills a new object. Field order is the wire format, so any change must be made identically in
 * Serialize and in the filling Deserialize.
 */
using System.Buffers;
using Elnonex.Rpc.Managed;
using Elnonex.Rpc.Managed.Internal;
using Elnonex.Serialization;
using MessagePack;

namespace SystemReports
{
    public class MulticastDnsSerializer
    {

        public static void Serialize(ref MessagePackWriter writer, MulticastDnsConfiguration obj)
        {
            if (obj == null)
            {
                MsgPackSerializer.SerializeNil(ref writer);
                return;
            }

            // Always writes 0 as the version; Deserialize reads this value first to move past it.
            MsgPackSerializer.Serialize(ref writer, 0); //version

            MsgPackSerializer.Serialize(ref writer, obj.Enabled); //Enabled

            MsgPackSerializer.Serialize(ref writer, obj.VmsServerPort); //VmsServerPort

            MsgPackSerializer.Serialize(ref writer, obj.HttpServerPort); //HttpServerPort

            MsgPackSerializer.Serialize(ref writer, obj.RtspServerPort); //RtspServerPort

            MsgPackSerializer.Serialize(ref writer, obj.VmsServerName); //VmsServerName

        }

        /// <summary>
        /// Expects the caller to have done the nil check and the reader to be positioned at the
        /// version.
        /// </summary>
        public static void Deserialize(ref MessagePackReader reader, MulticastDnsConfiguration obj)
        {
            int version;
            MsgPackSerializer.Deserialize(ref reader, out version);

            bool Enabled;
            MsgPackSerializer.Deserialize(ref reader, out Enabled);
            obj.Enabled = Enabled;

            int VmsServerPort;
            MsgPackSerializer.Deserialize(ref reader, out VmsServerPort);
            obj.VmsServerPort = VmsServerPort;

            int HttpServerPort;
            MsgPackSerializer.Deserialize(ref reader, out HttpServerPort);
            obj.HttpServerPort = HttpServerPort;

            int RtspServerPort;
            MsgPackSerializer.Deserialize(ref reader, out RtspServerPort);
            obj.RtspServerPort = RtspServerPort;

            string VmsServerName;
            MsgPackSerializer.Deserialize(ref reader, out VmsServerName);
            obj.VmsServerName = VmsServerName;

        }


        public static void Deserialize(ref MessagePackReader reader, out MulticastDnsConfiguration obj)
        {
            var isNilRead = MsgPackSerializer.IsNilRead(ref reader);
            if (isNilRead)
            {
                obj = null;
                return;
            }

            obj = new MulticastDnsConfiguration();
            Deserialize(ref reader, obj);
        }
    }

}
