using System.IO;
using System.Collections.Generic;

namespace TDM {
  /// <summary>
  /// Reads back what TBufferWriter writes: numbers byte-swapped by ByteConverter, strings and maps
  /// as a 4-byte count followed by their bytes or key/value pairs.
  /// </summary>
  public class TBufferReader {
    private BinaryReader reader;

    public TBufferReader(byte[] data) {
      reader = new BinaryReader(new MemoryStream(data));
    }

    public void Read(ref int i) {
      i = ByteConverter.ReverseEndian(reader.ReadInt32());
    }

    public void Read(ref string s) {
      int length = 0;
      Read(ref length);
      s = ByteConverter.Bytes2String(reader.ReadBytes(length));
    }

    public void Read(ref Dictionary<string, string> d) {
      int count = 0;
      Read(ref count);
      d = new Dictionary<string, string>(count);
      for (int i = 0; i < count; i++) {
        string key = null, value = null;
        Read(ref key);
        Read(ref value);
        d[key] = value;
      }
    }
  }
}
