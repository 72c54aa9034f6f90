// Stand-in for the Unity engine: MonoBehaviour (life-cycle messages found by name on any access level, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal static List<MonoBehaviour> all = new List<MonoBehaviour>();
		static Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();
		internal bool awakened, started, enableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (_go == null || _go.isAsset || destroyed || !_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(routine, this);
			Coroutine.running.Add(c);
			c.run();
			return c;
		}

		internal void activate()
		{
			if (!awakened)
			{
				awakened = true;
				call("Awake");
			}
			if (_enabled && !enableCalled && !destroyed && _go.activeInHierarchy)
			{
				enableCalled = true;
				call("OnEnable");
			}
		}

		internal void deactivate(bool stopCoroutines)
		{
			if (stopCoroutines) Coroutine.stopAll(this);
			if (!enableCalled) return;
			enableCalled = false;
			call("OnDisable");
		}

		internal override void onEnabledChanged()
		{
			if (_go == null || _go.isAsset || destroyed || !awakened || !_go.activeInHierarchy) return;
			if (_enabled) activate();
			else deactivate(false);
		}

		internal bool runnable { get { return !destroyed && _enabled && awakened && _go.activeInHierarchy; } }

		internal bool call(string method, object arg = null, bool hasArg = false)
		{
			MethodInfo m = find(GetType(), method, hasArg ? (arg == null ? typeof(object) : arg.GetType()) : null);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { arg });
				if (r is IEnumerator && !destroyed) StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}

		static MethodInfo find(Type type, string method, Type argType)
		{
			MethodInfo m;
			if (cache.TryGetValue((type, method, argType), out m)) return m;
			MethodInfo oneArg = null, noArg = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != method || mi.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0 && noArg == null) noArg = mi;
					else if (ps.Length == 1 && argType != null && oneArg == null
						&& (argType == typeof(object) ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType))) oneArg = mi;
				}
			}
			m = oneArg ?? noArg;
			cache[(type, method, argType)] = m;
			return m;
		}
	}
}
