/*
 * Error codes grouped by range: 0 to 15 general, 20 to 27 sign-in and connection, 40 to 44 remote
 * data, 50 to 52 payment, and 10000 for other errors. The gaps between groups have no name, so
 * code should not assume that every integer maps to a member.
 */
namespace Leap
{
    public enum LeapErrorCode
    {
        Success = 0,
        InnerError = 1,
        NetworkException = 2,
        Timeout = 3,
        InvalidArgument = 4,
        UnderProcessing = 5,
        Unknown = 6,
        Empty = 7,
        UserCancel = 8,
        Uninitialized = 9,
        NotSupported = 10,
        NotInstalled = 11,
        RpcError = 12,
        NoPermission = 13,
        InvalidGameId = 14,
        NeedRealNameAuth = 15,
        NeedSignIn = 20,
        SignInFailed = 21,
        AuthFailed = 22,
        AuthExpired = 23,
        PeerCloseConnection = 24,
        PeerStopSession = 25,
        StayInQueue = 26,
        SvrIsFull = 27,
        OverlappingAccess = 40,
        FailedToAllocate = 41,
        FlushInvalidData = 42,
        FlushOverflowKeyLimit = 43,
        LoadNoData = 44,
        PayError = 50,
        SetDeliveredNonexistent = 51,
        SetDeliveredParamsInvalid = 52,
        OtherError = 10000
    }
}
