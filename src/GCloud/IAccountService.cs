/*
 * Enums for client platform, encryption method, key-making mode, token kind and login channel, and
 * the account service interface built on them. Login, Logout, RefreshAccessToken and Reset return
 * void, so they give no result directly. The Result values for these operations come through
 * LoginEvent, LogoutEvent, RefreshAtkEvent and ResetEvent, and a caller subscribes to those events
 * before making the call.
 */
namespace GCloud
{
    public enum ClientType
    {
        None = 0,
        Android = 1,
        IOS = 2,
        PC = 3,
    }

    public enum EncryptMethod
    {
        None = 0,
        Tea = 1,
        QQ = 2,
        Aes = 3,
        Aes2 = 4,
    }

    public enum KeyMaking
    {
        None = 0,
        Auth = 1,
        Server = 2,
        RawDH = 3,
        EncDH = 4,
    }

    public enum TokenType
    {
        None = 0,
        Access = 1,
        Refresh = 2,
        Pay = 3,
    }

    public enum ChannelType
    {
        None = 0,
        Wechat = 1,
        QQ = 2,
        WTLogin = 3,
        /// <summary>
        /// Guest is 5 and no member has the value 4, so the channel values are not contiguous.
        /// </summary>
        Guest = 5,
        AutoLogin = 6,
        QQByQR = 7,
        WechatByQR = 8,
    }

    public interface IAccountService : IServiceBase
    {
        event AccountInitializeHandle InitializeEvent;
        event AccountLoginHandle LoginEvent;
        event AccountLogoutHandle LogoutEvent;
        event AccountResetHandle ResetEvent;
        event RefreshAccessTokenHandler RefreshAtkEvent;

        bool Initialize(ApolloBufferBase initInfo);
        void Login(ChannelType channel);
        void Logout();
        Result GetRecord(ref AccountInfo accountInfo);
        string GetAppId(ChannelType platform);
        void RefreshAccessToken();
        bool IsPlatformInstalled(ChannelType platform);
        bool IsPlatformSupportApi(ChannelType platform);
        void Reset();
    }
}
