// Stand-in for the Unity engine: reads a JSON prefab (see the engine contract) into a template GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		static Dictionary<string, Type> types;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject load(string file)
		{
			JsonDocumentOptions opt = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), opt))
			{
				List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root = build(doc.RootElement, null, pending);
				foreach (KeyValuePair<Component, JsonElement> p in pending)
				{
					foreach (JsonProperty prop in p.Value.EnumerateObject())
						if (prop.Name != "type") setMember(p.Key, prop.Name, prop.Value, root, file);
				}
				return root;
			}
		}

		static GameObject build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true);
			if (parent != null) go._transform.attach(parent);
			if (e.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
			if (e.TryGetProperty("active", out v)) go._activeSelf = v.GetBoolean();
			if (e.TryGetProperty("position", out v)) go._transform._lp = (Vector3)convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("rotation", out v)) go._transform._lr = (Quaternion)convert(v, typeof(Quaternion), null);
			if (e.TryGetProperty("scale", out v)) go._transform._ls = (Vector3)convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("components", out v))
			{
				foreach (JsonElement c in v.EnumerateArray())
				{
					string tn = c.GetProperty("type").GetString();
					Type t = findType(tn);
					if (t == null)
					{
						Debug.LogError("Prefab: unknown component type " + tn);
						continue;
					}
					pending.Add(new KeyValuePair<Component, JsonElement>(go.AddComponent(t), c));
				}
			}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) build(c, go._transform, pending);
			return go;
		}

		/// <summary>
		/// Properties are tried before fields at each level of the class chain, and private fields
		/// are written whether or not they carry attributes, whereas Unity's prefab data sets only
		/// serialized fields and never properties.
		/// </summary>
		static void setMember(object target, string name, JsonElement v, GameObject root, string file)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, All);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
				{
					p.SetValue(target, convert(v, p.PropertyType, root));
					return;
				}
				FieldInfo f = t.GetField(name, All);
				if (f != null)
				{
					f.SetValue(target, convert(v, f.FieldType, root));
					return;
				}
			}
			Debug.LogError("Prefab " + file + ": " + target.GetType().Name + " has no field " + name);
		}

		static float[] floats(JsonElement v)
		{
			float[] r = new float[4];
			int i = 0;
			foreach (JsonElement x in v.EnumerateArray()) if (i < 4) r[i++] = x.GetSingle();
			if (i == 3) r[3] = 1f;
			return r;
		}

		static object convert(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			t = Nullable.GetUnderlyingType(t) ?? t;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
			if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t == typeof(Vector3)) { float[] f = floats(v); return new Vector3(f[0], f[1], f[2]); }
			if (t == typeof(Vector2)) { float[] f = floats(v); return new Vector2(f[0], f[1]); }
			// Rotations are read as Euler angles in degrees and turned into a quaternion here,
			// whereas Unity prefab files keep the four quaternion components.
			if (t == typeof(Quaternion)) { float[] f = floats(v); return Quaternion.Euler(f[0], f[1], f[2]); }
			if (t == typeof(Color)) { float[] f = floats(v); return new Color(f[0], f[1], f[2], f[3]); }
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
				foreach (JsonElement x in v.EnumerateArray()) list.Add(convert(x, et, root));
				if (!t.IsArray) return list;
				Array a = Array.CreateInstance(et, list.Count);
				list.CopyTo(a, 0);
				return a;
			}
			if (typeof(Object).IsAssignableFrom(t)) return reference(v.GetString(), t, root);
			object o = Activator.CreateInstance(t, true);
			if (v.ValueKind == JsonValueKind.Array)
			{
				int i = 0;
				FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
				foreach (JsonElement x in v.EnumerateArray()) if (i < fs.Length) { fs[i].SetValue(o, convert(x, fs[i].FieldType, root)); i++; }
			}
			else foreach (JsonProperty p in v.EnumerateObject()) setMember(o, p.Name, p.Value, root, "");
			return o;
		}

		static object reference(string s, Type t, GameObject root)
		{
			if (s.StartsWith("@")) return Resources.Load(s.Substring(1), t);
			if (!s.StartsWith("#")) return null;
			Transform tr = root._transform.Find(s.Substring(1));
			if (tr == null)
			{
				Debug.LogError("Prefab " + root.name + ": no object at " + s);
				return null;
			}
			if (t == typeof(GameObject) || t == typeof(Object)) return tr._go;
			return tr._go.GetComponent(t);
		}

		static Type findType(string name, bool retry = false)
		{
			if (types == null)
			{
				types = new Dictionary<string, Type>();
				foreach (string a in new[] { "Game", "Plugins" })
				{
					try { AppDomain.CurrentDomain.Load(a); } catch (Exception) { }
				}
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					string an = a.GetName().Name;
					if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "netstandard" || an == "mscorlib") continue;
					Type[] ts;
					try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { ts = ex.Types; }
					foreach (Type t in ts)
					{
						if (t == null || !typeof(Component).IsAssignableFrom(t)) continue;
						if (!types.ContainsKey(t.Name) || a == typeof(Object).Assembly) types[t.Name] = t;
						types[t.FullName] = t;
					}
				}
			}
			Type r;
			if (types.TryGetValue(name, out r)) return r;
			if (retry) return null;
			types = null;
			return findType(name, true);
		}
	}
}
