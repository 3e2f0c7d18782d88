/*
 * Network change callbacks and a service that exposes the current NetworkState both by query and
 * through NetworkChangedEvent.
 */
namespace GCloud {
    public delegate void NetworkStateChanged(NetworkState state);
    public delegate void NetworkStateChangedNotify(NetworkState state);

    public interface INetworkService : IServiceBase {
        event NetworkStateChanged NetworkChangedEvent;
        NetworkState GetNetworkState();
    }
}
