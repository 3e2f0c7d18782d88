/*
 * Callback that receives the response to a remote data flush.
 */
namespace Leap {
    public delegate void FlushRemoteDataEventHandler(FlushDataResponseInfo buffer);
}
