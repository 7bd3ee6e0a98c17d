using System;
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
        Add("Menu", () => { });
    }

    static void Add(string name, Action build) => SceneManager.buildSettings.Add((name, build));
}
