/*
 * Lends out MGBaseObject instances that were added once, so objects are reused rather than created
 * and destroyed. Each added object is parented under the container, deactivated and listed both in
 * the full list and the available list. getAvailableObject activates and refreshes the first
 * available object of the asked type, and deactivateObject hides it and lists it as available
 * again. When enabled, snapshots record the transform, alpha and scale of every active object per
 * call, and restoreSnapshotState lays one recorded set back onto the pooled objects in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MGObjectPool
{
	public GameObject container;
	/// <summary>
	/// Every object ever added; _available is the subset that is hidden and not handed out, so each
	/// entry of _available is also in _objects.
	/// </summary>
	private List<MGBaseObject> _objects = new List<MGBaseObject>();
	private List<MGBaseObject> _available = new List<MGBaseObject>();
	private List<PoolSnapshot> _snapshots = new List<PoolSnapshot>();
	/// <summary>
	/// 0 keeps snapshots off: addSnapshot returns at once until enableSnapshots sets a positive
	/// count.
	/// </summary>
	private int _maxSnapshots = 0;

	// Pooled objects wait inactive under the container; their destruct() hands them back here.
	public void addObjectToPool(MGBaseObject obj)
	{
		obj.setObjectPool(this);
		if (container != null)
		{
			obj.transform.parent = container.transform;
		}
		obj.gameObject.SetActive(false);
		_objects.Add(obj);
		_available.Add(obj);
	}

	// Returns null when every pooled object is in use.
	public T getAvailableObject<T>() where T : MGBaseObject
	{
		for (int i = 0; i < _available.Count; i++)
		{
			// The as-cast skips objects of other types, so one pool can hold several subclasses
			// and the first match in list order is lent.
			T obj = _available[i] as T;
			if (obj != null)
			{
				// Taken off the available list before activation, so a second call cannot hand out
				// the same object.
				_available.RemoveAt(i);
				obj.gameObject.SetActive(true);
				obj.refresh();
				return obj;
			}
		}
		return null;
	}

	public void deactivateObject(MGBaseObject obj)
	{
		// Objects that were never added to this pool are ignored.
		if (obj == null || !_objects.Contains(obj))
		{
			return;
		}
		obj.gameObject.SetActive(false);
		// Without this check a double deactivation would list the object twice and two callers
		// could receive it.
		if (!_available.Contains(obj))
		{
			_available.Add(obj);
		}
	}

	public void clearPool()
	{
		foreach (MGBaseObject obj in _objects)
		{
			if (obj != null)
			{
				Object.Destroy(obj.gameObject);
			}
		}
		_objects.Clear();
		_available.Clear();
		// Snapshots are laid onto _objects by position in the list, so they are dropped together
		// with the objects.
		_snapshots.Clear();
	}

	// Keeps a ring of the last maxSnapshots states of the pool for replays.
	public void enableSnapshots(int maxSnapshots)
	{
		_maxSnapshots = maxSnapshots;
		_snapshots.Clear();
	}

	public void addSnapshot()
	{
		if (_maxSnapshots <= 0)
		{
			return;
		}
		PoolSnapshot snap = new PoolSnapshot();
		foreach (MGBaseObject obj in _objects)
		{
			if (obj != null && obj.gameObject.activeSelf)
			{
				snap.numActive++;
				snap.positionData.Add(obj.transform.position);
				snap.rotationData.Add(obj.transform.rotation);
				snap.alphaData.Add(obj.a);
				snap.scaleData.Add(obj.s);
			}
		}
		_snapshots.Add(snap);
		// With maxSnapshots 3 the fourth call leaves 4 entries and drops index 0, keeping the
		// newest 3.
		if (_snapshots.Count > _maxSnapshots)
		{
			_snapshots.RemoveAt(0);
		}
	}

	// p runs from 0 (oldest snapshot) to 1 (newest); the pool's objects are shown as they were then.
	public void restoreSnapshotState(float p)
	{
		if (_snapshots.Count < 1)
		{
			return;
		}
		// With 5 snapshots and p 0.6: 0.6 * 4 = 2.4, which rounds to index 2.
		int index = Mathf.RoundToInt(Mathf.Clamp01(p) * (_snapshots.Count - 1));
		PoolSnapshot snap = _snapshots[index];
		int n = 0;
		foreach (MGBaseObject obj in _objects)
		{
			if (obj == null)
			{
				continue;
			}
			// The first numActive non-null objects take the recorded values in order, whichever
			// objects were active when they were recorded.
			if (n < snap.numActive)
			{
				obj.gameObject.SetActive(true);
				obj.transform.position = snap.positionData[n];
				obj.transform.rotation = snap.rotationData[n];
				obj.s = snap.scaleData[n];
				obj.a = snap.alphaData[n];
				_available.Remove(obj);
			}
			else if (obj.gameObject.activeSelf)
			{
				// Goes through deactivateObject so the object is listed as available again.
				deactivateObject(obj);
			}
			n++;
		}
	}
}
