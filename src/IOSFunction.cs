/*
 * Thin static wrappers that forward each call to a native function of the same name with a leading
 * underscore, bound through __Internal so it is linked into the iOS app itself.
 */
using System.Runtime.InteropServices;

public class IOSFunction
{
    [DllImport ("__Internal")]
    private static extern void _RateApp(string appid);

    [DllImport ("__Internal")]
    private static extern void _CopyURL(string url);

    [DllImport ("__Internal")]
    private static extern void _OpenWX();
	
	public static void RateApp(string appid)
	{
		_RateApp(appid);
	}

    public static void CopyURL(string url)
    {
		_CopyURL(url);
    }

    public static void OpenWX()
    {
        _OpenWX();
    }

}
