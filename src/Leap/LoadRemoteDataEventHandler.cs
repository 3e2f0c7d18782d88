/*
 * Callback that receives the response to a remote data load.
 */
namespace Leap
{
    public delegate void LoadRemoteDataEventHandler(LoadDataResponseInfo buffer);
}
