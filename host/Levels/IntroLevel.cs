using UnityEngine;

/// <summary>
/// "Intro Level": Moving and looking: ladders, slow zones, slipgates, platforms (job 4), and the tutorial triggers (job 17).
/// </summary>
public static class IntroLevel
{
    public static void Build() => Level.Build("Intro", StoryProgression.Intro, "Hub", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
    }
}
