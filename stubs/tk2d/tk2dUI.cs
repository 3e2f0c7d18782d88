// Stand-in for the 2D Toolkit (tk2d) plugin's UI: buttons (tk2dUIItem), the UI manager, the
// scrollable area and the mask. There is no touch screen: the host presses, moves and releases an
// item through its Simulate* methods (screen coordinates), as the manager would on a real touch.
using System;
using UnityEngine;

public struct tk2dUITouch
{
	public Vector2 position;
	public tk2dUITouch(Vector2 position) { this.position = position; }
}

public class tk2dUIManager : MonoBehaviour
{
	public static tk2dUIManager Instance;
	public Camera UICamera;

	// Raised every frame after input is read; handlers read the pressed item's Touch.
	public event Action OnInputUpdate;

	void Awake() { Instance = this; }

	void Update()
	{
		if (OnInputUpdate != null) OnInputUpdate();
	}
}

// A button. Each event sends SendMessage(methodName, this item) to sendMessageTarget.
public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";
	tk2dUITouch touch;
	bool isPressed;

	public tk2dUITouch Touch => touch;
	public bool IsPressed => isPressed;

	void DoSendMessage(string methodName)
	{
		if (sendMessageTarget != null && methodName.Length > 0) sendMessageTarget.SendMessage(methodName, this);
	}

	// The touch reaches the item only while it is active and its collider (if any) is enabled.
	public void SimulatePress(Vector2 screenPos)
	{
		Collider c = GetComponent<Collider>();
		if (isPressed || !gameObject.activeInHierarchy || (c != null && !c.enabled)) return;
		isPressed = true;
		touch = new tk2dUITouch(screenPos);
		StandIn.Engine.SetTouch(screenPos, true);
		DoSendMessage(SendMessageOnDownMethodName);
	}

	public void SimulateMove(Vector2 screenPos)
	{
		if (!isPressed) return;
		touch = new tk2dUITouch(screenPos);
		StandIn.Engine.SetTouch(screenPos, true);
	}

	// Up, then Click when the touch ends over the item; nothing if the item went inactive.
	public void SimulateRelease(bool click = true)
	{
		if (!isPressed) return;
		isPressed = false;
		StandIn.Engine.SetTouch(touch.position, false);
		if (!gameObject.activeInHierarchy) return;
		DoSendMessage(SendMessageOnUpMethodName);
		if (click) DoSendMessage(SendMessageOnClickMethodName);
	}

	public void SimulateTap()
	{
		SimulatePress(tk2dUIManager.Instance.UICamera.WorldToScreenPoint(transform.position));
		SimulateRelease();
	}
}

// Vertical scroll list: Value (0..1) moves contentContainer up over the part of ContentLength that
// does not fit in visibleAreaLength.
public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	[SerializeField] float contentLength;
	[SerializeField] float visibleAreaLength = 1;
	[SerializeField] float percent;

	public float ContentLength { get => contentLength; set { contentLength = value; Value = percent; } }
	public float Value
	{
		get => percent;
		set
		{
			percent = Mathf.Clamp01(value);
			Vector3 p = contentContainer.transform.localPosition;
			contentContainer.transform.localPosition = new Vector3(p.x, percent * Mathf.Max(0, contentLength - visibleAreaLength), p.z);
		}
	}
}

// A depth mask of size; Build remakes its mesh, and nothing is drawn here.
public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size = new Vector2(1, 1);
	public void Build() { }
}
