/// <summary>
/// Social account channels; ToString() gives the channel names "QQ" and "WX" that MyMSdk and SyncTipCtrl compare.
/// </summary>
public enum UserType { QQ, WX }
