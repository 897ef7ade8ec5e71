/*
 * Launches objects tagged Player or Enemy by overwriting their rigidbody velocity with Force. It
 * does this on first contact and on every physics step of continued contact, for both solid
 * collisions and trigger overlaps, so incoming speed never adds to the bounce.
 */
using UnityEngine;

/// <summary>
/// 陷阱触发物体之弹簧
/// </summary>
[RequireComponent(typeof(Collider))]
public class SpringController : MonoBehaviour
{
    [Tooltip("弹簧力大小")]
    public Vector3 Force = Vector3.zero;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "Player" || collision.transform.tag == "Enemy")
        {
            // Zeroing and then adding leaves the velocity exactly equal to Force. Any Player or
            // Enemy that touches a spring needs a Rigidbody.
            Rigidbody _rb = collision.rigidbody;
            _rb.velocity = Vector3.zero;
            _rb.velocity += Force;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Player" || other.transform.tag == "Enemy")
        {
            // For trigger overlaps, the Rigidbody is read from the overlapping collider's own
            // object.
            Rigidbody _rb = other.GetComponent<Rigidbody>();
            _rb.velocity = Vector3.zero;
            _rb.velocity += Force;
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.transform.tag == "Player" || collision.transform.tag == "Enemy")
        {
            var rb = collision.rigidbody;
            rb.velocity = Vector3.zero;
            rb.velocity += Force;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.transform.tag == "Player" || other.transform.tag == "Enemy")
        {
            var rb = other.GetComponent<Rigidbody>();
            rb.velocity = Vector3.zero;
            rb.velocity += Force;
        }
    }
}
