// Stand-in for the Unity engine (UnityEngine.Camera): rendering is not rebuilt; points map between the
// screen and an orthographic view one unit high a half screen, centred on the camera.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float half = Screen.height / 2f;
			return transform.position + new Vector3((position.x - Screen.width / 2f) / half, (position.y - half) / half, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float half = Screen.height / 2f;
			Vector3 p = position - transform.position;
			return new Vector3(p.x * half + Screen.width / 2f, p.y * half + half, p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = WorldToScreenPoint(position);
			return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		}
	}
}
