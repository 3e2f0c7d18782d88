/*
 * Six log levels, numbered 0 through 5 in declaration order.
 */
namespace GCloud.MSDK
{
    public enum ApolloBuglyLogLevel
    {
        S = 0, E = 1, W = 2, I = 3, D = 4, V = 5
    }
}
