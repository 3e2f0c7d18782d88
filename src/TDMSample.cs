/*
 * Unity demo screen for the ITDataMaster reporting calls. OnGUI lays out a title, twelve buttons
 * in six rows of two and a log label, recomputing positions from the top on every GUI pass. Each
 * button runs one handler that prepends a line to logInfo and makes one call on
 * ITDataMaster.Instance with fixed sample values. Start styles the title, and Update quits the app
 * when the Android back key, seen as Escape, is pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using TDM;

public class TDMSample : MonoBehaviour {

    private string logInfo = string.Empty;

    /// <summary>
    /// These sizes are fixed fractions of the screen, read once when the component is created; on a
    /// 1080-pixel-wide screen the buttons are 324 wide at x 108 and x 648.
    /// </summary>
    private float buttonWidth = Screen.width * 0.3f;
	private float buttonHeight = Screen.height * 0.05f;
	private float buttonInterval = Screen.height * 0.02f;
	private float leftbuttonX = Screen.width * 0.1f;
	private float rightbuttonX = Screen.width * 0.6f;
    private float txtX = Screen.width * 0.1f;
    private float txtWidth = Screen.width * 0.7f;
    private float logHeight = Screen.height * 0.3f;
    private float titleY = Screen.height * 0.05f;
    private float titleHeight = Screen.height * 0.1f;
    /// <summary>
    /// Set up in Start and used only for the title label.
    /// </summary>
    private GUIStyle titleStyle = new GUIStyle();
    
    // Use this for initialization
	void Start () {
		Debug.Log("Unity Android");
        titleStyle.fontSize = 50;
        titleStyle.normal.textColor = Color.white;
        titleStyle.alignment = TextAnchor.MiddleCenter;
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				Application.Quit();
			}
		}
	}

	void OnGUI() {
        //redraw
        float y = titleY;
        GUI.color = Color.white;
        GUI.backgroundColor = Color.gray;

        // These set the shared GUI skin, so every button and label drawn after this uses the
        // larger fonts.
        GUI.skin.button.fontSize = 40;
        GUI.skin.label.fontSize = 30;
        GUI.Label(new Rect(txtX, y, txtWidth, titleHeight), "Tencent Data Master", titleStyle);
        // Each row moves y down by one element height plus the interval; on a 1920-pixel-high
        // screen the first button row starts at 96 + 192 + 38.4 = 326.4, and each later row adds
        // 96 + 38.4.
        y += titleHeight + buttonInterval;
		// GUI.Button returns true during the pass in which it is clicked, so the handler runs
		// inside OnGUI.
		if (GUI.Button (new Rect(leftbuttonX, y, buttonWidth, buttonHeight), "SetLog")) {
            onSetLogClick();
		}
		if (GUI.Button (new Rect(rightbuttonX, y, buttonWidth, buttonHeight), "SetUser")) {
            onSetUserClick();
		}

        y += buttonHeight + buttonInterval;
		if (GUI.Button (new Rect(leftbuttonX, y, buttonWidth, buttonHeight), "ReoprtLogin")) {
            onReoprtLoginClick();
		}
		if (GUI.Button (new Rect(rightbuttonX, y, buttonWidth, buttonHeight), "ReoprtLogout")) {
            onReoprtLogoutClick();
		}

        y += buttonHeight + buttonInterval;
		if (GUI.Button (new Rect(leftbuttonX, y, buttonWidth, buttonHeight), "ReportPay")) {
            onReportPayClick();
		}
		if (GUI.Button (new Rect(rightbuttonX, y, buttonWidth, buttonHeight), "ReportBuy")) {
            onReportBuyClick();
		}		

        y += buttonHeight + buttonInterval;
		if (GUI.Button (new Rect(leftbuttonX, y, buttonWidth, buttonHeight), "ReportConsume")) {
            onReportConsumeClick();
		}
		if (GUI.Button (new Rect(rightbuttonX, y, buttonWidth, buttonHeight), "ReportRewad")) {
            onReportRewadClick();
		}

        y += buttonHeight + buttonInterval;
		if (GUI.Button (new Rect(leftbuttonX, y, buttonWidth, buttonHeight), "TaskBegin")) {
            onTaskBeginClick();
		}
		if (GUI.Button (new Rect(rightbuttonX, y, buttonWidth, buttonHeight), "TaskEnd")) {
            onTaskEndClick();
		}

        y += buttonHeight + buttonInterval;
		if (GUI.Button (new Rect(leftbuttonX, y, buttonWidth, buttonHeight), "Upgrade")) {
            onUpgradeClick();
		}
		if (GUI.Button (new Rect(rightbuttonX, y, buttonWidth, buttonHeight), "ReportEvent")) {
            onReportEventClick();
		}

        //log info       
        y += buttonHeight + buttonInterval;
        // The log label comes below the six rows and shows the newest entries first.
        GUI.Label(new Rect(txtX, y, txtWidth, logHeight), "Log: \n" + logInfo);
    }

    //button click
    void PrintLog(string log)
    {
        //过长则清空
        if (logInfo.Length + log.Length > 2048)
        {
            // The whole log is dropped rather than trimmed, and the added newline is not counted;
            // for example, 2040 + 10 = 2050 clears it, leaving only the new line.
            logInfo = string.Empty;
        }
        logInfo = log + "\n" + logInfo;
    }

    void onSetLogClick()
    {
        PrintLog("Set Log Level: " + TLogPriority.Debug.ToString());
        // The log line is recorded before the call, so it remains even if the call throws.
        ITDataMaster.Instance.SetLogLevel(TLogPriority.Debug);
    }

    void onSetUserClick()
    {
        PrintLog("Set User Info");

        // A fresh UserInfo is built on each click; onReoprtLoginClick builds one with the same
        // values.
        UserInfo info = new UserInfo();
        info.UserID = "100000001";
        info.NickName = "nickname";
        info.Region = "chinese server 1";
        info.AccountType = 1;
        info.Gender = UserGender.Male;
        info.Age = 27;
        info.Level = 18;

        ITDataMaster.Instance.SetUserInfo(info);
    }

    void onReoprtLoginClick()
    {
        PrintLog("Reoprt Login event after User Login");

        UserInfo info = new UserInfo();
        info.UserID = "100000001";
        info.NickName = "nickname";
        info.Region = "chinese server 1";
        info.AccountType = 1;
        info.Gender = UserGender.Male;
        info.Age = 27;
        info.Level = 18;
        
        ITDataMaster.Instance.ReportLogin(info);
    }

    void onReoprtLogoutClick()
    {
        PrintLog("Reoprt Logout event after User Logout");
        ITDataMaster.Instance.ReportLogout();
    }

    void onReportPayClick()
    {
        PrintLog("Report Pay event");
        // The positional arguments follow ITDataMaster's order: orderID, itemID, itemAmount,
        // itemSum, payChannel, expense, currencyType, scene.
        ITDataMaster.Instance.ReportPay("orderid", "itemid", 1, 1, 0, 99.0, "RMB", "GameScene");
    }

    void onReportBuyClick()
    {
        PrintLog("Report Buy event");
        ITDataMaster.Instance.ReportBuy("targetId", 1, 1, "sourceId", 10, 0, "GameScene");
    }

    void onReportConsumeClick()
    {
        PrintLog("Report Consume event");
        ITDataMaster.Instance.ReportConsume("sourceId", 10, 0, "GameScene");
    }

    void onReportRewadClick()
    {
        PrintLog("Report Rewad Click");
        ITDataMaster.Instance.ReportReward("targetId", 1, 1, "GameScene");
    }

    void onTaskBeginClick()
    {
        PrintLog("Task Begin");
        ITDataMaster.Instance.TaskBegin("10001");
    }

    void onTaskEndClick()
    {
        PrintLog("Task End");
        // Uses the same task ID as onTaskBeginClick, so the two calls pair up.
        ITDataMaster.Instance.TaskEnd("10001", true, "3rd");
    }

    void onUpgradeClick()
    {
        PrintLog("Upgrade");
        ITDataMaster.Instance.ReportUpgrade(99, "GameScene");
    }

    void onReportEventClick()
    {
        PrintLog("ReportEvent");

        Dictionary<string, string> d= new Dictionary<string,string>();
        d.Add("key1","value1");
        // CustomInfo copies d, so later changes to d would not reach the reported event.
        CustomInfo info = new CustomInfo(d);
        ITDataMaster.Instance.ReportEvent("eventname", info);
    }
}
