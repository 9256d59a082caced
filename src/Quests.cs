/*
 * Quest record that holds a state, a position and radius, and an optional set of items to collect.
 * setTotalItemsToCollect allocates the item slots and setItem fills them. addItemCollected marks
 * matching items and counts them, and getClosestItem points to the nearest item still pending.
 */
using UnityEngine;

public class Quests {
    public enum State 
	{
        Pending,
        Accepted,
        Finished,
        Failed
    }
	
	protected Vector3 questPosition;
	protected State questState;
    protected float questRadius;
	
	protected int totalItems=0;
	protected int currentItems =0;
	private Item[] items;
	
	private enum itemState
	{
		Pending,
		Collected
	}
	
    public Quests() {
        setState(State.Pending);
    }

    /// <summary>
    /// A quest is multi-target only once setTotalItemsToCollect has given it a positive count.
    /// </summary>
    public bool isMultiTargetQuest()
    {
        if (totalItems > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
	
	/// <summary>
	/// Compares squared distances to avoid square roots. Because of &lt;=, a later item wins ties,
	/// and null comes back when no item is pending. Every slot below totalItems must already be
	/// filled by setItem.
	/// </summary>
	public Transform getClosestItem (Vector3 playerPosition)
	{
		int closestElement=-1;
		float shortestDistanceSqr=Mathf.Infinity;
		
		for (int a=0;a<totalItems;a++)
		{
			if (items[a].getState()==itemState.Pending)
			{
				float distance=(items[a].getPosition()-playerPosition).sqrMagnitude;
				if (distance<=shortestDistanceSqr)
				{
					shortestDistanceSqr=distance;
					closestElement=a;
				}
			}
		}
		
		return closestElement<0 ? null : items[closestElement].getTransform();
	}
	
	/// <summary>
	/// item must be below the count passed to setTotalItemsToCollect.
	/// </summary>
	public void setItem (int item, GameObject _obj, Transform _transform)
	{
		items[item]=new Item(_obj,_transform);
	}
    
    public void setState(State newState)
    {
        questState=newState;
    }
    
    public State getState()
    {
        return questState;
    }
    
    public void setQuestPosition (Vector3 newPosition)
    {
        questPosition=newPosition;
    }
    
    public Vector3 getQuestPosition() {
        return questPosition;
    }
	
	/// <summary>
	/// Replaces any earlier items with empty slots, so it must come before setItem.
	/// </summary>
	public void setTotalItemsToCollect(int quantity)
	{
		totalItems=quantity;
		items=new Item[totalItems];
	}
	
	public int getTotalItemsToCollect()
	{
		return totalItems;
	}
	
	public void addItemCollected (GameObject _obj)
	{
		if (_obj==null)
		{
			return;
		}
		
		// Every pending slot holding _obj is marked, so one object set in two slots counts twice;
		// slots already collected are ignored, so repeated calls don't raise the count.
		for (int a=0;a<totalItems;a++)
		{
			if (items[a].getObject()==_obj && items[a].getState()==itemState.Pending)
			{
				items[a].setState(itemState.Collected);
				currentItems++;
			}
		}
	}
	
	public bool allItemsCollected ()
	{
		// With no items both counts are zero, so this returns true.
		if (currentItems==totalItems)
		{
			return true;
		}
		return false;
	}
	
	public int getCurrentItemsCollected ()
	{
		return currentItems;
	}
    
    public void setQuestRadius(float newRadius)
    {
        questRadius=newRadius;
    }

    public float getQuestRadius()
    {
        return questRadius;
    }
	
	/// <summary>
	/// Pairs an object with its transform and tracks whether it was collected; new items start as
	/// Pending.
	/// </summary>
	private class Item
	{
		private Transform itemTransform;
		private itemState state;
		private GameObject obj;
		
		public Item (GameObject _obj,Transform _itemTransform) 
		{
			obj=_obj;
			itemTransform=_itemTransform;
			state=itemState.Pending;
		}
		
		public GameObject getObject () 
		{
			return obj;
		}
		
		public Vector3 getPosition ()
		{
			return itemTransform.position;
		}
		
		public itemState getState () 
		{
			return state;
		}
		
		public void setState (itemState _state) 
		{
			state=_state;
		}
		
		public Transform getTransform () 
		{
			return itemTransform;
		}
	}
}
