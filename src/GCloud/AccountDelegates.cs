/*
 * Callback signatures for account initialization, login, token refresh, logout and reset; each
 * receives a Result, and most also receive the matching payload.
 */
using System.Collections.Generic;

namespace GCloud
{
    public delegate void AccountInitializeHandle(Result result, ApolloBufferBase initInfo);
    public delegate void AccountLoginHandle(Result result, AccountInfo accountInfo);
    public delegate void RefreshAccessTokenHandler(Result result, List<Token> tokenList);
    public delegate void AccountLogoutHandle(Result result);
    public delegate void AccountResetHandle(Result result);
}
