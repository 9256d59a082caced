// Stand-in for EZ GUI (UIButton, UIButton3D, UIListItem: buttons): only the members the game's scripts call.
using UnityEngine;

/// <summary>A button: invoked when an event equal to whenToInvoke reaches it (see AutoSpriteControlBase).</summary>
public class UIButton : AutoSpriteControlBase
{
	/// <summary>Sets the button's renderer material (showBook reads the icon's texture name from it).</summary>
	public void SetMaterial(Material mat)
	{
		EZRenderers.Ensure(gameObject).material = mat;
	}

	/// <summary>Sets the texture of the button's material.</summary>
	public void SetTexture(Texture2D tex)
	{
		EZRenderers.Ensure(gameObject).material.mainTexture = tex;
	}
}

/// <summary>A button on a 3D object (the wood of the second quest).</summary>
public class UIButton3D : AutoSpriteControlBase
{
}

/// <summary>An item of a UIScrollList: a button with the item's text.</summary>
public class UIListItem : UIButton
{
}
