// Stand-in for Unity's UI: IMGUI (GUI, GUIStyle) and uGUI (UnityEngine.UI Text, Image, InputField).
// Nothing is drawn; GUI.Button records its text in Engine.GUIButtons and returns true when the host
// clicked it (Engine.ClickGUIButton); GUI.Label records its text in Engine.GUILabels.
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
		public static void Label(Rect position, string text) => Engine.GUILabels.Add(text);
		public static void Label(Rect position, string text, GUIStyle style) => Engine.GUILabels.Add(text);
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
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public string text = "";
		public ContentType contentType;
		public int characterLimit;   // 0: no limit

		// Typed characters, as Unity appends them: one past the limit, or that the content type refuses, is dropped.
		public void Append(string input)
		{
			foreach (char c in input)
				if ((characterLimit == 0 || text.Length < characterLimit)
					&& (contentType != ContentType.IntegerNumber || (c >= '0' && c <= '9') || (c == '-' && text.Length == 0))) text += c;
		}
	}
}
