// Stand-in for the Swarm item pool plug-in: an object handed out and taken back by a SwarmItemManager.
using UnityEngine;

public class SwarmItem : MonoBehaviour
{
	public enum STATE
	{
		Inactive,
		Active,
	}

	protected STATE _state;
	protected SwarmItemManager _swarmItemManager;
	protected int _prefabIndex;
	protected Transform _thisTransform;

	public STATE State
	{
		get { return _state; }
		set
		{
			_state = value;
			OnStateChange();
		}
	}

	public Vector3 Position
	{
		get { return _thisTransform.position; }
		set { _thisTransform.position = value; }
	}

	public virtual void Initialize(SwarmItemManager swarmItemManager, int prefabIndex, bool debugEvents)
	{
		_swarmItemManager = swarmItemManager;
		_prefabIndex = prefabIndex;
		_thisTransform = transform;
	}

	protected virtual void OnStateChange()
	{
		if (_state == STATE.Active) gameObject.SetActive(true);
		else if (_state == STATE.Inactive) gameObject.SetActive(false);
	}

	public virtual void FrameUpdate()
	{
	}

	// Hands the item back to its pool; an item no pool handed out just goes inactive.
	public virtual void Kill()
	{
		if (_swarmItemManager != null) _swarmItemManager.DeactiveItem(this);
		else State = STATE.Inactive;
	}

	internal int PrefabIndex
	{
		get { return _prefabIndex; }
	}
}
