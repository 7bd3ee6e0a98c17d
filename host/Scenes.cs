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
        Add("Intro Level", IntroLevel.Build);
        Add("Hub", HubScene.Build);
        Add("C1L1", C1L1Scene.Build);
        Add("C1L2", C1L2Scene.Build);
        Add("C1L3", C1L3Scene.Build);
        Add("C1L4", C1L4Scene.Build);
        Add("C1L5", C1L5Scene.Build);
        Add("C1L6", C1L6Scene.Build);
        Add("C1L7", C1L7Scene.Build);
        Add("C2L4", C2L4Scene.Build);
        Add("End Game", EndGameScene.Build);
        Add("Pause Menu", PauseMenuScene.Build);
    }

    static void Add(string name, Action build) => SceneManager.buildSettings.Add((name, build));
}
