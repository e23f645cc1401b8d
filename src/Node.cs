/*
 * A grid cell that holds an empty or captured state and registers itself with the map when
 * visible.
 */
using UnityEngine;

public enum NodeState
{
    Empty,
    Captured
}

public class Node : MonoBehaviour {
    public NodeState state;
    private void Start()
    {
        // A Color.clear sprite marks a hidden cell, which is kept out of nodeVisible.
        if (GetComponent<SpriteRenderer>().color != Color.clear)
            MapData<Map>.instance.nodeVisible.Add(this);

    }

    public void UpdateState(NodeState state)
    {
        this.state = state;
    }
}
