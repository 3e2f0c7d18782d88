using UnityEngine;

/// <summary>
/// Device facts from the Android activity (Init fetches it once, at the start through LORVOTEC.Init).
/// </summary>
public static class GetSystemInfo
{
	static AndroidJavaObject activity;

	public static void Init()
	{
		using (AndroidJavaClass c = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activity = c.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	public static string GetNetworkType()
	{
		return activity.Call<string>("getNetworkType");
	}

	public static string GetIMSI()
	{
		return activity.Call<string>("getIMSI");
	}
}
