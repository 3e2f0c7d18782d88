/*
 * Reachability states; 0 means no network, and the higher values name the link type.
 */
namespace GCloud
{
    public enum NetworkState
    {
        NotReachable = 0,
        ReachableViaWWAN = 1,
        ReachableViaWiFi = 2,
    }
}
