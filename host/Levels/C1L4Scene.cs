using UnityEngine;

/// <summary>
/// "C1L4": World interaction: doors, switches, puzzles, breakables (job 10).
/// </summary>
public static class C1L4Scene
{
    public static void Build() => Level.Build("C1L4", StoryProgression.C1L1, "C1L5", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
    }
}
