/*
 * Remote data save and load; both calls return a long, and the responses come through the events.
 */
namespace Leap {
    public interface IProfileService {
        event FlushRemoteDataEventHandler FlushRemoteDataEvent;
        event LoadRemoteDataEventHandler LoadRemoteDataEvent;

        long FlushRemoteData(byte[] data, uint len);

        long LoadRemoteData();
    }
}
