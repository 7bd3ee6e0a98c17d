using UnityEngine;

/// <summary>
/// A level's record of one skully: the collectable, its stable ID and where it stands.
/// </summary>
[System.Serializable]
public class SeralizedCollectable
{
    public Collectable collectable;
    public int ID;
    public Vector3 pos;
}
