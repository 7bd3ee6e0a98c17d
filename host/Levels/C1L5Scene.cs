using UnityEngine;

/// <summary>
/// "C1L5": Objectives, secrets, collectables and the level's end (job 12).
/// </summary>
public static class C1L5Scene
{
    public static void Build() => Level.Build("C1L5", StoryProgression.C1L1, "C1L6", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
    }
}
