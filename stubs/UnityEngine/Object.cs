// Stand-in for the Unity engine: Object (identity, "fake null", Destroy, Instantiate, FindObjectsOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal static List<Object> pendingDestroy = new List<Object>();
		internal int instanceId = ++nextId;
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn) return true;
			if (an) return b.destroyed;
			if (bn) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static void Destroy(Object obj)
		{
			if ((object)obj == null || obj.destroyed || pendingDestroy.Contains(obj)) return;
			pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, whereas Unity refuses to destroy an asset unless
		/// it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if ((object)obj == null || obj.destroyed) return;
			destroyNow(obj);
			compactLists();
		}

		internal static void processPendingDestroy()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) destroyNow(o);
			}
			compactLists();
		}

		internal static void compactLists()
		{
			GameObject.liveObjects.RemoveAll(g => g.destroyed);
			MonoBehaviour.all.RemoveAll(m => m.destroyed);
		}

		static void destroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				Transform p = go._transform._parent;
				bool wasActive = go.activeInHierarchy;
				go.destroyTree(wasActive);
				if (p != null) p._children.Remove(go._transform);
			}
			else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (c != null) c._go.destroyComponent(c, c._go.activeInHierarchy);
			else obj.destroyed = true;
		}

		public static Object Instantiate(Object original) { return instantiate(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return instantiate(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		static Object instantiate(Object original, Transform parent, bool hasPose, Vector3 pos, Quaternion rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original)._go;
			if (src == null)
			{
				// This is a shallow copy, so reference fields stay shared with the original,
				// whereas Unity's copy of an asset such as a Material has its own data.
				Object copy = (Object)original.MemberwiseClone();
				copy.instanceId = ++nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = Cloner.cloneTree(src, map, made);
			root.name = src.name + "(Clone)";
			if (parent != null) root._transform.attach(parent);
			if (hasPose)
			{
				root._transform.position = pos;
				root._transform.rotation = rot;
			}
			if (parent == null || !parent._go.isAsset)
			{
				foreach (GameObject g in made) g.goLive();
				if (root.activeInHierarchy) root.activateTree();
			}
			return map[original];
		}

		/// <summary>
		/// Only live game objects and their components are searched here, so materials, meshes and
		/// other non-component Objects are never found, unlike Unity, which returns any loaded
		/// Object of the type.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (GameObject go in GameObject.liveObjects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (go is T) list.Add(go as T);
				foreach (Component c in go.components) if (c is T) list.Add(c as T);
			}
			return list.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}
	}
}
