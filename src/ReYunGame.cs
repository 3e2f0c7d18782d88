using System;
using System.Collections.Generic;
using UnityEngine;

using AOT;

/// <summary>
/// Unity wrapper that forwards game events to the Android class com.reyun.sdk.ReYunGame through
/// JNI; every call needs an Android player.
/// </summary>
public class ReYunGame : MonoBehaviour
{
	private static ReYunGame _instance = null;

	/// <summary>
	/// Lazy singleton: reuses a ReYunGame already in the scene, otherwise creates a GameObject to
	/// hold one.
	/// </summary>
	public static ReYunGame Instance 
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(ReYunGame)) as ReYunGame;
				
				if(_instance == null)
				{
					GameObject reyungame = new GameObject("ReYunGame");
					_instance = reyungame.AddComponent(typeof(ReYunGame)) as ReYunGame;		
				}	
			}
			
			return _instance;
		}
	}

    void Awake() 
    {
        // Keeps the singleton across scene loads so Instance does not build a second object.
        DontDestroyOnLoad(this);//Make sure this object persists
    }

    /// <summary>
    /// The member names are sent to the SDK as strings, so renaming them changes the values
    /// reported.
    /// </summary>
    public enum Gender {reyun_m, reyun_f, reyun_o}//m:男，f:女，o:others
    public enum QuestStatus {reyun_start, reyun_done, reyun_fail}

    public struct strutDict
    {
        public string key;
        public string value;
    }

	/// <summary>
	/// Returns the application context instead of the activity; the using blocks release the local
	/// JNI references to UnityPlayer and the activity.
	/// </summary>
	public static AndroidJavaObject getApplicationContext(){
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))  
		{  
			//获取到Context对象  
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))  
			{
                return currentActivity.Call<AndroidJavaObject>("getApplicationContext");      
			}
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="appId"></param>
	/// <param name="channelId"></param>
	public void Game_Init(string appId, string channelId)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.reyun.sdk.ReYunGame"))  
		{
			
			// Must run before any other Game_ call, because every other method talks to the same
			// Java class.
			jc.CallStatic("initWithKeyAndChannelId",new object[]{getApplicationContext(), appId, channelId});
		}
	}
	
	/// <summary>
	/// 新用户注册
	/// </summary>
	/// <param name="account">账户ID</param>
	/// <param name="gender">性别</param>
	/// <param name="age">年龄</param>
	/// <param name="serverId">服务器ID</param>
	/// <param name="accountType">账户类型[值域:email,hand,wechat]</param>
	/// <param name="rolename">角色名</param>
	public void Game_Register(string account, Gender gender, string age, string serverId, string accountType, string rolename)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.reyun.sdk.ReYunGame"))
		{
			//设置用户性别
			string str = Enum.GetName(typeof(Gender), gender);
			
			// Argument order must match the Java signature, which differs from this method's
			// parameter order: accountType comes second and gender third.
			jc.CallStatic("setNRegisterWithAccountID",new object[]{account, accountType, str, age, serverId, rolename});
		}
	}
	
	/// <summary>
	/// 用户登录 
	/// </summary>
	/// <param name="account">账户ID</param>
	/// <param name="gender">性别</param>
	/// <param name="age">年龄</param>
	/// <param name="serverId">服务器ID</param>
	/// <param name="level">角色等级</param>
	/// <param name="rolename">角色名</param>
	public void Game_Login(string account, Gender gender, string age, string serverId, int level, string rolename)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.reyun.sdk.ReYunGame"))
		{
			//设置用户性别
			string str = Enum.GetName(typeof(Gender), gender);
			
			// The Java call takes level second and gender and age last, so this order does not
			// follow the C# parameters.
			jc.CallStatic("setNLoginWithAccountID",new object[]{account, level, serverId, rolename, str, age});
		}
	}
	
	/// <summary>
	/// 设置支付开始
	/// @param transcation_id -交易ID [必传]
	/// @param paymentType - 支付方式 [必传]
	/// @param currencyType - 支付货币类型 [必传]
	/// @param currency_amount - 支付等价人民币金额 [必传]
	/// @param virtual_coin_amount - 虚拟币金额 [必传]
	/// @param iap_name - 充值包名 [必传]
	/// @param iap_amount - 充值包个数 [必传]
	/// </summary>
	public void Game_SetPaymentStart(string transactionId, string paymentType, string currencyType, float currencyAmount, float virtualCoinAmount, string iapName, int iapAmount)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.reyun.sdk.ReYunGame"))
		{
			// floats and ints are boxed into object[], so their Java signature comes from those
			// types; changing a C# type changes which Java overload is looked up.
			jc.CallStatic("setPaymentStart",new object[]{transactionId, paymentType, currencyType, currencyAmount, virtualCoinAmount, iapName, iapAmount});
		}
	}
	
	/// <summary>
	/// 设置支付
	/// @param transcation_id -交易ID [必传]
	/// @param paymentType - 支付方式 [必传]
	/// @param currencyType - 支付货币类型 [必传]
	/// @param currency_amount - 支付等价人民币金额 [必传]
	/// @param virtual_coin_amount - 虚拟币金额 [必传]
	/// @param iap_name - 充值包名 [必传]
	/// @param iap_amount - 充值包个数 [必传]
	/// @param level - 角色等级 [可传]
	/// </summary>
	public void Game_SetPayment(string transactionId, string paymentType, string currencyType, float currencyAmount, float virtualCoinAmount, string iapName, int iapAmount, int level)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.reyun.sdk.ReYunGame"))
		{
			// Same as setPaymentStart with level added at the end.
			jc.CallStatic("setPayment",new object[]{transactionId, paymentType, currencyType, currencyAmount, virtualCoinAmount, iapName, iapAmount, level});
		}
	}
	
	/// <summary>
	// * 道具购买（记录应用内的购买行为）
	// @param itemName - 道具名 [必传]
	// @param itemAmount - 道具个数 [必传]
	// @param itemTotalPrice - 总计 [必传]
	/// </summary>
	public void Game_SetEconomy(string itemName, int itemAmount, float itemTotalPrice)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.reyun.sdk.ReYunGame"))
		{
		
			jc.CallStatic("setEconomy",new object[]{itemName, itemAmount, itemTotalPrice});
		}
	}
	
	/// <summary>
	/// 任务数据
	/// @param questId - 任务ID
	/// @param questStatu - 任务状态,从ReYunGameQuest.QuestStatus.枚举中选取
	/// @param questType - 任务类型
	/// </summary>
	public void Game_Quest(string questId, QuestStatus questStatu, string questType)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.reyun.sdk.ReYunGame"))
		{
			string str = Enum.GetName(typeof(QuestStatus), questStatu);
			
			jc.CallStatic("setNQuest",new object[]{questId, str, questType});
		}
	}
	
	/// <summary>
	/// 自定义事件
	/// </summary>
	/// <param name="eventName">自定义事件名称</param>
	/// <param name="dict">自定义事件参数字典</param>
	public void Game_SetEvent(string eventName, Dictionary<string, string> dict)
	{
		// A null dictionary is passed to Java as null, so no HashMap is created.
		if(dict == null)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.reyun.sdk.ReYunGame"))
			{
				jc.CallStatic("setEvent",new object[]{eventName, null});
			}
		}
		else
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.reyun.sdk.ReYunGame"))
			{
				//创建一个HashMap对象
				using (AndroidJavaObject hashmap = new AndroidJavaObject("java.util.HashMap"))
				{
					// Looks up HashMap.put once and calls it through raw JNI for every pair,
					// avoiding a reflective lookup on each put.
					IntPtr putMethod = AndroidJNIHelper.GetMethodID (hashmap.GetRawClass(), "put",  
				                                           "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
					// One args array is reused for every pair; each iteration overwrites both
					// slots before the call.
					object[] args = new object[2]; 

					foreach( KeyValuePair<string, string> item in dict )
					{
						// Each key and value is wrapped in a java.lang.String and disposed after
						// the put, so local references do not pile up in large dictionaries.
						using (AndroidJavaObject javaKey = new AndroidJavaObject("java.lang.String", item.Key))
						{
							using (AndroidJavaObject javaValue = new AndroidJavaObject("java.lang.String", item.Value))
							{
								args [0] = javaKey;
								args [1] = javaValue;
								AndroidJNI.CallObjectMethod(hashmap.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
							}
						}
					}
					
					// The map is disposed after this call returns, so the Java side must not keep
					// the reference past setEvent.
					jc.CallStatic("setEvent",new object[]{eventName, hashmap});
				}
			}
		}
	}
	
	/// <summary>
	/// 获得REYUN sdk生成的device_id
	/// @return 字符串形式的REYUN_DEVICE_ID
	/// </summary>
	public string Game_getDeviceId()
	{
		// This default is always overwritten by the Java result and is never returned.
		string deviceId = "unkonow";
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.reyun.sdk.ReYunGame"))
		{
			deviceId = jc.CallStatic<string>("getDeviceId");
			return deviceId;
		}
	}
	
	/// <summary>
	/// 是否开启调试log
	/// </summary>
    /// <param name="print">true打印 false不打印</param>
	public void Game_setPrintLog(bool print)
	{
	}
}
