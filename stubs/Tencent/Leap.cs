// Stand-in for Tencent's Leap SDK: the types the Leap fragments in src name.
// The fragments use them only as parameter and return types, so they carry no members.
namespace Leap
{
    public class LeapResult { }
    public class LeapAccountInfo { }
    public class WakeupRet { }
    public class RegisterInfo { }
    public class PayOrderInfo { }
    public class PayResponseInfo { }
    public class LoadDataResponseInfo { }
    public class FlushDataResponseInfo { }
}
