// Stand-in for EZ GUI (UIManager's touch input: how the host presses a control): only the members the host calls.
using UnityEngine;

/// <summary>
/// How the host touches an EZ GUI control. As with EZ GUI's UIManager, which raycasts from the
/// touch, a control can be touched only while its object is active and it has an enabled
/// Collider; a touch that does not move is PRESS then TAP.
/// </summary>
public static class EZInput
{
	/// <summary>A tap: PRESS then TAP. False when the control can't be touched.</summary>
	public static bool Press(IUIObject control)
	{
		if (!CanTouch(control))
			return false;
		Send(control, POINTER_INFO.INPUT_EVENT.PRESS);
		Send(control, POINTER_INFO.INPUT_EVENT.TAP);
		return true;
	}

	/// <summary>One event (e.g. PRESS, DRAG, RELEASE) to the control. False when it can't be touched.</summary>
	public static bool Send(IUIObject control, POINTER_INFO.INPUT_EVENT evt)
	{
		if (!CanTouch(control))
			return false;
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.targetObj = control;
		control.OnInput(ref ptr);
		return true;
	}

	/// <summary>A drag: PRESS and DRAG on a shown, draggable control, then its drop over target (null: over nothing).</summary>
	public static bool DragDrop(AutoSpriteControlBase control, GameObject target)
	{
		if (!control.isDraggable || control.IsHidden() || !Send(control, POINTER_INFO.INPUT_EVENT.PRESS))
			return false;
		Send(control, POINTER_INFO.INPUT_EVENT.DRAG);
		control.Drop(target);
		return true;
	}

	/// <summary>Whether a touch can reach the control: alive, active, with an enabled collider.</summary>
	public static bool CanTouch(IUIObject control)
	{
		Object o = control as Object;
		if (o == null)
			return false;
		GameObject go = control.gameObject;
		if (!go.activeInHierarchy)
			return false;
		Collider c = go.GetComponent<Collider>();
		return c != null && c.enabled;
	}
}
