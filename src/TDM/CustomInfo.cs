/*
 * Carries an event's extra string key-value pairs and serializes them as a count followed by each
 * key and value.
 */
using System;
using System.Collections.Generic;
namespace TDM {
  public class CustomInfo : TBufferBase {
    //定义为 key-value String->String 的map
    public Dictionary<string, string> KVInfo;

    public CustomInfo(Dictionary<string, string> info) {
      // Copies the given map, so later edits to the caller's dictionary are not seen here.
      KVInfo = new Dictionary<string, string> (info);
    }

    public override void WriteTo(TBufferWriter writer) {
      writer.Write (KVInfo);
    }

    public override void ReadFrom(TBufferReader reader) {
      reader.Read (ref KVInfo);
    }
  }
}
