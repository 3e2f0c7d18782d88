// Stand-in for Tencent's GCloud (Apollo) SDK: the message buffers the fragments in src derive from
// (ActionBufferBase) and write to. Our own plain encoding: ints as 4 bytes big-endian, in the order
// written. Nothing in the game encodes or decodes a message, so only the hooks it overrides are here.
using System.Buffers.Binary;
using System.IO;

namespace GCloud
{
    public abstract class ApolloBufferBase
    {
        // Hooks run before the body; a plain message has nothing there.
        protected virtual void BeforeEncode(ApolloBufferWriter writer) { }
        protected virtual void BeforeDecode(ApolloBufferReader reader) { }

        public abstract void WriteTo(ApolloBufferWriter writer);
        public abstract void ReadFrom(ApolloBufferReader reader);
    }

    public class ApolloBufferWriter
    {
        private readonly MemoryStream stream = new MemoryStream();

        public void Write(int v)
        {
            var b = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(b, v);
            stream.Write(b, 0, 4);
        }
    }

    public class ApolloBufferReader
    {
        private readonly byte[] data;
        private int pos;

        public ApolloBufferReader(byte[] data) { this.data = data; }

        public void Read(ref int v)
        {
            v = BinaryPrimitives.ReadInt32BigEndian(new System.ReadOnlySpan<byte>(data, pos, 4));
            pos += 4;
        }
    }
}
