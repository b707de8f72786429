/*
 * Attribute holding a byte array of nullability flags, built either from a single byte or from a
 * supplied array.
 */
namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
internal sealed class NullableAttribute : Attribute
{
    public readonly byte[] NullableFlags;

    /// <summary>
    /// Wraps the single byte in a one-element array, so both constructors expose the same array
    /// shape.
    /// </summary>
    public NullableAttribute(byte e)
    {
        NullableFlags = new byte[]
        {
e
        };
    }

    public NullableAttribute(byte[] e)
    {
        NullableFlags = e;
    }
}
