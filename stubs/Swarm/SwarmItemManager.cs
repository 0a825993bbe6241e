// Stand-in for the Swarm item pool plug-in: one pool per prefab index. Items are made from the prefab when
// no inactive one is left, kept under the manager, and reused after they are killed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SwarmItemManager : MonoBehaviour
{
	[Serializable]
	public class PrefabItem
	{
		public GameObject prefab;
		public int maxItemCount;     // 0: no limit
	}

	public PrefabItem[] itemPrefabs;

	protected List<SwarmItem> _activeItems;
	protected Stack<SwarmItem>[] _inactiveItems;
	protected int[] _itemCount;

	public virtual void Initialize()
	{
		_activeItems = new List<SwarmItem>();
		_inactiveItems = new Stack<SwarmItem>[itemPrefabs.Length];
		_itemCount = new int[itemPrefabs.Length];
		for (int i = 0; i < itemPrefabs.Length; i++) _inactiveItems[i] = new Stack<SwarmItem>();
	}

	// Null when the prefab's maxItemCount items are all out.
	public virtual SwarmItem ActivateItem(int itemPrefabIndex)
	{
		SwarmItem item;
		if (_inactiveItems[itemPrefabIndex].Count > 0)
		{
			item = _inactiveItems[itemPrefabIndex].Pop();
		}
		else
		{
			PrefabItem prefabItem = itemPrefabs[itemPrefabIndex];
			if (prefabItem.maxItemCount > 0 && _itemCount[itemPrefabIndex] >= prefabItem.maxItemCount) return null;
			GameObject go = (GameObject)Instantiate(prefabItem.prefab);
			// A prefab stands for a Unity asset, whose copies start active (Awake runs here) even when the
			// scene keeps the prefab object itself inactive.
			go.SetActive(true);
			go.transform.parent = transform;
			item = go.GetComponent<SwarmItem>();
			item.Initialize(this, itemPrefabIndex, false);
			_itemCount[itemPrefabIndex]++;
		}
		_activeItems.Add(item);
		item.State = SwarmItem.STATE.Active;
		return item;
	}

	public virtual void DeactiveItem(SwarmItem item)
	{
		// An item killed twice goes back to the pool once.
		if (!_activeItems.Remove(item)) return;
		_inactiveItems[item.PrefabIndex].Push(item);
		item.State = SwarmItem.STATE.Inactive;
	}

	// Items activated during the pass wait for the next one; items killed during it are skipped.
	public virtual void FrameUpdate()
	{
		foreach (SwarmItem item in _activeItems.ToArray())
		{
			if (item != null && item.State != SwarmItem.STATE.Inactive) item.FrameUpdate();
		}
	}
}
