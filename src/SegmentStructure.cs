using UnityEngine;

/// <summary>
/// One part of a level: its objects, where the player enters it, its ambient light and how fast
/// the blackout fades when switching to it.
/// </summary>
[System.Serializable]
public struct SegmentStructure
{
    public GameObject segmentParent;
    public GameObject[] otherParents;
    public Transform segmentSpawn;
    public Color ambiantLightColor;
    public float transitionTime;
}
