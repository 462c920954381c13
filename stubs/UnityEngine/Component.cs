// Stand-in for the Unity engine: UnityEngine.Component and UnityEngine.Behaviour.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get { return go.name; } set { go.name = value; } }
		/// <summary>
		/// Any string is accepted here; Unity throws when the tag being set is not defined in the
		/// project.
		/// </summary>
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Rigidbody rigidbody => go.GetComponent<Rigidbody>();
		public Collider collider => go.GetComponent<Collider>();
		public Renderer renderer => go.GetComponent<Renderer>();
		public Animation animation => go.GetComponent<Animation>();

		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public bool CompareTag(string tag) => go.tag == tag;
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
			}
		}
	}
}
