using UnityEngine;

public class StoneElevatorNailController : MonoBehaviour
{
    public Transform Center;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Orbits Center at 25 degrees per second about its forward axis; Center must be assigned.
        transform.RotateAround(Center.position, Center.forward, 25f * Time.deltaTime);
    }
}
