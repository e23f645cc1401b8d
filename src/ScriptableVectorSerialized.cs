/*
 * Serializable structs store a position as three floats plus an object id. SaveMap writes one
 * ObjectData record per objective into the map file, and GetVector rebuilds the Vector3.
 */
using System;
using UnityEngine;

[Serializable]
public struct VectorSerialized
{
    public float x;
    public float y;
    public float z;

    public VectorSerialized(Vector3 input)
    {
        x = input.x;
        y = input.y;
        z = input.z;
    }
    public Vector3 GetVector()
    {
        return new Vector3(x,y,z);
    }
};
[Serializable]
public struct ObjectData
{
    public VectorSerialized position;
    public int id;

    public ObjectData(Vector3 position,int id)
    {
        this.position = new VectorSerialized(position);
        this.id = id;
    }
}
