/*
 * Stores device details through Init and reports analytics metrics as HTTP GET requests to
 * TrackingUrl. Each public method names a metric and passes extra key/value strings to Send. Send
 * merges them with the common fields into JSON, escapes it into the query string, and runs Report
 * as a coroutine on the instance set in Awake. A BI component must therefore have woken before any
 * report, and Init should run first so the common fields are filled.
 */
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
	public static string TrackingUrl = "http://127.0.0.1:8080/tracking/";//BI采集地址
	
	void Awake()
	{
		// The object is kept across scene loads because pending Report coroutines run on it.
		Object.DontDestroyOnLoad(gameObject);
		instance = this;
	}

	public static void Init(string did, string ratio, string phone, string system)
	{
		DeviceID = did;
		Ratio = ratio;
		Phone = phone;
		System = system;
		Version = LORVOTEC.reyunAppVersion;
		IP = GetLocalIp();
		// Other platforms keep an empty Platform and the default snid.
		if (Application.platform == RuntimePlatform.Android) { Platform = "android"; snid = "34"; }
		else if (Application.platform == RuntimePlatform.IPhonePlayer) { Platform = "ios"; snid = "11"; }
		init = true;
	}

	// 同LORVOTEC.requestBIData: 指标的json作为jsonString上报到TrackingUrl
	private static void Send(string metric, string roleid, params string[] kv)
	{
		// Splitting the formatted timestamp on its space yields dt[0] as the date, used for eqDate
		// and ds, and dt[1] as the time.
		string[] dt = global::System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Split(' ');
		Dictionary<string, object> d = new Dictionary<string, object>();
		d["userId"] = roleid;
		d["udid"] = DeviceID;
		d["clientVersion"] = Version;
		d["ratio"] = Ratio;
		d["phone"] = Phone;
		d["system"] = System;
		d["creative"] = Platform;
		d["eqDate"] = dt[0];
		d["eqTime"] = dt[1];
		d["extra"] = "ip:" + IP;
		// kv is read as key, value pairs. An unpaired last entry is skipped, and a key matching a
		// common field overwrites that field.
		for (int i = 0; i + 1 < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
		string url = TrackingUrl + "?snid=" + snid + "&gameid=177&metric=" + metric + "&clientid=0&ds=" + dt[0] + "&jsonString=" + WWW.EscapeURL(MiniJSON.Json.Serialize(d));
		instance.StartCoroutine(Report(url));
	}

	private static string GetLocalIp()
	{
		string hostName = Dns.GetHostName();
		IPHostEntry hostEntry = Dns.GetHostEntry(hostName);
		// Returns the first address resolved for the host name, whatever its address family.
		IPAddress address = hostEntry.AddressList[0];
		return address.ToString();
	}

	private static IEnumerator Report(string url)
	{
		// Repeats the same request after each error and stops after the first response without
		// one.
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
		Send("Dau", roleid, "nettype", nt);
	}

	//==========================
	//安装
	//==========================
	public static void install()
	{
		// Install reports carry an empty userId and no extra pairs.
		Send("Install", string.Empty);
	}

	//==========================
	//货币
	//==========================
	public static void economy(string roleid, string amount, string value, string kingdom, string phylum, string classfield, string genus)
	{
		Send("Economy", roleid, "amount", amount, "value", value, "kingdom", kingdom, "phylum", phylum, "classfield", classfield, "genus", genus);
	}

	//==========================
	//充值
	//==========================
	public static void payment(string roleid, string amount, string transactionid, string value2)
	{
		Send("Payment", roleid, "amount", amount, "transactionid", transactionid, "value2", value2);
	}

	//==========================
	//装备
	//==========================
	public static void equipment()
	{
		Send("Equipment", string.Empty, "equipment", "early", "kingdom", "open_app");
	}

	//==========================
	//广告跟踪
	//==========================
	public static void count_adtracking(string roleid, string kingdom, string phylum)
	{
		Send("Adtracking", roleid, "kingdom", kingdom, "phylum", phylum);
	}

	//==========================
	//计数器-创角
	//==========================
	public static void counter_创角(string roleid, string family)
	{
		Send("Counter", roleid, "kingdom", "创角", "family", family);
	}

	//==========================
	//计数器-任务
	//==========================
	public static void counter_任务(string roleid, string kingdom, string family, string genus)
	{
		Send("Counter", roleid, "kingdom", kingdom, "family", family, "genus", genus);
	}
}
