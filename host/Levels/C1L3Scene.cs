using UnityEngine;

/// <summary>
/// "C1L3": Health, armour, hazards and death (job 7).
/// </summary>
public static class C1L3Scene
{
    public static void Build() => Level.Build("C1L3", StoryProgression.C1L1, "C1L4", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
    }
}
