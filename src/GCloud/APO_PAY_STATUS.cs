/*
 * Pay state codes, with -1 for a state that is unknown and 0 for success.
 */
namespace GCloud
{
    public enum APO_PAY_STATUS
    {
        APO_PAYSTATE_PAYUNKOWN = -1,
        APO_PAYSTATE_PAYSUCC = 0,
        APO_PAYSTATE_PAYCANCEL = 1,
        APO_PAYSTATE_PAYERROR = 2,
    }
}
