/*
 * Quick-login interface; wake-up details reach the callback passed to SetQuickLoginNotify rather
 * than an event.
 */
namespace GCloud
{
    public delegate void ApolloQuickLoginNotify(ApolloWakeupInfo wakeupInfo);

    public interface IQuickLoginService : IServiceBase {
        void SwitchUser(bool useExternalAccount);
        void SetQuickLoginNotify(ApolloQuickLoginNotify callback);
    }
}
