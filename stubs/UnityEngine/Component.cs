// Stand-in for the Unity engine's Component: a part of a GameObject; reaches its object, its
// Transform and the object's other components.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		/// <summary>Awake has been called (the object was active in the world).</summary>
		internal bool awakened;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		/// <summary>The Animation on the same object, or null.</summary>
		public Animation animation
		{
			get { return owner.GetComponent<Animation>(); }
		}

		internal override string GetName()
		{
			return owner.name;
		}

		internal override void SetName(string value)
		{
			owner.name = value;
		}

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}
	}
}
