// Stand-in for the Unity engine (plain): a camera that renders nothing. It holds its projection
// values; the point conversions are the plain projection math over the screen's size, the
// camera looking along its transform's forward axis.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float halfHeight = HalfHeightAt(local.z);
            float x = (local.x / (halfHeight * aspect) * 0.5f + 0.5f) * Screen.width;
            float y = (local.y / halfHeight * 0.5f + 0.5f) * Screen.height;
            return new Vector3(x, y, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAt(position.z);
            float x = (position.x / Screen.width - 0.5f) * 2f * halfHeight * aspect;
            float y = (position.y / Screen.height - 0.5f) * 2f * halfHeight;
            return transform.TransformPoint(new Vector3(x, y, position.z));
        }

        private float HalfHeightAt(float distance)
        {
            return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }
    }
}
