/*
 * Result codes for a pay call; the values are not consecutive, so 1 and 4 through 9 have no name.
 */
namespace GCloud
{
    public enum APO_PAY_RESULT
    {
        APO_PAYRESULT_ERROR = -1,
        APO_PAYRESULT_SUCC = 0,
        APO_PAYRESULT_CANCEL = 2,
        APO_PAYRESULT_PARAMERROR = 3,
        APO_PAYRESULT_FRIEND_SUCC = 10,
    }
}
