// Stand-in for the analytics SDKs (Umeng's Unity analytics, TalkingData Game Analytics with its
// account API): no service is reached; each call is recorded in StandIn.Android.Log as
// "Class.Method(args)", e.g. "TalkingDataGA.OnEvent(StartShare)".
using StandIn;

namespace Umeng
{
	public static class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Android.Record("Umeng.Analytics.StartWithAppKeyAndChannelId", appKey, channelId); }
		public static void Event(string eventId) { Android.Record("Umeng.Analytics.Event", eventId); }
	}
}

public static class TalkingDataGA
{
	public static void OnStart(string appId, string channelId) { Android.Record("TalkingDataGA.OnStart", appId, channelId); }
	public static void OnEnd() { Android.Record("TalkingDataGA.OnEnd"); }
	public static void OnEvent(string actionId) { Android.Record("TalkingDataGA.OnEvent", actionId); }
}

public static class TDGAAccount
{
	public static void SetAccount(string accountId) { Android.Record("TDGAAccount.SetAccount", accountId); }
}
