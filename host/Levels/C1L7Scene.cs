using UnityEngine;

/// <summary>
/// "C1L7": The end of chapter 1.
/// </summary>
public static class C1L7Scene
{
    public static void Build() => Level.Build("C1L7", StoryProgression.C1L7, "End Game", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
    }
}
