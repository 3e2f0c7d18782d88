namespace TDM {
  /// <summary>
  /// The log level set through ITDataMaster.SetLogLevel (the native library gets it too).
  /// </summary>
  public static class TLog {
    public static TLogPriority Level;
  }
}
