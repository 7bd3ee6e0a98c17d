/// <summary>
/// One row of an attack pattern: how many shots and how far apart.
/// </summary>
[System.Serializable]
public struct AtttackSpreadRow
{
    public int shots;
    public float xSpreadBetweenShots;
}
