// Stand-in for EZ GUI (UIPanelManager: shows one panel of a menu at a time): only the members the game's scripts call.
using UnityEngine;

/// <summary>
/// Shows one of its panels at a time. The panels are the manager's child objects, found by name
/// (direct children first, then deeper ones). BringIn(name) activates the named panel in place
/// of the current one (which is deactivated); Dismiss deactivates the current one and leaves
/// none; CurrentPanel is the panel showing (null when none). Transitions are immediate, so the
/// Immediate forms do the same. At Start every child panel but the current one is deactivated
/// (EZ GUI's deactivateAllButInitialAtStart).
/// </summary>
public class UIPanelManager : MonoBehaviour
{
	[SerializeField]
	GameObject curPanel;

	/// <summary>The panel showing, or null.</summary>
	public GameObject CurrentPanel
	{
		get { return curPanel != null ? curPanel : null; }
	}

	void Start()
	{
		foreach (Transform child in transform)
		{
			if (child.gameObject != curPanel)
				child.gameObject.SetActive(false);
		}
	}

	public void BringIn(string panelName)
	{
		GameObject panel = FindPanel(panelName);
		if (panel == null)
		{
			Debug.LogError("UIPanelManager \"" + name + "\" has no panel \"" + panelName + "\"");
			return;
		}
		if (curPanel != null && curPanel != panel)
			curPanel.SetActive(false);
		curPanel = panel;
		panel.SetActive(true);
	}

	public void BringInImmediate(string panelName)
	{
		BringIn(panelName);
	}

	public void Dismiss()
	{
		if (curPanel != null)
			curPanel.SetActive(false);
		curPanel = null;
	}

	public void DismissImmediate()
	{
		Dismiss();
	}

	GameObject FindPanel(string panelName)
	{
		foreach (Transform child in transform)
			if (child.name == panelName)
				return child.gameObject;
		foreach (Transform child in transform)
		{
			Transform found = FindDeep(child, panelName);
			if (found != null)
				return found.gameObject;
		}
		return null;
	}

	static Transform FindDeep(Transform parent, string childName)
	{
		foreach (Transform child in parent)
		{
			if (child.name == childName)
				return child;
			Transform found = FindDeep(child, childName);
			if (found != null)
				return found;
		}
		return null;
	}
}
