/*
 * Log levels from Debug 0 to None 5, matching the other LogPriority enums.
 */
namespace TDM {
    public enum TLogPriority
    {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Event = 3,
        Error = 4,
        None = 5,
    }
}
