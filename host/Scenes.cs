using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scenes the game loads by name, in build order (0 "Menu", then the levels in play order),
/// each with the builder that makes its content as the engine would load it.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.buildSettings.Clear();
        Add("Menu", MenuScene.Build);
        Add("Intro Level", () => Level.Build("Intro", StoryProgression.Intro, "Hub", new Vector3(0, 1.1f, 0)));
        Add("Hub", () => Level.Build("Hub", StoryProgression.C1L1, "C1L1", new Vector3(0, 1.1f, 0)));
        Add("C1L1", () => Level.Build("C1L1", StoryProgression.C1L1, "Hub", new Vector3(0, 1.1f, 0)));
        Add("Pause Menu", PauseMenuScene.Build);
    }

    static void Add(string name, Action build) => SceneManager.buildSettings.Add((name, build));
}
