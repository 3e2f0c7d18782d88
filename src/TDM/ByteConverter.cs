using System.Buffers.Binary;
using System.Text;

namespace TDM {
  /// <summary>
  /// Byte order and text helpers of TBufferWriter/TBufferReader. ReverseEndian always swaps, so the
  /// little-endian BinaryWriter puts numbers on the wire big-endian. Strings are UTF-8.
  /// </summary>
  public static class ByteConverter {
    public static short ReverseEndian(short v) { return BinaryPrimitives.ReverseEndianness(v); }
    public static int ReverseEndian(int v) { return BinaryPrimitives.ReverseEndianness(v); }
    public static uint ReverseEndian(uint v) { return BinaryPrimitives.ReverseEndianness(v); }
    public static long ReverseEndian(long v) { return BinaryPrimitives.ReverseEndianness(v); }
    public static ulong ReverseEndian(ulong v) { return BinaryPrimitives.ReverseEndianness(v); }

    public static byte[] String2Bytes(string s) {
      return s == null ? null : Encoding.UTF8.GetBytes(s);
    }

    public static string Bytes2String(byte[] b) {
      return Encoding.UTF8.GetString(b);
    }
  }
}
