namespace TDM {
  /// <summary>
  /// A message for the TDataMaster library: its bytes are what WriteTo writes, in that order.
  /// </summary>
  public abstract class TBufferBase {
    public void Encode(out byte[] data) {
      TBufferWriter writer = new TBufferWriter();
      Encode(writer);
      data = writer.GetBufferData();
    }

    public void Encode(TBufferWriter writer) {
      WriteTo(writer);
    }

    public abstract void WriteTo(TBufferWriter writer);

    public abstract void ReadFrom(TBufferReader reader);
  }
}
