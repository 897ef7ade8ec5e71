using UnityEngine;

public class LeafController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Spins clockwise at 180 degrees per second, frame-rate independent.
        transform.Rotate(new Vector3(0, 0, -180) * Time.deltaTime);
    }
}
