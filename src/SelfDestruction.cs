using UnityEngine;

public class SelfDestruction : MonoBehaviour {
    public float delay;
    // Use this for initialization
    void Start()
    {
        // Destroys this object delay seconds after Start runs.
        Destroy(gameObject, delay);
    }
}
