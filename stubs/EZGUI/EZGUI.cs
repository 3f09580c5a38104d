// Stand-in for the EZ GUI kit: sprites and texts keep their colour and text; buttons take the
// host's press, hold, release, tap and drag, invoke their method and send drag-and-drop events.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;

	public Color Color { get { return color; } }

	public void SetColor(Color c) { color = c; }
}

public class SpriteFrame
{
	public Rect uvs = new Rect(0, 0, 1, 1);
}

public class AutoSpriteBase : SpriteRoot
{
	public SpriteFrame DefaultFrame = new SpriteFrame();
}

public class PackedSprite : AutoSpriteBase { }

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	public string Text { get { return text; } set { text = value; } }

	public void SetColor(Color c) { color = c; }
}

public class UIProgressBar : SpriteRoot
{
	public float Value;
}

public class UISlider : SpriteRoot
{
	public float Value;
}

/// <summary>Input to buttons stops for good once LockInput is called.</summary>
public class UIManager : MonoBehaviour
{
	public static bool locked;

	public void LockInput() { locked = true; }

	void OnDestroy() { locked = false; }
}

public enum EZDragDropEvent { Begin, Update, DragEnter, DragExit, Dropped, Cancelled, CancelDone }

public class EZDragDropParams
{
	public UIButton dragObj;
	public EZDragDropEvent evt;

	public EZDragDropParams(EZDragDropEvent evt, UIButton dragObj) { this.evt = evt; this.dragObj = dragObj; }
}

public class UIButton : AutoSpriteBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public bool controlIsEnabled = true;
	public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	/// <summary>Invoke on press rather than on tap (release over the button).</summary>
	public bool invokeOnPress;
	public bool CenterDraggedObject;
	GameObject dropTarget;

	bool TakesInput { get { return controlIsEnabled && gameObject.activeInHierarchy && !UIManager.locked; } }

	void InvokeMethod()
	{
		if (scriptWithMethodToInvoke && methodToInvoke != "")
			Messages.Call(scriptWithMethodToInvoke, methodToInvoke);
	}

	/// <summary>Host: a finger goes down on the button.</summary>
	public bool Press()
	{
		if (!TakesInput) return false;
		controlState = CONTROL_STATE.ACTIVE;
		if (invokeOnPress) InvokeMethod();
		return true;
	}

	/// <summary>Host: the finger comes up; over the button that is a tap, over a drop target a drop.</summary>
	public void Release()
	{
		if (controlState != CONTROL_STATE.ACTIVE) return;
		if (dropTarget) Send(EZDragDropEvent.Dropped);
		else if (!invokeOnPress && TakesInput) InvokeMethod();
		dropTarget = null;
		controlState = CONTROL_STATE.NORMAL;
	}

	/// <summary>Host: press and release.</summary>
	public void Tap()
	{
		if (Press()) Release();
	}

	/// <summary>Host: the pressed finger drags the button over target (null: over nothing).</summary>
	public void DragOver(GameObject target)
	{
		if (controlState != CONTROL_STATE.ACTIVE || target == dropTarget) return;
		if (dropTarget) Send(EZDragDropEvent.DragExit);
		dropTarget = target;
		if (dropTarget) Send(EZDragDropEvent.DragEnter);
	}

	public void CancelDrag()
	{
		if (controlState != CONTROL_STATE.ACTIVE) return;
		if (dropTarget) Send(EZDragDropEvent.Cancelled);
		dropTarget = null;
		controlState = CONTROL_STATE.NORMAL;
	}

	void Send(EZDragDropEvent evt)
	{
		dropTarget.SendMessage("OnEZDragDrop", new EZDragDropParams(evt, this));
	}
}
