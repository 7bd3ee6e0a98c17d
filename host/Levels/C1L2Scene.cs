using UnityEngine;

/// <summary>
/// "C1L2": Pickups and powerups (job 8).
/// </summary>
public static class C1L2Scene
{
    public static void Build() => Level.Build("C1L2", StoryProgression.C1L1, "C1L3", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
    }
}
