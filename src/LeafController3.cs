using UnityEngine;

public class LeafController3 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Spins counter-clockwise at 160 degrees per second, frame-rate independent.
        transform.Rotate(new Vector3(0, 0, 160) * Time.deltaTime);
    }
}
