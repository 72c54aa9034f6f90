// Stand-in for the Unity engine: Component (link to its GameObject; queries forward to it).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;

		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go == null ? null : _go._transform; } }
		public override string name
		{
			get { return _go == null ? base.name : _go.name; }
			set { if (_go == null) base.name = value; else _go.name = value; }
		}

		internal virtual void onAdd() { }

		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null) { _go.SendMessage(methodName, value); }
	}
}
