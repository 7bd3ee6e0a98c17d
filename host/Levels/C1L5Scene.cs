using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// "C1L5": Objectives, secrets, collectables and the level's end. Ahead of the spawn
/// (+z): the objective trigger, the objective item, a skully, the secret room, a plain enemy and
/// the exit switch; a second skully stands off to the side. Far west (x -70), the portal room:
/// its switch starts the sequence (lights, tubes, the portal's glow, the white-out)
/// that ends the level.
/// </summary>
public static class C1L5Scene
{
    public static void Build() => Level.Build("C1L5", StoryProgression.C1L5, "C1L6", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        var stats = Object.FindObjectOfType<LevelStats>();
        var end = Object.FindObjectOfType<EndGameManager>();
        stats.objectiveDescription = "Find the power core";
        stats.secretCount = 1;

        Level.Trigger("Objective Trigger", new Vector3(0, 1, 15), new Vector3(10, 2, 1)).AddComponent<ShowObjectiveOnHit>();
        var item = Level.Trigger("Power Core", new Vector3(0, 1, 20), new Vector3(2, 2, 2)).AddComponent<ObjectiveItem>();
        Assets.Set(item, "collectSound", "event:/Pickups/Objective");
        item.powerCoreNotif = Assets.Sprite("Power Core");

        // The skullies, listed on LevelStats as SetSkullies lists them: by distance from the origin.
        stats.collectables = new List<SeralizedCollectable>();
        foreach (var (name, pos, id) in new[] { ("Skully 1", new Vector3(0, 1, 25), 1001), ("Skully 2", new Vector3(60, 1, 60), 1002) })
        {
            var skully = Skully(name, pos);
            stats.collectables.Add(new SeralizedCollectable { collectable = skully, ID = id, pos = pos });
        }

        var secret = Level.Trigger("Secret Room", new Vector3(0, 1, 30), new Vector3(10, 2, 2)).AddComponent<InteractScript>();
        secret.oneshot = true;
        secret.interactEvent.AddListener(end.FoundSecret);

        // A gunner holding its post, beside the way so its corpse leaves the way to the exit clear.
        var enemy = Enemies.Make(Enemies.Kind.Gunner, new Vector3(1.2f, 0, 42), 180);
        enemy.name = "Plain Enemy";
        enemy.GetComponent<EnemyPathFinding>().stayStill = true;

        Level.Exit(new Vector3(0, 1.9f, 62));
        Portal();
    }

    static void Portal()
    {
        var sequence = new GameObject("L5 Sequence").AddComponent<L5Sequence>();
        sequence.transform.position = new Vector3(-70, 1, 20);
        sequence.musicGeneric = new GameObject("L5 Music").AddComponent<GenericSerializationClass>();
        sequence.musicPlayer = sequence.musicGeneric.gameObject.AddComponent<FMODUnity.StudioEventEmitter>();
        sequence.musicPlayer.Event = "event:/Music/C1L5/Portal";
        sequence.musicPlayer.PlayEvent = FMODUnity.EmitterGameEvent.ObjectStart;
        sequence.sceneSound = "event:/Misc. SFX/Portal Start";
        sequence.convoLine = "event:/Dialogue/C1L5/Portal";
        sequence.lightOnSprite = Assets.Sprite("Light On");
        sequence.lightsToEnable = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            var light = new GameObject("Portal Light " + (i + 1));
            light.transform.position = new Vector3(i % 2 == 0 ? -76 : -64, 4, 14 + 4 * i);
            light.AddComponent<SpriteRenderer>().sprite = Assets.Sprite("Light Off");
            light.AddComponent<Light>().enabled = false;
            sequence.lightsToEnable[i] = light;
        }
        sequence.tubeAnimations = new Animation[2];
        for (int i = 0; i < 2; i++)
        {
            sequence.tubeAnimations[i] = Level.Box("Portal Tube " + (i + 1), new Vector3(i == 0 ? -74 : -66, 2, 26), new Vector3(1, 4, 1)).AddComponent<Animation>();
            sequence.tubeAnimations[i].clip = new AnimationClip { length = 0.5f };
        }
        sequence.shakeAmount = 0.5f;
        var portal = new GameObject("Portal").AddComponent<MeshRenderer>();
        portal.transform.position = new Vector3(-70, 2, 28);
        portal.material.SetColor("_EmissionColor", new Color(0.2f, 0.4f, 1));
        portal.enabled = false;
        sequence.portalRenderer = portal;
        sequence.whiteCanvas = Ui.Canvas("White Canvas");
        sequence.whiteCanvas.enabled = false;
        sequence.whiteImage = Ui.Image("White Out", sequence.whiteCanvas.transform, true, 0);

        var start = Level.Box("Portal Switch", new Vector3(-70, 1.9f, 12), new Vector3(2, 2, 1));
        Level.Interact(start, sequence.StartRoutine).oneshot = true;
    }

    /// <summary>A skully: a billboarded sprite with its idle and collect states, and the look of one already found.</summary>
    static Collectable Skully(string name, Vector3 position)
    {
        var go = Level.Trigger(name, position, Vector3.one);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Billboard>().hasContainer = false;
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Skully" }.AddState("Idle", 1f, true).AddState("Collect", 0.15f);
        var skully = go.AddComponent<Collectable>();
        skully.foundAnimatorController = new RuntimeAnimatorController { name = "Skully Found" }.AddState("Idle", 1f, true).AddState("Collect", 0.15f);
        return skully;
    }
}
