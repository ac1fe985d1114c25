// Stand-in for the Unity engine's Renderer: draws nothing; keeps its material.
// Its bounds are those of the TextMesh on the same object, else an empty box at the object's position.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material ownMaterial;

		/// <summary>The renderer's material; one is made on first use if none was set.</summary>
		public Material material
		{
			get
			{
				if (ownMaterial == null)
				{
					ownMaterial = new Material();
				}
				return ownMaterial;
			}
			set { ownMaterial = value; }
		}

		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text != null)
				{
					return text.TextBounds();
				}
				return new Bounds(transform.position, Vector3.zero);
			}
		}
	}
}
