using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Social login: WeChat's OAuth (code -> access_token + openid -> profile) and the login of a QQ/WeChat
/// account on the game's server (Link), whose account id is the social openid.
/// </summary>
public static class LoginManager {
	public static string WXUrl = "http://127.0.0.1:8080/wx/";

	public static void GetWXToken(string code) {
		HTTPServer.Get(WXUrl + "oauth2/access_token?grant_type=authorization_code&code=" + WWW.EscapeURL(code), da => {
			if (da.Data.ContainsKey("access_token")) GetWXUserInfo(da.Data["access_token"].ToString(), da.Data["openid"].ToString());
			else GameManager.Instance.Tips.SetText((int)TipName.授权失败);
		});
	}

	public static void GetWXUserInfo(string token, string openid) {
		HTTPServer.Get(WXUrl + "userinfo?access_token=" + WWW.EscapeURL(token) + "&openid=" + WWW.EscapeURL(openid), da => {
			if (!da.Data.ContainsKey("openid")) {
				GameManager.Instance.Tips.SetText((int)TipName.授权失败);
				return;
			}
			string head = da.Data["headimgurl"].ToString();
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("userid", openid);
			dic.Add("nickname", da.Data["nickname"].ToString());
			// WeChat avatar urls end in their size (".../132"): stored with size 0 like QQ's.
			dic.Add("headimg", head.Substring(0, head.LastIndexOf('/') + 1) + "0");
			dic.Add("gender", da.Data["sex"].ToString());	// 1 male, 2 female, 0 unknown: the game's own values
			Link(dic, Player.LoginType.WX);
		});
	}

	/// <summary> Logs the social account in on the game's server (created with this profile on first sight) and enters the game. </summary>
	public static void Link(Dictionary<string, string> dic, Player.LoginType type) {
		HTTPServer.Request("link", da => {
			if (da.Data["status"].ToString() == "0") {
				GameManager.Instance.PlayerInit(da);
				GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
			}
			else GameManager.Instance.Tips.SetText((int)TipName.授权失败);
		}, "id", dic["userid"], "nickname", dic["nickname"], "headimg", dic["headimg"], "gender", dic["gender"], "logintype", type.ToString());
	}
}
