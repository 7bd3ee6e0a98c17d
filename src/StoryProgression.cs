/// <summary>
/// How far a profile has got, in play order. Level scene names match these names, except Intro,
/// whose scene is "Intro Level".
/// </summary>
public enum StoryProgression
{
    Intro,
    C1L1,
    C1L2,
    C1L3,
    C1L4,
    C1L5,
    C1L6,
    C1L7,
    C2Interim,
    C2L4,
    C3Interim,
    FinishedGame
}
