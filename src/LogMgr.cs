using UnityEngine;

/// <summary>
/// Debug log that writes only while debug is on (Function.OpenQA switches it with the QA panel).
/// </summary>
public static class LogMgr
{
	public static bool debug;

	public static void Log(string s)
	{
		if (debug) Debug.Log(s);
	}
}
