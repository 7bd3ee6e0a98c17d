using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// "Hub": where the player arrives between chapters. Two segments, one active at a time:
/// the welcome area (x -90 to -10: the welcome and chapter slipgate spawns, the level-select
/// terminal, the gate to the C1 area) and the C1 area (x 10 to 90: the C1 slipgate spawn, the gate
/// back, and the level gates that ProgressionBasedActivators show as the progression unlocks them).
/// The hub canvas holds the level-select panel: a button per level and the chosen level's stats.
/// </summary>
public static class HubScene
{
    /// <summary>The level scenes the level select lists: load name, the LevelStats levelName, the name shown.</summary>
    static readonly (string load, string real, string display)[] Levels =
    {
        ("Intro Level", "Intro", "Training"),
        ("C1L1", "C1L1", "Chapter 1 - Level 1"), ("C1L2", "C1L2", "Chapter 1 - Level 2"), ("C1L3", "C1L3", "Chapter 1 - Level 3"),
        ("C1L4", "C1L4", "Chapter 1 - Level 4"), ("C1L5", "C1L5", "Chapter 1 - Level 5"), ("C1L6", "C1L6", "Chapter 1 - Level 6"),
        ("C1L7", "C1L7", "Chapter 1 - Level 7"), ("C2L4", "C2L4", "Chapter 2 - Level 4"),
    };

    public static void Build() => Level.Build("Hub", StoryProgression.C1L1, "C1L1", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        Object.FindObjectOfType<LevelStats>().hub = true;
        var hub = new GameObject("Hub Manager").AddComponent<HubManager>();
        hub.finishMessageImage = Assets.Sprite("Thank You");
        hub.teleportSound = "event:/Misc. SFX/Teleport";
        hub.backgroundIncreaseTime = 1f;

        // The two segments; the C1 area waits inactive until the player goes there.
        var welcome = new GameObject("Welcome Area");
        var c1 = new GameObject("C1 Area");
        hub.welcomeSlipgateSpawn = Spawn("Welcome Slipgate Spawn", welcome, new Vector3(-50, 1.1f, -60), 0);
        hub.chapterSlipgateSpawn = Spawn("Chapter Slipgate Spawn", welcome, new Vector3(-50, 1.1f, 60), 180);
        hub.c1SlipgateSpawn = Spawn("C1 Slipgate Spawn", c1, new Vector3(50, 1.1f, -60), 0);
        c1.SetActive(false);

        var canvas = Ui.Canvas("Hub Canvas").transform;
        var segments = hub.segmentHandler = new GameObject("Segment Handler").AddComponent<LevelSegmentHandler>();
        segments.blackout = Ui.Image("Segment Blackout", canvas, true, 0);
        segments.segments = new[]
        {
            new SegmentStructure { segmentParent = welcome, otherParents = new GameObject[0], segmentSpawn = hub.welcomeSlipgateSpawn, ambiantLightColor = Color.gray },
            new SegmentStructure { segmentParent = c1, otherParents = new GameObject[0], segmentSpawn = hub.c1SlipgateSpawn, ambiantLightColor = Color.red },
        };

        // The gates between the segments; coming back arrives at the chapter gate.
        Gate("C1 Area Slipgate", welcome, new Vector3(-70, 1, -60), () => { segments.ChangeSegment(1); hub.DoTPEffect(); });
        Gate("Welcome Area Slipgate", c1, new Vector3(30, 1, -60), () => { hub.ChangeSpawnToChapter(); segments.ChangeSegment(0); hub.DoTPEffect(); });

        // What the progression unlocks: chapter 1 from its start, chapter 2 once chapter 1 is done.
        Unlock("Chapter 1 Gate", c1, StoryProgression.C1L1, "C1L1", new Vector3(50, 1, -40), hub);
        Unlock("Chapter 2 Gate", c1, StoryProgression.C2Interim, "C2L4", new Vector3(60, 1, -40), hub);

        // The level-select terminal ahead of the welcome spawn opens the panel.
        var terminal = Level.Box("Level Select Terminal", new Vector3(-50, 1.9f, -57.5f), new Vector3(2, 2, 1), welcome.transform);
        Level.Interact(terminal, () => hub.openLevelSelect = true);
        LevelSelect(hub, canvas);
    }

    /// <summary>The level-select panel: the background and loading fades, the buttons (Close first,
    /// then one per level; selecting one shows its stats, clicking it loads it) and the stat texts.</summary>
    static void LevelSelect(HubManager hub, Transform canvas)
    {
        hub.background = Ui.Image("Background", canvas, true, 0);
        hub.background.color = Color.clear;
        hub.foreground = Ui.Image("Foreground", canvas, true, 0);
        hub.foreground.color = Color.clear;
        hub.statParent = (RectTransform)Ui.Obj("Stat Parent", canvas).transform;
        hub.statParent.anchoredPosition = Vector2.left * 500;
        hub.levelNameLabel = Ui.Text("Level Name", hub.statParent);
        hub.skullyCounter = Ui.Text("Skully Counter", hub.statParent);
        hub.secretCounter = Ui.Text("Secret Counter", hub.statParent);
        hub.timeCounter = Ui.Text("Time Counter", hub.statParent);
        hub.buttonParent = (RectTransform)Ui.Obj("Button Parent", canvas).transform;
        hub.buttonParent.anchoredPosition = Vector2.down * 200;

        hub.levelNamesSO = ScriptableObject.CreateInstance<LevelNamesSO>();
        hub.levelNamesSO.levelNames = new LevelNamesSO.LevelName[Levels.Length];
        hub.buttons = new Button[Levels.Length + 1];
        hub.buttons[0] = Ui.Button("Close", hub.buttonParent, "Close", () => hub.openLevelSelect = false);
        for (int i = 0; i < Levels.Length; i++)
        {
            var (load, real, display) = Levels[i];
            hub.levelNamesSO.levelNames[i] = new LevelNamesSO.LevelName { loadName = load, realName = real, displayName = display };
            var button = hub.buttons[i + 1] = Ui.Button(load, hub.buttonParent, display, () => { hub.levelInQuestion = load; hub.LoadLevel(); });
            var hover = button.gameObject.AddComponent<OnHover>();
            hover.hoverSound = "event:/UI/Hover";
            hover.HoverEvent.AddListener(() => hub.DisplayShow(load));
        }
        foreach (var b in hub.buttons)
            b.gameObject.SetActive(false);
    }

    static Transform Spawn(string name, GameObject segment, Vector3 position, float yRotation)
    {
        var spawn = new GameObject(name).transform;
        spawn.SetParent(segment.transform, false);
        spawn.position = position;
        spawn.rotation = Quaternion.Euler(0, yRotation, 0);
        return spawn;
    }

    /// <summary>A slipgate the player walks into, on "Ignore Raycast".</summary>
    static GameObject Gate(string name, GameObject parent, Vector3 position, UnityAction enter)
    {
        var gate = Level.Box(name, position, new Vector3(2, 2, 2), parent.transform);
        gate.layer = 2;
        gate.GetComponent<BoxCollider>().isTrigger = true;
        gate.AddComponent<SendEventOnCollision>().collisionEvent.AddListener(enter);
        return gate;
    }

    /// <summary>A ProgressionBasedActivator holding a level's slipgate, shown from that progression on.</summary>
    static void Unlock(string name, GameObject segment, StoryProgression needed, string level, Vector3 position, HubManager hub)
    {
        var activator = new GameObject(name);
        activator.transform.SetParent(segment.transform, false);
        activator.AddComponent<ProgressionBasedActivator>().neededProgression = needed;
        Gate(level + " Slipgate", activator, position, () => hub.QuickLoadLevel(level)).SetActive(false);
    }
}
