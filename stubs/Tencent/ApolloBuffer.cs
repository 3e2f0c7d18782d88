// Stand-in for Tencent's GCloud (Apollo) SDK: the message buffers the fragments in src derive from
// (ActionBufferBase) and write to. Our own plain encoding: ints as 4 bytes big-endian, in the order
// written; a message is its BeforeEncode part, then its WriteTo part.
using System.Buffers.Binary;
using System.IO;

namespace GCloud
{
    public abstract class ApolloBufferBase
    {
        public void Encode(out byte[] data)
        {
            var writer = new ApolloBufferWriter();
            BeforeEncode(writer);
            WriteTo(writer);
            data = writer.GetBufferData();
        }

        public void Decode(byte[] data)
        {
            var reader = new ApolloBufferReader(data);
            BeforeDecode(reader);
            ReadFrom(reader);
        }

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

        public byte[] GetBufferData() { return stream.ToArray(); }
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
