/*
 * Runs the shop popup. A gold pack's price comes from the button name; after payment, the pack is
 * marked pending in LeapPayData until the server confirms the price count, then gold is credited.
 * The credit is doubled when the server's pricecount is "1". While a purchase is pending, buying
 * is blocked and CheckLeapPay runs instead, and a 2-second cooldown stops repeated taps.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCtrl : MonoBehaviour {
	public static ShopCtrl Instance;
	public GameObject board;
	public GameObject tip;

	public DailyGift [] Bt_Gift;

	int state = -1;

	private float BuyCD;
	void Awake () {
		Instance = this;
	}

	void OnEnable () {
		iTween.ScaleTo (board, iTween.Hash ("scale", Vector3.one, "time", 0.5f , "easetype" , iTween.EaseType.easeOutBack));
		// Coming from Classic hides the first gift button, and OnDisable shows it again.
		if (GameManager.LastScene == GameManager.SceneName.Classic) {
			Bt_Gift [0].gameObject.SetActive (false);
		}
		Bt_Gift [1].gameObject.SetActive (true);
	}
	void OnDisable () {
		tip.SetActive (false);
		board.transform.localScale = Vector3.zero;
		Bt_Gift [1].gameObject.SetActive (false);
		if (!Bt_Gift [0].gameObject.activeSelf) {
			Bt_Gift [0].gameObject.SetActive (true);
		}
	}

	void Update () {
		if (BuyCD > 0)
			BuyCD -= Time.deltaTime;
	}

	void Btn_Buy (tk2dUIItem ui) {
		if (!GameManager.isConnect) {
			GameManager.Instance.Tips.SetText (Tip_type.NetWorkIncConnect, 0);
			return;
		}
		// The string "NULL" marks that no purchase is pending.
		if (!GameManager.LeapPayData.Equals ("NULL")) {
			GameManager.Instance.CheckLeapPay ();
			return;
		}
		if (BuyCD <= 0) {
			BuyCD = 2f;
			int BuyGold = 0;
			string BuyType = string.Empty;
			// Button names map to packs: 6→600, 12→1500, 18→2500, 30→4000, 98→13500 gold, with
			// types "0" to "4". Any other name leaves BuyGold at 0 and BuyType empty.
			switch (int.Parse (ui.name)) {
			case 6:
				BuyGold = 600;
				BuyType = "0";
				break;
			case 12:
				BuyGold = 1500;
				BuyType = "1";
				break;
			case 18:
				BuyGold = 2500;
				BuyType = "2";
				break;
			case 30:
				BuyGold = 4000;
				BuyType  = "3";
				break;
			case 98:
				BuyGold = 13500;
				BuyType = "4";
				break;
			}
			uint cnyNum = uint.Parse (ui.name);
			// Pays the name times 10; for example, "12" pays 120.
			LORVOTEC.LeapPay (uint.Parse (ui.name) * 10 , () => {
				// Marked pending before the server answers, so a purchase cut short stays pending
				// for CheckLeapPay.
				GameManager.LeapPayData = BuyType;
				HTTPServer.RequestPriceCount (BuyType ,da => {
					LogMgr.Log ("RequestPriceCount " + da.Data ["status"]);
					if (da.Data ["status"].ToString () == "0") {
						GameManager.LeapPayData = "NULL";
						// A pricecount of "1" credits double gold; for example, the 12 pack gives
						// 3000 instead of 1500.
						if (da.pricecount == "1") {
							HTTPServer.RequestUseGold (-BuyGold*2 , da2 => {
								if (da2.Data ["status"].ToString () == "0") {
									GameManager.CoinNum = da2.dataPlayer.gold;
									GameManager.Instance.Tips.SetText (Tip_type.BuyGold , BuyGold*2);
									// Reports pay channel 3 when TJPayChannel is 8, and 2
									// otherwise.
									int payChannel = LORVOTEC.TJPayChannel == 8 ? 3 : 2;
									LORVOTEC.TJEventsPay ("unknow", "coin" + BuyGold, 1, GameManager.CoinNum , payChannel, cnyNum, "RMB","Shop");
								}
							});
						} else {
							HTTPServer.RequestUseGold (-BuyGold , da2 => {
								if (da2.Data ["status"].ToString () == "0") {
									GameManager.CoinNum = da2.dataPlayer.gold;
									GameManager.Instance.Tips.SetText (Tip_type.BuyGold , BuyGold);
									int payChannel = LORVOTEC.TJPayChannel == 8 ? 3 : 2;
									LORVOTEC.TJEventsPay ("unknow", "coin" + BuyGold, 1, GameManager.CoinNum , payChannel, cnyNum, "RMB","Shop");
								}
							});
						}
					}
				});
			});
		}
	}


	void Close () {
		GameManager.Instance.CloseScene (GameManager.SceneName.Shop);
	}
	/// <summary>
	/// Stores which action Yes will take: 0 logs out, and 1 closes the shop and starts WX login.
	/// </summary>
	public void OpenTip(int state) {
		tip.SetActive (true);
		this.state = state;
	}
	void Yes() {
		if (state == 0) {
			GameManager.Instance.LoginOut ();
		} else if (state == 1) {
			Close ();
			GameManager.Instance.LoginWX ();
		}
	}
	void BtnDown (){
		MusicCtrl.Instance.Play (Music_Type.Btn_Down, false);
	}
}
