// Stand-in helper for the outside SDKs: a hidden runner that answers their calls on later frames, as a real SDK does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginRunner : MonoBehaviour
{
	static PluginRunner _runner;
	readonly List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();

	public static void Later(int frames, Action action)
	{
		if (_runner == null)
		{
			_runner = new GameObject("PluginRunner").AddComponent<PluginRunner>();
		}
		_runner._pending.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, action));
	}

	void Update()
	{
		int now = Time.frameCount;
		for (int i = 0; i < _pending.Count; )
		{
			if (_pending[i].Key <= now)
			{
				Action action = _pending[i].Value;
				_pending.RemoveAt(i);
				action();
			}
			else
			{
				i++;
			}
		}
	}
}
