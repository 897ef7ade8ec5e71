// Stand-in for the Unity engine (plain): a rigidbody that holds its values. Nothing moves it:
// forces only change the velocity (mass 1), as Unity's AddForce would before the physics step.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public bool isKinematic { get; set; }

        public bool useGravity { get; set; } = true;

        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Collider collider = GetComponentInChildren<Collider>();
            return collider != null ? collider.ClosestPointOnBounds(position) : transform.position;
        }
    }
}
