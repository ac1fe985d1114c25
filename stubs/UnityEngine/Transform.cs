// Stand-in for the Unity engine's Transform: parent, children, local position, scale and Euler
// angles. The world position is the parent's world position plus the parent's world scale times
// the local position, turned by the parent's world angle about z; setting the parent keeps the
// world position, scale and angles. Enumerating a Transform gives its children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		private Vector3 localPos;
		private Vector3 localScaleValue = new Vector3(1f, 1f, 1f);
		private Vector3 localEuler;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 position
		{
			get
			{
				if (parentTransform == null)
				{
					return localPos;
				}
				Vector3 p = parentTransform.position;
				Vector3 s = parentTransform.WorldScale;
				return p + Turn(new Vector3(s.x * localPos.x, s.y * localPos.y, s.z * localPos.z), parentTransform.WorldEuler.z);
			}
			set
			{
				if (parentTransform == null)
				{
					localPos = value;
					return;
				}
				Vector3 s = parentTransform.WorldScale;
				Vector3 d = Turn(value - parentTransform.position, -parentTransform.WorldEuler.z);
				localPos = new Vector3(Divide(d.x, s.x), Divide(d.y, s.y), Divide(d.z, s.z));
			}
		}

		/// <summary>The product of the local scales from the root down to this one.</summary>
		internal Vector3 WorldScale
		{
			get
			{
				if (parentTransform == null)
				{
					return localScaleValue;
				}
				Vector3 s = parentTransform.WorldScale;
				return new Vector3(s.x * localScaleValue.x, s.y * localScaleValue.y, s.z * localScaleValue.z);
			}
		}

		/// <summary>The sum of the local angles from the root down (not wrapped).</summary>
		private Vector3 WorldEuler
		{
			get
			{
				if (parentTransform == null)
				{
					return localEuler;
				}
				return parentTransform.WorldEuler + localEuler;
			}
		}

		/// <summary>World angles in degrees, each in 0..360.</summary>
		public Vector3 eulerAngles
		{
			get { return Wrap(WorldEuler); }
			set { localEuler = parentTransform == null ? value : value - parentTransform.WorldEuler; }
		}

		/// <summary>Local angles in degrees, each in 0..360.</summary>
		public Vector3 localEulerAngles
		{
			get { return Wrap(localEuler); }
			set { localEuler = value; }
		}

		public Quaternion rotation
		{
			get
			{
				Vector3 e = eulerAngles;
				return Quaternion.Euler(e.x, e.y, e.z);
			}
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (ReferenceEquals(value, parentTransform))
				{
					return;
				}
				Vector3 worldPos = position;
				Vector3 worldScale = WorldScale;
				Vector3 worldEuler = WorldEuler;
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (parentTransform != null)
				{
					parentTransform.children.Add(this);
					Vector3 s = parentTransform.WorldScale;
					localScaleValue = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
				}
				else
				{
					localScaleValue = worldScale;
				}
				position = worldPos;
				eulerAngles = worldEuler;
				World.SyncActive(gameObject);
			}
		}

		/// <summary>Sets the parent without moving anything or waking anything (loader and copier).</summary>
		internal void AttachTo(Transform newParent)
		{
			parentTransform = newParent;
			newParent.children.Add(this);
		}

		/// <summary>Leaves the parent (when destroyed).</summary>
		internal void Detach()
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
				parentTransform = null;
			}
		}

		/// <summary>The child with the name, or the descendant at the path "Child/Grandchild"; inactive ones too.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			string[] parts = name.Split('/');
			for (int i = 0; i < parts.Length && t != null; i++)
			{
				Transform next = null;
				for (int j = 0; j < t.children.Count; j++)
				{
					if (t.children[j].name == parts[i])
					{
						next = t.children[j];
						break;
					}
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		/// <summary>The vector turned by the angle (degrees) about z.</summary>
		private static Vector3 Turn(Vector3 v, float degrees)
		{
			float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
			float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
			return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
		}

		private static float WrapAngle(float a)
		{
			a = a % 360f;
			if (a < 0f)
			{
				a += 360f;
			}
			return a;
		}

		private static Vector3 Wrap(Vector3 v)
		{
			return new Vector3(WrapAngle(v.x), WrapAngle(v.y), WrapAngle(v.z));
		}
	}
}
