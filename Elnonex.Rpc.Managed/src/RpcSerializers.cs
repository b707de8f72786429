/*
 * Hand-written MessagePack encoding for the request and response headers that frame every call.
 * Each object is written as nil when null, or else as a leading integer 0 followed by its fields
 * in a fixed order. The Deserialize overloads read the leading integer, discard it, and then read
 * the fields in that same order, so a change to field order must be made in both directions. The
 * out overloads return null for a nil header and otherwise fill a new object.
 */
using MessagePack;
using Elnonex.Serialization;
using System;

namespace Elnonex.Rpc.Managed
{
    public class RpcObjectsSerializer
    {
        public static void Serialize(ref MessagePackWriter writer, Internal.CallMethodResponse obj)
        {
            if (obj == null)
            {
                MsgPackSerializer.SerializeNil(ref writer);
                return;
            }

            MsgPackSerializer.Serialize(ref writer, 0);

            // Codes travel as uint, so the enum's numbers are part of the wire format shared with
            // the other side.
            MsgPackSerializer.Serialize(ref writer, (uint)obj.ErrorCode);
            MsgPackSerializer.Serialize(ref writer, obj.ErrorText);
        }

        public static void Deserialize(ref MessagePackReader reader, Internal.CallMethodResponse obj)
        {
            MsgPackSerializer.Deserialize(ref reader, out int arrayItemCount);
            uint errorCodeR;
            MsgPackSerializer.Deserialize(ref reader, out errorCodeR);
            // The cast keeps any number, including ones RpcErrorCode does not name;
            // RequestSerializer reports those through its default case.
            obj.ErrorCode = (RpcErrorCode)errorCodeR;

            string errorTextR;
            MsgPackSerializer.Deserialize(ref reader, out errorTextR);
            obj.ErrorText = errorTextR;
        }

        public static void Deserialize(ref MessagePackReader reader, out Internal.CallMethodResponse obj)
        {
            if (MsgPackSerializer.IsNilRead(ref reader))
            {
                obj = null;
                return;
            }

            obj = new Internal.CallMethodResponse();
            Deserialize(ref reader, obj);
        }

        public static void Serialize(ref MessagePackWriter writer, Internal.CallMethodRequest obj)
        {
            if (obj == null)
            {
                MsgPackSerializer.SerializeNil(ref writer);
                return;
            }

            MsgPackSerializer.Serialize(ref writer, 0);

            // RpcCore reads these four fields and then hands the reader, positioned right after
            // Signature, to the stub.
            MsgPackSerializer.Serialize(ref writer, obj.GroupId);
            MsgPackSerializer.Serialize(ref writer, obj.InterfaceId);
            MsgPackSerializer.Serialize(ref writer, obj.MethodId);
            MsgPackSerializer.Serialize(ref writer, obj.Signature);
        }

        public static void Deserialize(ref MessagePackReader reader, Internal.CallMethodRequest obj)
        {
            // The leading integer is read only to advance the reader; its value is not checked.
            MsgPackSerializer.Deserialize(ref reader, out int arrayItemCount);

            System.Guid GroupIdR;
            MsgPackSerializer.Deserialize(ref reader, out GroupIdR);
            obj.GroupId = GroupIdR;

            System.Guid InterfaceIdR;
            MsgPackSerializer.Deserialize(ref reader, out InterfaceIdR);
            obj.InterfaceId = InterfaceIdR;

            int MethodIdR;
            MsgPackSerializer.Deserialize(ref reader, out MethodIdR);
            obj.MethodId = MethodIdR;

            int SignatureR;
            MsgPackSerializer.Deserialize(ref reader, out SignatureR);
            obj.Signature = SignatureR;

        }

        public static void Deserialize(ref MessagePackReader reader, out Internal.CallMethodRequest obj)
        {
            if (MsgPackSerializer.IsNilRead(ref reader))
            {
                obj = null;
                return;
            }

            obj = new Internal.CallMethodRequest();
            Deserialize(ref reader, obj);
        }
    }
}
namespace Elnonex.Rpc.Managed.Internal
{
    /// <summary>
    /// Header at the front of every reply; ErrorText can be null, as when RpcCore reports an
    /// unknown group.
    /// </summary>
    public class CallMethodResponse
    {
        public RpcErrorCode ErrorCode { get; set; }
        public string ErrorText { get; set; }
    }

    public class CallMethodRequest
    {
        public Guid GroupId { get; set; }
        public Guid InterfaceId { get; set; }
        public int MethodId { get; set; }
        public int Signature { get; set; }
    }
}
