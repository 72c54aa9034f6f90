// Stand-in for the Unity engine: Behaviour (a component that can be enabled and disabled).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				onEnabledChanged();
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && _go != null && _go.activeInHierarchy; } }

		internal virtual void onEnabledChanged() { }
	}
}
