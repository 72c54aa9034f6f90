// Stand-in for the Unity engine: PlayerPrefs (kept in the text file EngineHost.prefsFile; one "type<TAB>key<TAB>value" line each).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static bool dirty;

		public static int GetInt(string key, int defaultValue = 0) { object v = get(key); return v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v = get(key); return v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v = get(key); return v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { set(key, value); }
		public static void SetFloat(string key, float value) { set(key, value); }
		public static void SetString(string key, string value) { set(key, value ?? ""); }

		public static void DeleteAll()
		{
			prefs().Clear();
			dirty = true;
			Save();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in prefs())
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(esc(kv.Key)).Append('\t').Append(esc(v)).Append('\n');
			}
			File.WriteAllText(EngineHost.prefsFile, sb.ToString());
			dirty = false;
		}

		internal static void flush()
		{
			if (dirty) Save();
		}

		internal static void forget()
		{
			data = null;
			dirty = false;
		}

		static object get(string key) { object v; return prefs().TryGetValue(key, out v) ? v : null; }

		static void set(string key, object value)
		{
			prefs()[key] = value;
			dirty = true;
		}

		static Dictionary<string, object> prefs()
		{
			if (data != null) return data;
			data = new Dictionary<string, object>();
			if (!File.Exists(EngineHost.prefsFile)) return data;
			foreach (string line in File.ReadAllText(EngineHost.prefsFile).Split('\n'))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = unesc(p[1]), v = unesc(p[2]);
				if (p[0] == "i") data[k] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") data[k] = float.Parse(v, CultureInfo.InvariantCulture);
				else data[k] = v;
			}
			return data;
		}

		static string esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string unesc(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					c = n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
