using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float speed;

    // Update is called once per frame
    void Update()
    {

        // The negative forward axis turns clockwise at speed degrees per second.
        transform.Rotate(-Vector3.forward * speed * Time.deltaTime);

    }
}
