/// <summary>
/// How far a profile has got, in play order. Level scene names match these names, except Intro,
/// whose scene is "Intro Level".
/// </summary>
public enum StoryProgression
{
    Intro,
    C1L1,
    C2Interim,
    C3Interim,
    FinishedGame
}
