// Stand-in for EZ GUI (UIProgressBar, UISlider: bars): only the members the game's scripts call.
using UnityEngine;

/// <summary>A bar showing a value from 0 to 1.</summary>
public class UIProgressBar : AutoSpriteControlBase
{
	[SerializeField]
	float m_value;

	/// <summary>The bar's value, kept within 0..1.</summary>
	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}

/// <summary>
/// A slider from 0 to 1. Setting Value (what dragging the knob does) calls methodToInvoke and the
/// value-changed delegates; a press only goes through the input delegates.
/// </summary>
public class UISlider : AutoSpriteControlBase
{
	[SerializeField]
	float m_value;

	public float Value
	{
		get { return m_value; }
		set
		{
			m_value = Mathf.Clamp01(value);
			InvokeMethodAndDelegates();
		}
	}

	protected override void OnInputResult(ref POINTER_INFO ptr)
	{
		// The value changes only by dragging, which the host does by setting Value.
	}
}
