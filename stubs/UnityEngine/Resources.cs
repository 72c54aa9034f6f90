// Stand-in for the Unity engine: Resources (JSON prefabs, text assets, blank textures and named placeholders under EngineHost.resourcesPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExt = { ".xml", ".txt", ".json" }, imageExt = { ".png", ".jpg" };

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			List<string> files = candidates(path);
			if (files.Count == 0) return null;
			string prefab = pick(files, new[] { ".prefab" }), text = pick(files, textExt), image = pick(files, imageExt);
			string baseName = Path.GetFileNameWithoutExtension(files[0]);
			bool any = type == typeof(Object);
			if (prefab != null && (any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				GameObject go = (GameObject)cached(prefab, () => PrefabLoader.load(prefab));
				return any || type == typeof(GameObject) ? go : go.GetComponent(type);
			}
			if (text != null && (any || type == typeof(TextAsset)))
				return cached(text + "|text", () => new TextAsset { text = File.ReadAllText(text), name = baseName });
			// A Texture or Texture2D request gets a texture even when only a file of another kind
			// has that name, and then it is 256 by 256. Unity returns null when there is no
			// texture asset at the path.
			if (type.IsAssignableFrom(typeof(Texture2D)) && (image != null || !any))
			{
				string f = image ?? files[0];
				return cached(f + "|texture", () => texture(f, baseName));
			}
			if (any || type.IsAbstract || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(TextAsset)) return null;
			return cached(files[0] + "|" + type.FullName, () => placeholder(type, files[0], baseName));
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string dir = resolveDir(path);
			if (dir == null) return list.ToArray();
			SortedSet<string> names = new SortedSet<string>(StringComparer.Ordinal);
			foreach (string f in Directory.GetFiles(dir)) names.Add(Path.GetFileNameWithoutExtension(f));
			foreach (string n in names)
			{
				T o = Load(path.TrimEnd('/') + "/" + n, typeof(T)) as T;
				if (o != null) list.Add(o);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Does nothing here, whereas Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		/// <summary>
		/// Returns a new operation without unloading anything, unlike Unity, which unloads assets
		/// that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static void clearCache() { cache.Clear(); }

		static Object cached(string key, Func<Object> make)
		{
			Object o;
			if (!cache.TryGetValue(key, out o) || o == null) cache[key] = o = make();
			return o;
		}

		/// <summary>
		/// Only the size is read, from the width and height fields of a PNG header, and a file that
		/// is not a PNG gives 256 by 256. The texture holds no pixels, whereas Unity loads the
		/// image itself.
		/// </summary>
		static Texture2D texture(string file, string baseName)
		{
			int w = 256, h = 256;
			byte[] head = new byte[24];
			using (FileStream s = File.OpenRead(file))
			{
				if (s.Read(head, 0, 24) == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
				{
					w = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
					h = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
				}
			}
			Texture2D t = new Texture2D(w, h);
			t.name = baseName;
			return t;
		}

		static Object placeholder(Type type, string file, string baseName)
		{
			string content = new FileInfo(file).Length < 256 ? File.ReadAllText(file).Trim() : "";
			if (type == typeof(Shader)) return Shader.Find(content.Length > 0 ? content : baseName);
			Object o = null;
			if (type == typeof(Material)) o = new Material(Shader.Find(content.Length > 0 ? content : "Standard"));
			else
			{
				BindingFlags b = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				ConstructorInfo c = type.GetConstructor(b, null, Type.EmptyTypes, null);
				ConstructorInfo cs = type.GetConstructor(b, null, new[] { typeof(string) }, null);
				if (c != null) o = (Object)c.Invoke(null);
				else if (cs != null) o = (Object)cs.Invoke(new object[] { baseName });
			}
			if (o != null) o.name = baseName;
			return o;
		}

		static string pick(List<string> files, string[] exts)
		{
			foreach (string f in files) if (Array.IndexOf(exts, Path.GetExtension(f).ToLowerInvariant()) >= 0) return f;
			return null;
		}

		static List<string> candidates(string path)
		{
			List<string> list = new List<string>();
			int i = path.LastIndexOf('/');
			string dir = resolveDir(i < 0 ? "" : path.Substring(0, i)), name = path.Substring(i + 1);
			if (dir == null || name.Length == 0) return list;
			foreach (string f in Directory.GetFiles(dir))
			{
				string n = Path.GetFileNameWithoutExtension(f);
				if (n == name) list.Insert(0, f);
				else if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) list.Add(f);
			}
			return list;
		}

		static string resolveDir(string rel)
		{
			string dir = EngineHost.resourcesPath;
			if (!Directory.Exists(dir)) return null;
			foreach (string part in rel.Split('/', '\\'))
			{
				if (part.Length == 0) continue;
				string next = Path.Combine(dir, part);
				if (!Directory.Exists(next))
				{
					next = null;
					foreach (string d in Directory.GetDirectories(dir))
						if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) next = d;
					if (next == null) return null;
				}
				dir = next;
			}
			return dir;
		}
	}
}
