using UnityEngine;

public class StoneElevatorController : MonoBehaviour
{
    /// <summary>
    /// Must be assigned; Update reads it every frame.
    /// </summary>
    public Transform Nail;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Copies position only, so the platform follows the orbiting nail without rotating.
        transform.position = Nail.position;
    }
}
