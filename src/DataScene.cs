/*
 * Shows the profile panel. Guests and players without a UserID get Board1, and others get Board2
 * filled from GameManager's name, age and gender. Edits are held in the Ls fields until CheckClick
 * sends them, and the server reply writes the returned values back to GameManager. OnDisable stops
 * tweens and shrinks both boards to 0.1, so the next ScaleTo grows them again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataScene : MonoBehaviour {
	public GameObject Board1;
	public GameObject Board2;
	public GameObject EditorMode;
	public GameObject CommonMode;
	public Mask NameMask;
	public InputField EditorName;
	public InputField EditorAge;
	public tk2dSprite Btn_Gender;
	private string LsName;
	private int LsAge;
	private int LsGender;

	void OnEnable() {
		if(LORVOTEC.IsGuest()) {
			ShowBoard1();
		}
		else {
			if(string.IsNullOrEmpty(GameManager.UserID)) {
				ShowBoard1();
			}
			else {
				ShowBoard2();
			}
		}
	}

	void OnDisable() {
		iTween.Stop(gameObject, true);
		Board1.transform.localScale = new Vector3(0.1f, 0.1f, 1);
		Board2.transform.localScale = new Vector3(0.1f, 0.1f, 1);

		Board1.SetActive(false);
		Board2.SetActive(false);
	}

	private void ShowBoard1() {
		Board1.SetActive(true);
		iTween.ScaleTo(Board1, iTween.Hash(
			"scale", Vector3.one,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack
		));
	}

	private void ShowBoard2() {
		// The panel always opens in read-only mode.
		ExitEditor();

		LsGender = GameManager.MyGender;
		LsName = GameManager.MyName;
		LsAge = GameManager.MyAge;

		EditorName.text = LsName;
		EditorAge.text = LsAge.ToString();

		Board2.SetActive(true);
		iTween.ScaleTo(Board2, iTween.Hash(
			"scale", Vector3.one,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack
		));
	}

	void EnterEditor() {
		EditorMode.SetActive(true);
		CommonMode.SetActive(false);

		// Entering edit mode turns the inputs, name mask and gender collider on; ExitEditor turns
		// them off.
		EditorAge.enabled = true;
		EditorName.enabled = true;
		NameMask.enabled = true;
		Btn_Gender.GetComponent<BoxCollider>().enabled = true;
	}

	void ExitEditor() {
		EditorMode.SetActive(false);
		CommonMode.SetActive(true);

		EditorAge.enabled = false;
		EditorName.enabled = false;
		NameMask.enabled = false;
		Btn_Gender.GetComponent<BoxCollider>().enabled = false;
	}

	void EditorClick() {
		EnterEditor();
	}

	void CheckClick() {
		// The reply's values replace GameManager's even though status is not checked here.
		HTTPServer.RequestEditInfo(LsName, LsGender.ToString(), LsAge.ToString(), (da) => {
			GameManager.MyName = da.dataPlayer.nickname;
			GameManager.MyGender = (int)(da.dataPlayer.gender);
			GameManager.MyAge = da.dataPlayer.age;
		});

		// Edit mode closes immediately, without waiting for the server.
		ExitEditor();
	}

	void ChangeGender() {
		LsGender ++;
		// Gender cycles 0, 1, 2 and back to 0, shown as sprites 6 to 8; for example, 2 becomes 0
		// and sprite 6.
		LsGender = (int)Mathf.Repeat(LsGender, 3);
		Btn_Gender.spriteId = LsGender + 6;
	}

	public void NameEditorEnd(string s) {
        // 敏感判断
        foreach(string str in DataManager.Sensitive) {
            // Any sensitive substring rejects the name, restores the last accepted one and shows a
            // tip.
            if(s.Contains(str)) {
                EditorName.text = LsName;
                GameManager.Instance.Tips.SetText((int)TipName.发送失败);
                return;
            }
        }

		LsName = s;
	}

	public void AgeEditorEnd(string s) {
		// Empty input restores the previous age instead of changing LsAge.
		if(string.IsNullOrEmpty(s)) {
			EditorAge.text = LsAge.ToString();
		}
		else {
			LsAge = int.Parse(s);
		}
	}

	void BtnDown() {
		MusicCtrl.Instance.Play(Music_Type.Btn_Down);
	}
	void Close () {
		GameManager.Instance.CloseScene(GameManager.CurrentScene);
	}
}
