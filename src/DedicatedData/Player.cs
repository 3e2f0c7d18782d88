using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace DedicatedData {
	/// <summary> One account as the game's server returns it (the "player" object of an answer). </summary>
	public class Player {
		public enum LoginType { Guest, QQ, WX }

		public string userid, nickname, headimg, city, targetid;
		public long gender;
		public int age, gold, score, popstar, scorerank, PKscore, PKwincount, PKrank, wincount, wincountrank, picsharecount;
		public int selectskin, skinlist;	// bit masks 2^skin
		public LoginType logintype;
		/// <summary> null until GetHeadImage has loaded it </summary>
		public Sprite headImage;

		public Player() { }

		public Player(Dictionary<string, object> d) {
			foreach (FieldInfo f in GetType().GetFields()) {
				object v;
				if (!d.TryGetValue(f.Name, out v) || v == null) continue;
				if (f.FieldType.IsEnum) f.SetValue(this, Enum.Parse(f.FieldType, v.ToString()));
				else if (f.FieldType == typeof(string)) f.SetValue(this, v.ToString());
				else f.SetValue(this, Convert.ChangeType(v, f.FieldType));
			}
		}

		/// <summary> Loads headimg into headImage. QQ/WX urls are stored with size 0 (".../0"): a size asks for that size instead. </summary>
		public void GetHeadImage(string size = null) {
			if (string.IsNullOrEmpty(headimg)) return;
			string url = size != null && headimg.EndsWith("/0") ? headimg.Substring(0, headimg.Length - 1) + size : headimg;
			GameManager.Instance.StartCoroutine(LoadHead(url));
		}

		IEnumerator LoadHead(string url) {
			WWW www = new WWW(url);
			yield return www;
			if (www.error == null) {
				Texture2D t = www.texture;
				headImage = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
			}
		}
	}
}
