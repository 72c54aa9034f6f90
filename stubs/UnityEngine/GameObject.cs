// Stand-in for the Unity engine: GameObject (components, activation, component queries, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static List<GameObject> liveObjects = new List<GameObject>();
		internal Transform _transform;
		internal List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool _activeSelf = true;

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			_transform = new Transform();
			_transform._go = this;
			components.Add(_transform);
			if (!asset) liveObjects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is accepted here, while Unity allows only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent) if (!t._go._activeSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (was == now || isAsset) return;
			if (now) activateTree();
			else deactivateTree();
		}

		internal void activateTree()
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && !destroyed && activeInHierarchy) mb.activate();
			}
			foreach (Transform t in _transform._children.ToArray())
				if (t._go._activeSelf && t._parent == _transform) t._go.activateTree();
		}

		internal void deactivateTree()
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) mb.deactivate(true);
			}
			foreach (Transform t in _transform._children.ToArray())
				if (t._go._activeSelf) t._go.deactivateTree();
		}

		internal void goLive()
		{
			isAsset = false;
			liveObjects.Add(this);
			foreach (Component c in components) if (c is MonoBehaviour) MonoBehaviour.all.Add((MonoBehaviour)c);
		}

		internal void destroyTree(bool active)
		{
			foreach (Component c in components.ToArray()) if (!(c is Transform)) destroyComponent(c, active);
			foreach (Transform t in _transform._children.ToArray()) t._go.destroyTree(active && t._go._activeSelf);
			_transform.destroyed = true;
			destroyed = true;
		}

		internal void destroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !isAsset)
			{
				if (active) mb.deactivate(true);
				Coroutine.stopAll(mb);
				if (mb.awakened) mb.call("OnDestroy");
			}
			components.Remove(c);
			c.destroyed = true;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return _transform;
			if (typeof(RectTransform) == type || typeof(UI.Graphic).IsAssignableFrom(type)) makeRect();
			if (type == typeof(RectTransform)) return _transform;
			// RequireComponent attributes are not honored here, unlike Unity, which adds the
			// required components along with the new one.
			Component c = (Component)Activator.CreateInstance(type, true);
			c._go = this;
			components.Add(c);
			c.onAdd();
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !isAsset)
			{
				MonoBehaviour.all.Add(mb);
				if (activeInHierarchy) mb.activate();
			}
			return c;
		}

		internal void makeRect()
		{
			if (_transform is RectTransform) return;
			Transform old = _transform;
			RectTransform rt = new RectTransform();
			rt._go = this;
			rt._lp = old._lp;
			rt._lr = old._lr;
			rt._ls = old._ls;
			rt._parent = old._parent;
			rt._children = old._children;
			foreach (Transform ch in rt._children) ch._parent = rt;
			if (rt._parent != null) rt._parent._children[rt._parent._children.IndexOf(old)] = rt;
			components[0] = rt;
			_transform = rt;
			old.destroyed = true;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			collect(list, includeInactive);
			return list.ToArray();
		}

		void collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T) list.Add((T)(object)c);
			foreach (Transform t in _transform._children) t._go.collect(list, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!t._go.activeInHierarchy) continue;
				foreach (Component c in t._go.components) if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		/// <summary>
		/// This stub also delivers to an inactive game object, whereas Unity sends no messages to
		/// inactive objects.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool any = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.call(methodName, value, true)) any = true;
			}
			if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void sendMessageInternal(string method, object arg)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.enabled && !mb.destroyed) mb.call(method, arg, true);
			}
		}
	}
}
