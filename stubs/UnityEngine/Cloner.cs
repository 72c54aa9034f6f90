// Stand-in for the Unity engine: the deep copy behind Object.Instantiate (fields copied like Unity serialization).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject cloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject root = cloneGo(src, map, made);
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				Component sc = kv.Key as Component;
				if (sc == null || sc is Transform) continue;
				Behaviour sb = sc as Behaviour;
				if (sb != null) ((Behaviour)kv.Value)._enabled = sb._enabled;
				copyFields(sc, kv.Value, map);
			}
			return root;
		}

		static GameObject cloneGo(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject g = new GameObject(src.name, true);
			made.Add(g);
			map[src] = g;
			g.layer = src.layer;
			g._activeSelf = src._activeSelf;
			Transform st = src._transform;
			RectTransform srt = st as RectTransform;
			if (srt != null)
			{
				g.makeRect();
				RectTransform rt = (RectTransform)g._transform;
				rt.sizeDelta = srt.sizeDelta;
				rt.pivot = srt.pivot;
				rt.anchoredPosition = srt.anchoredPosition;
			}
			g._transform._lp = st._lp;
			g._transform._lr = st._lr;
			g._transform._ls = st._ls;
			map[st] = g._transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n._go = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st._children) cloneGo(ch._go, map, made)._transform.attach(g._transform);
			return g;
		}

		static void copyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in fields(src.GetType())) f.SetValue(dst, copyValue(f.GetValue(src), f.FieldType, map));
		}

		static FieldInfo[] fields(Type type)
		{
			FieldInfo[] r;
			if (fieldCache.TryGetValue(type, out r)) return r;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(All))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (engine ? plain(f.FieldType) : (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && serializable(f.FieldType)) list.Add(f);
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		static Type element(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		static bool plain(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || element(t) != null;
		}

		static bool serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			Type e = element(t);
			if (e != null) return element(e) == null && serializable(e);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || marked(t);
			return marked(t) && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		static bool marked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

		static object copyValue(object v, Type type, Dictionary<Object, Object> map)
		{
			// A null comes back as null, unlike Unity's serialization, which turns a null array or
			// list into an empty one and a null serializable class into a new instance.
			if (v == null) return null;
			Object o = v as Object;
			if (o != null)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type e = element(type);
			if (v is Array)
			{
				Array a = (Array)v, r = Array.CreateInstance(e, a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(copyValue(a.GetValue(i), e, map), i);
				return r;
			}
			if (e != null)
			{
				IList r = (IList)Activator.CreateInstance(type);
				foreach (object x in (IList)v) r.Add(copyValue(x, e, map));
				return r;
			}
			if (type.IsClass && type != typeof(string) && type.Assembly != typeof(Object).Assembly)
			{
				object r = Activator.CreateInstance(v.GetType(), true);
				copyFields(v, r, map);
				return r;
			}
			return v;
		}
	}
}
