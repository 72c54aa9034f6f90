// Stand-in for the Unity engine: Input (mouse, keys and axes fed by EngineHost; no touches).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		struct Ev
		{
			public int kind;
			public float x, y;
			public KeyCode key;
		}

		static Queue<Ev> events = new Queue<Ev>();
		static Vector3 mouse;
		static bool held, down, up;
		static float scroll, horizontal, vertical;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 ever reads as pressed here, while Unity also reports the right and middle
		/// buttons as 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse ScrollWheel") return scroll;
			if (axisName == "Horizontal") return horizontal;
			if (axisName == "Vertical") return vertical;
			// An unknown axis name gives 0 here, whereas Unity throws an ArgumentException for an
			// axis that is not set up.
			return 0f;
		}

		static float pair(KeyCode a, KeyCode b) { return keys.Contains(a) || keys.Contains(b) ? 1f : 0f; }

		// A key axis as Unity's defaults have it: toward the pressed direction at 3 a second, back to 0 at 3 a
		// second, and through 0 at once when the direction reverses.
		static float axis(float value, float target)
		{
			if (value * target < 0) value = 0;
			return Mathf.MoveTowards(value, target, 3f * Time.unscaledDeltaTime);
		}

		internal static void post(int kind, float x, float y, KeyCode key)
		{
			events.Enqueue(new Ev { kind = kind, x = x, y = y, key = key });
		}

		internal static void update()
		{
			down = up = false;
			scroll = 0;
			keysDown.Clear();
			keysUp.Clear();
			bool button = false;
			while (events.Count > 0)
			{
				Ev e = events.Peek();
				if (e.kind == 1 || e.kind == 2)
				{
					if (button) break;
					button = true;
				}
				if ((e.kind == 3 || e.kind == 4) && (keysDown.Contains(e.key) || keysUp.Contains(e.key))) break;
				events.Dequeue();
				if (e.kind <= 2) mouse = new Vector3(e.x, e.y, 0f);
				if (e.kind == 1 && !held) held = down = true;
				if (e.kind == 2 && held)
				{
					held = false;
					up = true;
				}
				if (e.kind == 3 && keys.Add(e.key)) keysDown.Add(e.key);
				if (e.kind == 4 && keys.Remove(e.key)) keysUp.Add(e.key);
				if (e.kind == 5) scroll += e.x;
			}
			horizontal = axis(horizontal, pair(KeyCode.RightArrow, KeyCode.D) - pair(KeyCode.LeftArrow, KeyCode.A));
			vertical = axis(vertical, pair(KeyCode.UpArrow, KeyCode.W) - pair(KeyCode.DownArrow, KeyCode.S));
		}

		internal static void reset()
		{
			events.Clear();
			keys.Clear();
			mouse = Vector3.zero;
			held = false;
			horizontal = vertical = 0;
			update();
		}
	}
}
