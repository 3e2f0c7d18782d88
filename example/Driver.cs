// The host's input, as a player gives it: taps on buttons, drags of the piece, keys, waiting, typing;
// and Show, what the screen shows as text (the open screens' texts and buttons, the tip, the board,
// the easter eggs playing, the IMGUI buttons and labels drawn).
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using StandIn;

public static class Driver
{
	static Transform Cam => GameObject.Find("UICamera")?.transform;
	static Camera Camera => GameManager.Instance.UICamera;

	static Transform Get(string path) => Cam?.Find(path) ?? throw new ArgumentException("no object " + path);

	// A player reaches a button only while it shows: active, collider on, not scaled to nothing.
	static bool Shown(Transform t) => t.gameObject.activeInHierarchy && t.lossyScale.x != 0 && t.lossyScale.y != 0;
	static bool Usable(tk2dUIItem b) => Shown(b.transform) && (b.GetComponent<Collider>() == null || b.GetComponent<Collider>().enabled);

	// Taps the button at PATH under the UI camera (e.g. "Login/Style1/Btn_Guest"), then runs a frame.
	public static bool Tap(string path)
	{
		var b = Get(path).GetComponent<tk2dUIItem>() ?? throw new ArgumentException("not a button: " + path);
		if (!Usable(b)) return false;
		b.SimulateTap();
		Engine.Step();
		return true;
	}

	// Types text into the InputField at PATH and ends the edit (its On End Edit message).
	public static bool Type(string path, string text)
	{
		var t = Get(path);
		var f = t.GetComponent<InputField>() ?? throw new ArgumentException("not an input field: " + path);
		if (!Shown(t) || !f.enabled) return false;
		f.text = "";
		f.Append(text);
		var e = t.GetComponent<EndEdit>();
		e.target.SendMessage(e.method, f.text);
		Engine.Step();
		return true;
	}

	// Drags the current piece so that its first tile comes over MapArray[row][col], and releases.
	// True when the piece was placed there.
	public static bool Place(int row, int col)
	{
		var rh = UIEvents.UICtrl;
		var b = rh.BtnCtrl.GetComponent<tk2dUIItem>();
		var cell = GameManager.MapArray[row][col];
		if (!Usable(b)) return false;
		b.SimulatePress(Camera.WorldToScreenPoint(b.transform.position));
		if (!b.IsPressed) return false;
		Engine.Step();
		// UIEvents holds the piece 1.5 units above the finger and eases toward it.
		Vector3 centre = cell.transform.position - (rh.mHex[0].transform.position - rh.transform.position);
		b.SimulateMove(Camera.WorldToScreenPoint(centre - new Vector3(0, 1.5f, 0)));
		Engine.RunUntil(() => ((Vector2)(rh.transform.position - centre)).magnitude < 0.01f, 1);
		Engine.Step();
		Engine.Step();
		bool placed = rh.chooseMap.Contains(cell) && rh.chooseMap.Count == rh.CurrentNum && UIEvents.bo_Set;
		b.SimulateRelease(false);
		Engine.Step();
		if (placed) Engine.RunUntil(() => rh.BtnCtrl.GetComponent<Collider>().enabled, 3);
		return placed;
	}

	// Taps the piece without moving: a pair turns (in the tutorial's turning stage, its turn button).
	public static bool Rotate()
	{
		var rh = UIEvents.UICtrl;
		var g = rh.BtnCtrl.activeInHierarchy || TeachCtrl.instance == null ? rh.BtnCtrl : TeachCtrl.instance.BtnHex2;
		var b = g.GetComponent<tk2dUIItem>();
		if (!Usable(b)) return false;
		b.SimulateTap();
		Engine.Run(0.2f);
		return true;
	}

	// Clicks the IMGUI button drawn with that label (an OnGUI GUI.Button), then runs a frame.
	public static bool Click(string label)
	{
		if (!Engine.GUIButtons.Contains(label)) return false;
		Engine.ClickGUIButton(label);
		Engine.Step();
		return true;
	}

	public static void Key(string k)
	{
		Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), k, true));
		Engine.Step();
	}

	public static void Wait(float seconds) => Engine.Run(seconds);

	public static string Show()
	{
		var sb = new StringBuilder();
		if (Engine.GUIButtons.Count > 0) sb.AppendLine("gui buttons: " + string.Join(", ", Engine.GUIButtons));
		foreach (var l in Engine.GUILabels) sb.AppendLine("gui label: " + l.Replace("\n", " "));
		if (GameManager.Instance == null) return sb.ToString();
		// the screens, then what shows over them (tutorial, tips)
		foreach (var s in Cam.Cast<Transform>().OrderBy(t => Array.IndexOf(GameManager.Instance.Scenes, t.gameObject) is int i && i >= 0
			? GameManager.SceneList.IndexOf((GameManager.SceneName)i) : 99))
		{
			if (!Shown(s)) continue;
			if (s.GetComponent<TipsCtrl>() != null) { foreach (var t in s.GetComponentsInChildren<Text>()) sb.AppendLine("tip: " + t.text.Replace("\n", " ")); continue; }
			sb.AppendLine("[" + s.name + "]");
			Texts(s, s, sb);
			foreach (var g in s.GetComponentsInChildren<GameEggs>())
				if (g.GetComponent<ParticleSystem>()?.isPlaying ?? iTween.Count(g.gameObject) > 0) sb.AppendLine("  egg: " + (EggsEnum)g.ID);
			var buttons = s.GetComponentsInChildren<tk2dUIItem>().Where(Usable).Select(x => Path(s, x.transform)).ToArray();
			if (buttons.Length > 0) sb.AppendLine("  buttons: " + string.Join(" ", buttons));
		}
		var list = GameManager.SceneList;
		if ((list.Contains(GameManager.SceneName.Classic) || list.Contains(GameManager.SceneName.Battle)) && GameManager.MapArray != null && GameManager.MapArray[0][0])
		{
			sb.AppendLine("board:");
			foreach (var row in GameManager.MapArray)
				sb.AppendLine("  " + new string(' ', 2 * GameManager.Length - 1 - row.Length)
					+ string.Join(" ", row.Select(m => m.tk2dsp.renderer.enabled ? m.Num.ToString() : "#")));
			sb.AppendLine(Piece("piece", UIEvents.UICtrl));
			if (list.Contains(GameManager.SceneName.Battle)) sb.AppendLine(Piece("opponent piece", BattleCtrl.Instance.rh2));
		}
		return sb.ToString();
	}

	static void Texts(Transform screen, Transform t, StringBuilder sb)
	{
		if (!Shown(t)) return;
		string s = t.GetComponent<TextMesh>()?.text ?? t.GetComponent<Text>()?.text ?? t.GetComponent<InputField>()?.text;
		if (!string.IsNullOrEmpty(s)) sb.AppendLine("  " + Path(screen, t) + ": " + s.Replace("\n", " "));
		foreach (Transform c in t) Texts(screen, c, sb);
	}

	static string Path(Transform root, Transform t) => t == root ? "" : t.parent == root ? t.name : Path(root, t.parent) + "/" + t.name;

	// The piece's numbers: the first tile, then where the second sits from it.
	static string Piece(string label, RandomHex rh)
	{
		if (rh == null || !rh.gameObject.activeInHierarchy || rh.mHex[0].transform.localScale.x == 0) return label + ": none";
		if (rh.CurrentNum == 1) return label + ": " + rh.mHex[0].Num;
		var d = rh.mHex[1].transform.position - rh.mHex[0].transform.position;
		string dir = Math.Abs(d.y) < 0.1f ? (d.x > 0 ? "right" : "left") : (d.y > 0 ? "up-" : "down-") + (d.x > 0 ? "right" : "left");
		return label + ": " + rh.mHex[0].Num + " " + rh.mHex[1].Num + " (second tile " + dir + " of the first)";
	}
}
