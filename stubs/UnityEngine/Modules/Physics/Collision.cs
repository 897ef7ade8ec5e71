// Stand-in for the Unity engine (plain): what OnCollision* messages receive. The stand-in never
// sends them itself; the constructor lets the host or a test send one the way the engine would.
namespace UnityEngine
{
    public class Collision
    {
        public Collision()
        {
        }

        public Collision(Collider collider, Vector3 relativeVelocity = default)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }

        public Vector3 relativeVelocity { get; }

        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;

        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;

        public GameObject gameObject => transform != null ? transform.gameObject : null;
    }
}
