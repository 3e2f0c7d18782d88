/*
 * Fills the daily-coin panel. Awake finds two TextMesh objects by fixed paths under "UICamera" and
 * stores them statically, so RefreshTips can run from anywhere. RefreshTips shows the next claim's
 * amount from coin_list indexed by DailyGiftNum (0 gives 10, 7 gives 85) and "X 0" outside 0–7. It
 * then shows either an all-claimed or offline note, a ready prompt, or the wait time.
 */
using UnityEngine;

/* tips:每日金币详情UI逻辑
 */
public class GiftDetailCtrl : MonoBehaviour {
	private static TextMesh coinNum_t; // 当前可领取金币数量文本
	private static TextMesh tips_t; // 提示文本
	public static string coinNum_text;
	public static string tips_text;
	/// <summary>
	/// Either "免费金币", "00:00" or a remaining-time string; it must be set before RefreshTips runs
	/// with fewer than 8 claims.
	/// </summary>
	public static string leftTime; // 距离可领取时间，一个浮点数字 表示小时数

	private static GiftDetailCtrl _instance;
	public static GiftDetailCtrl instance {
		get { return _instance; }
	}

	//数据表:一天可领的10 15 20 25 35 45 65 85个金币;
	private static int[] coin_list = { 10, 15, 20, 25, 35, 45, 65, 85};
	
	void Awake () {
		_instance = this;

		Transform UICamera_trans = GameObject.Find ("UICamera").transform;
		coinNum_t = UICamera_trans.FindChild ("GiftDetail/Canvas/Tips/coin/num_t").GetComponent<TextMesh> ();
		tips_t = UICamera_trans.FindChild ("GiftDetail/Canvas/Tips/tip_t").GetComponent<TextMesh> ();
	}

	void OnEnable()
	{
		RefreshTips();
	}

	public static void RefreshTips()
	{
		// Each text is updated only after Awake has found it.
		if(coinNum_t) {
			if(GameManager.DailyGiftNum >= 0 && GameManager.DailyGiftNum < 8) {
				coinNum_t.text = "X " + coin_list[GameManager.DailyGiftNum];
			} else {
				coinNum_t.text = "X 0";
			}
		}

		if (tips_t) {
			
			if(GameManager.DailyGiftNum >= 8 && tips_t) {
				// The message depends on the connection state.
				tips_t.text = GameManager.isConnect?"明天继续送金币!不见不散哦!" : "联网可领取金币哦!";
			}
			else {
				if(leftTime.Equals("免费金币") || leftTime.Equals("00:00")) {
					tips_t.text = "点击领取免费金币";
				}
				else {
					// For example, leftTime "12:30" with DailyGiftNum 2 gives "12:30分钟之后可领取20金币".
					tips_t.text = leftTime +"分钟之后可领取" + coin_list[GameManager.DailyGiftNum]+"金币";
				}
			}
		}
	}
}
