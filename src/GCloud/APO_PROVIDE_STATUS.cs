/*
 * Only two values are named, so any other integer cast to this type matches no member.
 */
namespace GCloud
{
	public enum APO_PROVIDE_STATUS
	{
		APO_PAYPROVIDESTATE_UNKOWN    = -1, //未知状态
		APO_PAYPROVIDESTATE_SUCC      =  0, //成功
	}
}
