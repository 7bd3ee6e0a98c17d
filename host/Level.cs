using System;
using UnityEngine;

/// <summary>
/// What every level scene holds: solid ground and walls, the "Enemies" root with its difficulty
/// groups (DifficultyManager keeps one), the LevelStats, and the player with the HUD.
/// </summary>
public static class Level
{
    public static GameObject Build(string levelName, StoryProgression save, string nextLevel, Vector3 spawn, Action content = null)
    {
        Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
        Box("North Wall", new Vector3(0, 5, 100), new Vector3(200, 10, 1));
        Box("South Wall", new Vector3(0, 5, -100), new Vector3(200, 10, 1));
        Box("East Wall", new Vector3(100, 5, 0), new Vector3(1, 10, 200));
        Box("West Wall", new Vector3(-100, 5, 0), new Vector3(1, 10, 200));

        var enemies = new GameObject("Enemies");
        foreach (var group in new[] { "Difficulty 1", "Difficulty 2", "Difficulty 3", "Difficulty 4", "Difficulty 5", "NG+", "All Difficulties" })
            new GameObject(group).transform.SetParent(enemies.transform);

        var stats = new GameObject("Level Stats").AddComponent<LevelStats>();
        stats.levelName = levelName;
        stats.levelSave = save;
        stats.nextLevelSceneName = nextLevel;
        stats.nextLevelRealName = nextLevel;
        stats.secretCount = 0;
        stats.objSprite = Assets.Sprite("Objective");
        stats.gameObject.AddComponent<FMODUnity.StudioEventEmitter>().Event = "event:/Music/Level";

        Assets.PostProcessVolume();
        var player = Player.Build(spawn);
        // The developer's free camera, off until flown; FlyCamera removes it outside developer mode.
        var fly = new GameObject("Fly Camera");
        fly.AddComponent<Camera>().enabled = false;
        fly.AddComponent<FlyCamera>();
        content?.Invoke();
        return player;
    }

    /// <summary>A solid box of the level's geometry, on the Default layer.</summary>
    public static GameObject Box(string name, Vector3 position, Vector3 size, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>A trigger volume the player walks into, on "Ignore Raycast" unless another layer is
    /// given, so shots and sight pass it.</summary>
    public static GameObject Trigger(string name, Vector3 position, Vector3 size, int layer = 2)
    {
        var go = Box(name, position, size);
        go.layer = layer;
        go.GetComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    /// <summary>The level's exit: a switch the interact key presses, which ends the level; the score
    /// screen's Next then loads the level LevelStats names. Its face looks down -z, turned by yRotation.</summary>
    public static GameObject Exit(Vector3 position, float yRotation = 0)
    {
        var exit = Box("Exit Switch", position, new Vector3(2, 2, 1));
        exit.transform.rotation = Quaternion.Euler(0, yRotation, 0);
        exit.tag = "Interactable";
        var use = exit.AddComponent<InteractScript>();
        use.needsToBePressed = true;
        use.exit = true;
        use.interactEvent.AddListener(UnityEngine.Object.FindObjectOfType<EndGameManager>().FinishLevel);
        return exit;
    }

    /// <summary>The enemy group that every difficulty keeps.</summary>
    public static Transform AllDifficulties => GameObject.Find("Enemies").transform.Find("All Difficulties");
}
