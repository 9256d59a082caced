// Stand-in for EZ GUI (UIScrollList: a list of items): only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A list whose items are copies of a prefab with a text, kept as the list's children in order.</summary>
public class UIScrollList : MonoBehaviour
{
	readonly List<UIButton> items = new List<UIButton>();

	/// <summary>
	/// Adds a copy of prefab (an empty object when null) with that text as the last item; its
	/// UIButton (a UIListItem is added when it has none) gets the text.
	/// </summary>
	public UIButton CreateItem(GameObject prefab, string text)
	{
		GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("Item");
		go.name = (prefab != null ? prefab.name : "Item") + " " + items.Count;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0f, -items.Count, 0f);
		UIButton item = go.GetComponent<UIButton>();
		if (item == null)
			item = go.AddComponent<UIListItem>();
		item.Text = text;
		go.SetActive(true);
		items.Add(item);
		return item;
	}

	/// <summary>Empties the list; the items are destroyed (the scripts pass destroy true).</summary>
	public void ClearList(bool destroy)
	{
		foreach (UIButton item in items)
		{
			if (item != null)
				Destroy(item.gameObject);
		}
		items.Clear();
	}
}
