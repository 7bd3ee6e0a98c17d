using UnityEngine;

/// <summary>
/// "Hub": The hub (job 13).
/// </summary>
public static class HubScene
{
    public static void Build() => Level.Build("Hub", StoryProgression.C1L1, "C1L1", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
    }
}
