// Stand-in for the Unity engine's Camera: an orthographic camera that draws nothing and maps
// screen points to world points linearly by its position, orthographicSize and the screen size.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>Half the height of the view in world units.</summary>
		public float orthographicSize = 5f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		/// <summary>World units per screen pixel.</summary>
		private float UnitsPerPixel
		{
			get { return 2f * orthographicSize / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 camera = transform.position;
			float scale = UnitsPerPixel;
			return new Vector3(camera.x + (position.x - Screen.width * 0.5f) * scale,
				camera.y + (position.y - Screen.height * 0.5f) * scale,
				camera.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 camera = transform.position;
			float scale = UnitsPerPixel;
			return new Vector3((position.x - camera.x) / scale + Screen.width * 0.5f,
				(position.y - camera.y) / scale + Screen.height * 0.5f,
				position.z - camera.z);
		}
	}
}
