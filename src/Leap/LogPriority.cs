/*
 * Log levels from Debug 0 to None 5, with the same values as the GCloud LogPriority.
 */
namespace Leap {
    public enum LogPriority {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Event = 3,
        Error = 4,
        None = 5,
    }
}
