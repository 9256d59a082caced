// Stand-in for EZ GUI (AutoSpriteControlBase, the base of its controls: label, colour, hiding, input delegates, invoking):
// only the members the game's scripts call.
using System.Reflection;
using UnityEngine;

/// <summary>
/// What EZ GUI's controls share. An input event goes first through the input delegates (which may
/// rewrite it); when the event that results equals whenToInvoke, methodToInvoke is called on
/// scriptWithMethodToInvoke (by name, private methods too) and then the value-changed delegates.
/// A hidden control (Hide(true)) takes no input.
/// </summary>
public abstract class AutoSpriteControlBase : EZSprite, IUIObject
{
	/// <summary>The script whose method runs when the control is invoked.</summary>
	public MonoBehaviour scriptWithMethodToInvoke;

	/// <summary>The name of that method (no parameters; may be private).</summary>
	public string methodToInvoke = "";

	/// <summary>The event that invokes the control (EZ GUI's default: TAP).</summary>
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;

	/// <summary>Whether the control can be dragged (set in the scene).</summary>
	public bool isDraggable;

	EZInputDelegate inputDelegate;
	EZValueChangedDelegate changeDelegate;
	EZDragDropDelegate dragDropDelegate;

	/// <summary>The object the control was last dropped on (null: none).</summary>
	public GameObject DropTarget { get; private set; }

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate += del;
	}

	public void SetDragDropDelegate(EZDragDropDelegate del)
	{
		dragDropDelegate = del;
	}

	/// <summary>A drag of this control ends over target (null: over nothing): its drag-drop delegate hears the drop.</summary>
	public void Drop(GameObject target)
	{
		DropTarget = target;
		EZDragDropParams parms = new EZDragDropParams();
		parms.evt = EZDragDropEvent.Dropped;
		parms.dragObj = this;
		if (dragDropDelegate != null)
			dragDropDelegate(parms);
	}

	/// <summary>One pointer event on this control (EZ GUI's UIManager calls this; the host does it through EZInput).</summary>
	public void OnInput(ref POINTER_INFO ptr)
	{
		if (this == null || IsHidden())
			return;
		if (ptr.targetObj == null)
			ptr.targetObj = this;

		if (inputDelegate != null)
			inputDelegate(ref ptr);

		// A delegate may have hidden or destroyed the control.
		if (this == null || IsHidden())
			return;

		OnInputResult(ref ptr);
	}

	/// <summary>What the control does with the event its delegates left.</summary>
	protected virtual void OnInputResult(ref POINTER_INFO ptr)
	{
		if (ptr.evt == whenToInvoke)
			InvokeMethodAndDelegates();
	}

	/// <summary>Calls methodToInvoke on scriptWithMethodToInvoke at once, then the value-changed delegates.</summary>
	protected void InvokeMethodAndDelegates()
	{
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			EZReflection.Call(scriptWithMethodToInvoke, methodToInvoke);
		if (changeDelegate != null)
			changeDelegate(this);
	}
}

/// <summary>Calls a parameterless method by name, like MonoBehaviour.Invoke(name, 0) but at once.</summary>
static class EZReflection
{
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static MethodInfo Find(System.Type type, string name)
	{
		for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(Flags))
				if (m.Name == name && m.GetParameters().Length == 0)
					return m;
		}
		return null;
	}

	/// <summary>Calls target.name(); returns false (and logs, as Unity does) when there is no such method.</summary>
	public static bool Call(MonoBehaviour target, string name)
	{
		MethodInfo m = Find(target.GetType(), name);
		if (m == null)
		{
			Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
			return false;
		}
		try
		{
			// Like MonoBehaviour.Invoke, a method that returns an IEnumerator runs as a coroutine.
			System.Collections.IEnumerator routine = m.Invoke(target, null) as System.Collections.IEnumerator;
			if (routine != null)
				target.StartCoroutine(routine);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}
}

/// <summary>EZ GUI sprites and texts always have a renderer: Hide, SetMaterial and showBook use it.</summary>
static class EZRenderers
{
	public static Renderer Ensure(GameObject go)
	{
		Renderer r = go.GetComponent<Renderer>();
		if (r == null)
			r = go.AddComponent<MeshRenderer>();
		return r;
	}
}
