/*
 * Log levels run from Debug 0 to None 5. LogDelegate receives the message as a native pointer,
 * while LogHandler receives it as a string.
 */
namespace GCloud {
    internal delegate void LogDelegate(LogPriority pri, System.IntPtr msg);
    public delegate void LogHandler(LogPriority pri, string msg);

    public enum LogPriority
    {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Event = 3,
        Error = 4,
        None = 5,
    }
}
