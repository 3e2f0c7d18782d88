/*
 * Login screen. LoginGuest logs in with MachineAccountID when connected; on status "0" it
 * initialises the player and either opens Title or, the first time only, shows the guest tip. When
 * offline, it uses LeapLoginGuest and opens Title. BtnStyle holds two button sets that OpenLogin1
 * and OpenLogin2 switch between.
 */
using UnityEngine;

public class LoginCtrl : MonoBehaviour {
	public static LoginCtrl Instance;
	public GameObject[] BtnStyle;
	public GameObject GuestTip;

	void Awake() {
		Instance = this;
		BtnStyle[0].SetActive(false);
		BtnStyle[1].SetActive(false);
	}

	void OnDisable () {
		// Zero scale lets OpenGuestTip's ScaleTo grow the tip again next time.
		GuestTip.transform.localScale = Vector3.zero;
	}

	void LoginGuest () {
			if(GameManager.isConnect) {
				HTTPServer.RequestLogin(GameManager.MachineAccountID, (da) => {
					if(da.Data["status"].ToString() == "0") {
						GameManager.Instance.PlayerInit(da);
						//Record guest login first time
						PlayerPrefs.SetInt("LocalGuestInited", 1);
						//Goin games with guesting
						if(PlayerPrefs.HasKey("GuestTip")) {
							GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
						}
						else {
							OpenGuestTip();
						}
					}
				});

			}
			//游戏离线
			else {
				LORVOTEC.LeapLoginGuest();
				GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
			}
	}

	void StartGame() {
		//Guest and have not connect net 直接开始游戏
		if(LORVOTEC.IsGuest() && !GameManager.isConnect) {
			LORVOTEC.LeapLoginGuest();
			GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
		}
		else {
			GameManager.Instance.LoginLocal();
		}
	}

	void EnterGame() {
		//Guest and have connect net
		if(GameManager.isConnect) {
			GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
		}
		//Guest with no action
		else {
			GameManager.Instance.Tips.SetText((int)TipName.无互联网连接);
		}
	}

	void LocalEnterTipEnterMain() {
		GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
	}

	void OpenGuestTip() {
		// The key is saved before the tip animates, so later logins go directly to Title.
		PlayerPrefs.SetInt("GuestTip", 1);

		iTween.ScaleTo(GuestTip, iTween.Hash(
			"scale", Vector3.one,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack
		));

		// Both button sets are hidden while the tip shows.
		BtnStyle[0].SetActive(false);
		BtnStyle[1].SetActive(false);
	}

	public void OpenLogin1() {
		BtnStyle[0].SetActive(true);
		BtnStyle[1].SetActive(false);
	}

	public void OpenLogin2() {
		BtnStyle[0].SetActive(false);
		BtnStyle[1].SetActive(true);
	}

	void BtnDown() {
		MusicCtrl.Instance.Play(Music_Type.Btn_Down);
	}

	void Update() {
	}
}
