using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine.UI;

public class BI : MonoBehaviour
{
	private static BI instance;
	
	private static string Platform = string.Empty;
	private static string IP = "-1";//IP地址
	private static string snid = "999";//账号SNID
	
	private static string Version;//应用程序版本
	private static string Channel;//渠道信息
	private static string DeviceID;//客户端唯一标识
	private static string Ratio;//手机的像素比例
	private static string Phone;//手机型号
	private static string System;//操作系统以及版本号
	private static string Service;//运营商信息
	private static string CPU;//CPU频率
	
	public static bool init;
	
	void Awake()
	{
		// Keeps the BI object alive across scene loads.
		Object.DontDestroyOnLoad(gameObject);
	}

	public static void Init(string did, string ratio, string phone, string system)
	{
	}

	private static string GetLocalIp()
	{
		// Returns the first address the host resolves to, whichever address family that is.
		string hostName = Dns.GetHostName();
		IPHostEntry hostEntry = Dns.GetHostEntry(hostName);
		IPAddress address = hostEntry.AddressList[0];
		return address.ToString();
	}

	/// <summary>
	/// Retries the same URL until a request succeeds, logging each error; it never ends while the
	/// request keeps failing.
	/// </summary>
	private static IEnumerator Report(string url)
	{
		while (true)
		{
			WWW www = new WWW(url);
			yield return www;
			if (www.error != null)
			{
				Debug.Log(www.error);
			}
			else
			{
				break;
			}
		}
	}

	//==========================
	//DAU统计
	//==========================
	public static void dau(string roleid, string nt)
	{
	}

	//==========================
	//安装
	//==========================
	public static void install()
	{
	}

	//==========================
	//货币
	//==========================
	public static void economy(string roleid, string amount, string value, string kingdom, string phylum, string classfield, string genus)
	{
	}

	//==========================
	//充值
	//==========================
	public static void payment(string roleid, string amount, string transactionid, string value2)
	{
	}

	//==========================
	//装备
	//==========================
	public static void equipment()
	{
	}

	//==========================
	//广告跟踪
	//==========================
	public static void count_adtracking(string roleid, string kingdom, string phylum)
	{
	}

	//==========================
	//计数器-创角
	//==========================
	public static void counter_创角(string roleid, string family)
	{
	}

	//==========================
	//计数器-任务
	//==========================
	public static void counter_任务(string roleid, string kingdom, string family, string genus)
	{
	}
}
