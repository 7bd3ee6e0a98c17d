using System;
using UnityEngine;
using UnityEngine.Events;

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

    /// <summary>An empty object under that parent (none: the scene's root) at that local position.</summary>
    public static GameObject Child(string name, Transform parent, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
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
        Interact(exit, UnityEngine.Object.FindObjectOfType<EndGameManager>().FinishLevel).exit = true;
        return exit;
    }

    /// <summary>Tags the object Interactable and gives it an InteractScript that a press fires.</summary>
    public static InteractScript Interact(GameObject go, UnityAction action)
    {
        go.tag = "Interactable";
        var interact = go.AddComponent<InteractScript>();
        interact.needsToBePressed = true;
        interact.interactEvent.AddListener(action);
        return interact;
    }

    /// <summary>A trigger that fires its event the first time the player walks in.</summary>
    public static InteractScript Once(string name, Vector3 position, Vector3 size, UnityAction action)
    {
        var interact = Trigger(name, position, size).AddComponent<InteractScript>();
        interact.oneshot = true;
        interact.interactEvent.AddListener(action);
        return interact;
    }

    /// <summary>A door that slides up by its own height to open.</summary>
    public static Door SlidingDoor(string name, Vector3 position, Vector3 size)
    {
        var door = Box(name, position, size).AddComponent<Door>();
        door.closedPosition = position;
        door.openPosition = position + new Vector3(0, size.y, 0);
        door.finishSound = "event:/Misc. SFX/Doors/Door Stop";
        return door;
    }

    /// <summary>A level segment: its parent, its spawn point under it (facing yRotation), the
    /// other objects shown with it, and its ambient light.</summary>
    public static SegmentStructure Segment(GameObject parent, Vector3 spawn, float yRotation, Color ambient, params GameObject[] otherParents)
    {
        var point = Child(parent.name + " Spawn", parent.transform).transform;
        point.position = spawn;
        point.rotation = Quaternion.Euler(0, yRotation, 0);
        return new SegmentStructure { segmentParent = parent, otherParents = otherParents, segmentSpawn = point, ambiantLightColor = ambient, transitionTime = 2 };
    }

    /// <summary>A voice emitter at that position for that event, which plays for length seconds.</summary>
    public static VoiceManagerEventEmitter Voice(string name, Vector3 position, string studioEvent, float length = 1)
    {
        var voice = Child(name, null, position).AddComponent<VoiceManagerEventEmitter>();
        voice.studioEvent = studioEvent;
        FMODUnity.RuntimeManager.eventLengths[studioEvent] = length;
        return voice;
    }

    /// <summary>The enemy group that every difficulty keeps.</summary>
    public static Transform AllDifficulties => GameObject.Find("Enemies").transform.Find("All Difficulties");
}
