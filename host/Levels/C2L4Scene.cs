using UnityEngine;

/// <summary>
/// "C2L4": A chapter 2 level.
/// </summary>
public static class C2L4Scene
{
    public static void Build() => Level.Build("C2L4", StoryProgression.C2L4, "Hub", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
    }
}
