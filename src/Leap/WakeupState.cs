/*
 * Wake-up callback and outcomes, with the same values as ApolloWakeState.
 */
namespace Leap {
    public delegate void WakeupEventHandler(WakeupRet wakeupRet);

    public enum WakeupState
    {
        Success = 0,
        NeedLogin = 1,
        NeedSelectAccount = 2
    }
}
