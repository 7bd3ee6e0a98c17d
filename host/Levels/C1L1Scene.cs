using UnityEngine;

/// <summary>
/// "C1L1": Combat: weapon pickups and enemies of each kind (jobs 5, 6 and 9).
/// </summary>
public static class C1L1Scene
{
    public static void Build() => Level.Build("C1L1", StoryProgression.C1L1, "C1L2", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
    }
}
