using UnityEngine;

/// <summary>
/// "C1L6": Voice lines and sound (job 16).
/// </summary>
public static class C1L6Scene
{
    public static void Build() => Level.Build("C1L6", StoryProgression.C1L1, "C1L7", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
    }
}
