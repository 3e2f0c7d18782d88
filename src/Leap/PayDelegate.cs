/*
 * Payment response callback; unlike the other Leap callbacks, it returns a bool.
 */
namespace Leap
{
    public delegate bool PayDelegate(PayResponseInfo responseInfo);
}
