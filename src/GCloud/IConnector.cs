/*
 * Route kinds, connector callback signatures and the connector interface. RecvedDataEvent and
 * RecvedUdpDataEvent carry no payload. A handler therefore pulls the bytes with ReadData or
 * ReadUdpData after it is signalled, and other events report their outcome as a Result.
 */
namespace GCloud
{
    public enum RouteType
    {
        None = 0,
        Zone = 1,
        Server = 2,
        LoginPosition = 3,
        Name = 4,
    }

    public delegate void ConnectEventHandler(Result result, ConnectedInfo loginInfo);

    public delegate void ConnectorErrorEventHandler(Result result);

    public delegate void ReconnectEventHandler(Result result);

    public delegate void DisconnectEventHandler(Result result);

    public delegate void RecvedDataHandler();

    public delegate void RecvedUdpDataHandler();

    public delegate void RouteChangedEventHandler(ulong serverId);

    public interface IConnector : IServiceBase
    {
        event ConnectEventHandler ConnectEvent;
        event ReconnectEventHandler ReconnectEvent;
        event DisconnectEventHandler DisconnectEvent;
        event RecvedDataHandler RecvedDataEvent;
        event RecvedUdpDataHandler RecvedUdpDataEvent;
        event ConnectorErrorEventHandler ErrorEvent;
        event RouteChangedEventHandler RouteChangedEvent;

        ConnectedInfo ConnectedInfo
        {
            get;
        }

        bool Connected
        {
            get;
        }

        Result Initialize(ConnectorInitInfoBase initInfo);
        /// <summary>
        /// When no timeout is passed, Connect and Reconnect both use 10.
        /// </summary>
        Result Connect(uint timeout = 10);
        Result Reconnect(uint timeout = 10);
        Result Disconnect();

        /// <summary>
        /// len defaults to -1, which no real byte count can be, so it marks that no explicit length
        /// was given.
        /// </summary>
        Result WriteData(byte[] data, RouteInfoBase routeInfo, int len = -1);
        Result ReadData(out byte[] buffer);
        /// <summary>
        /// This overload fills a buffer the caller supplies and reports the number of bytes written
        /// through realLength, so one array can be reused across reads. The out overload returns an
        /// array of its own instead.
        /// </summary>
        Result ReadData(ref byte[] buffer, ref int realLength);
        Result ReadUdpData(out byte[] buffer);
        /// <summary>
        /// Stop details come back as three separate ref ints rather than as one value.
        /// </summary>
        Result GetSessionStopReason(ref int result, ref int reason, ref int excode);
        Result ReportAccessToken(string accessToken, ulong expire);
    }
}
