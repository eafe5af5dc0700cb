// Engine stand-in: Camera, an orthographic view centred on its position (no drawing).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object.</summary>
        public static Camera main
        {
            // Ignores tags and returns any enabled camera, whereas Unity returns the first enabled
            // camera tagged MainCamera.
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                               p.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
                               p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(((position.x - p.x) / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width,
                               ((position.y - p.y) / orthographicSize + 1f) * 0.5f * Screen.height,
                               position.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray starts at the camera's own depth and ignores rotation, whereas Unity's
            // orthographic ray starts at the near clip plane.
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
        }
    }
}
