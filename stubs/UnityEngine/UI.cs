// Stand-in for Unity's UI: IMGUI (GUI, GUIStyle) and uGUI (UnityEngine.UI Text, Image, InputField).
// Nothing is drawn; GUI.Button records its text in Engine.GUIButtons and returns true when the host
// clicked it (Engine.ClickGUIButton).
using StandIn;

namespace UnityEngine
{
	public class GUIStyleState { public Color textColor = new Color(0, 0, 0); }
	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}
	public class GUISkin : Object
	{
		public GUIStyle button = new GUIStyle(), label = new GUIStyle();
	}

	public static class GUI
	{
		public static Color color = Color.white, backgroundColor = Color.white;
		public static GUISkin skin = new GUISkin();
		public static bool Button(Rect position, string text)
		{
			Engine.GUIButtons.Add(text);
			return Engine.clicks.Remove(text);
		}
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
	public class Text : Graphic
	{
		public string text = "";
	}
	public class Image : Graphic
	{
		public Sprite overrideSprite;
		public float fillAmount = 1;
	}
	public class Mask : Behaviour { }
	public class InputField : Behaviour
	{
		public string text = "";
	}
}
