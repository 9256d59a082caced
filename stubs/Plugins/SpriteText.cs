// Stand-in for EZ GUI (SpriteText, a text on screen): only the members the game's scripts call.
using UnityEngine;

/// <summary>What EZ GUI's texts and controls share here: a text, a colour, hiding, and a renderer.</summary>
public abstract class EZSprite : MonoBehaviour
{
	/// <summary>The text (inspector value; Text reads and writes it).</summary>
	public string text = "";

	/// <summary>The tint (EZ GUI: vertex colour).</summary>
	public Color color = Color.white;

	[SerializeField]
	bool m_hidden;

	protected virtual void Awake()
	{
		EZRenderers.Ensure(gameObject);
	}

	public string Text
	{
		get { return text; }
		set { text = value ?? ""; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	/// <summary>Hides or shows it (its renderer).</summary>
	public void Hide(bool tf)
	{
		m_hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
			r.enabled = !tf;
	}

	public bool IsHidden()
	{
		return m_hidden;
	}
}

/// <summary>A text with a colour that can be hidden; it has a renderer like EZ GUI's texts.</summary>
public class SpriteText : EZSprite
{
	/// <summary>The camera that draws the text.</summary>
	public Camera renderCamera;
}
