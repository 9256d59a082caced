// Stand-in for EZ GUI (pointer input types: POINTER_INFO, IUIObject, the input and value-changed delegates):
// only the members the game's scripts call.
using UnityEngine;

/// <summary>One pointer event as EZ GUI hands it to a control and its input delegates.</summary>
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		MOVE_OFF,
		RELEASE_OFF,
		DRAG
	}

	/// <summary>The event; input delegates may rewrite it before the control acts on it.</summary>
	public INPUT_EVENT evt;

	/// <summary>The control the pointer is on.</summary>
	public IUIObject targetObj;
}

/// <summary>An input delegate sees (and may change) every event before its control acts on it.</summary>
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

/// <summary>Called when a control's value changes (for a button: when it is invoked).</summary>
public delegate void EZValueChangedDelegate(IUIObject obj);

/// <summary>What happens to a dragged control: here only its drop.</summary>
public enum EZDragDropEvent
{
	Dropped
}

/// <summary>A drag-and-drop event: what happened and the control dragged (its DropTarget is where it fell).</summary>
public struct EZDragDropParams
{
	public EZDragDropEvent evt;
	public IUIObject dragObj;
}

/// <summary>Told of a control's drag and drop.</summary>
public delegate void EZDragDropDelegate(EZDragDropParams parms);

/// <summary>What every EZ GUI control offers.</summary>
public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	GameObject DropTarget { get; }
	void OnInput(ref POINTER_INFO ptr);
	void AddInputDelegate(EZInputDelegate del);
	void AddValueChangedDelegate(EZValueChangedDelegate del);
}
