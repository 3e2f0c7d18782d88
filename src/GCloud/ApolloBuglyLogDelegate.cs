/*
 * Callback signatures: a log callback taking Unity's log condition, stack trace and LogType, plus
 * push, crash-message and feedback notifications.
 */
namespace GCloud {

    public delegate void ApolloBuglyLogDelegate(string condition, string stackTrace, UnityEngine.LogType type);

    public delegate void OnReceivedPushNotifyHandle(string alertDesc);

    public delegate void OnCrashExtMessageNotifyHandle();

    public delegate void OnFeedbackNotifyHandle(int flag, string desc);
}
