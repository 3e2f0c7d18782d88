/*
 * Wake-up outcomes; any nonzero value means the user must log in or choose an account.
 */
namespace GCloud {
    /// <summary>
    /// MSDK统一唤起结果
    /// </summary>
    public enum ApolloWakeState {
        Success = 0,
        NeedLogin = 1,
        NeedSelectAccount = 2
    };
}
