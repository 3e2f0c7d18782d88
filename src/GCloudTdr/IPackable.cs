/*
 * Paired interfaces that write and read a TLV encoding in a byte buffer, advancing used by ref.
 */
namespace GCloudTdr
{
    public interface IPackable
    {
        TdrError.ErrorType packTLV(ref byte[] buffer, int size, ref int used, bool useVarInt);
    }

    public interface IUnpackable
    {
        TdrError.ErrorType unpackTLV(ref byte[] buffer, int size, ref int used);
    }

}
