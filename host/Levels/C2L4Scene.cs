using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// "C2L4": Scripted events. North-east (x 20..40, z 35..70): the puzzle room, where
/// entering raises two sliding pieces in front of a wall's gap (the manager's phase 1); walking
/// through the gap solves it (phase 2) and frees the elevator north of it, whose three floors are
/// called from a console, with the pod switch and the pod's shoot target. West (x -30): the
/// sacrifice creature, its mark further north and the gate its death opens, the only way into the
/// exit's room.
/// </summary>
public static class C2L4Scene
{
    public static void Build() => Level.Build("C2L4", StoryProgression.C2L4, "Hub", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        // The elevator: floors 0 (middle), 1 (bottom), 2 (top); its save holds the floor and phase.
        var elevatorObject = Level.Box("Puzzle Elevator", new Vector3(30, 4, 62), new Vector3(4, 0.5f, 4));
        elevatorObject.AddComponent<GenericSerializationClass>().genericAttributes.specialSerialization.Add(0);
        var elevator = elevatorObject.AddComponent<C2L4PuzzleElevator>();
        elevator.locations = new[] { new Vector3(30, 4, 62), new Vector3(30, 0, 62), new Vector3(30, 9, 62) };
        elevator.buttonDisabledMaterial = Assets.Material("Button Disabled");
        elevator.buttonEnabledMaterial = Assets.Material("Button Enabled");
        elevator.buttonActiveMaterial = Assets.Material("Button Active");
        elevator.laserDoors = new[] { Level.Box("Elevator Laser 1", new Vector3(28, 2, 60), new Vector3(2, 4, 0.1f)), Level.Box("Elevator Laser 2", new Vector3(32, 2, 60), new Vector3(2, 4, 0.1f)) };
        elevator.middleButtons = new[] { Button("Middle Button", new Vector3(26, 1.8f, 57.5f), () => elevator.PressElevatorButton(0)) };
        elevator.bottomButtons = new[] { Button("Bottom Button", new Vector3(24, 1.8f, 57.5f), () => elevator.PressElevatorButton(1)) };
        elevator.topButtons = new[] { Button("Top Button", new Vector3(28, 1.8f, 57.5f), () => elevator.PressElevatorButton(2)) };
        Button("Pod Switch", new Vector3(34, 1.8f, 57.5f), () => elevator.phase = 4);
        // The pod is shot once the elevator has carried it up; the hit plays the elevator's success.
        elevator.elevatorAnim = elevatorObject.AddComponent<Animator>();
        elevator.elevatorAnim.runtimeAnimatorController = new RuntimeAnimatorController { name = "Puzzle Elevator" }
            .AddState("Idle", 1, true).AddState("Raised", 1, true).AddState("Success", 2)
            .AddTransition("Idle", "Collision", true, "Raised").AddTransition("Raised", "Collision", false, "Idle").AddTransition("Raised", "Shot", true, "Success");
        var pod = Level.Box("Pod Target", new Vector3(30, 11, 65), new Vector3(1, 1, 0.2f));
        pod.AddComponent<MeshRenderer>().materials = new[] { Assets.Material("Target On") };
        pod.AddComponent<FMODUnity.StudioEventEmitter>().Event = "event:/Misc. SFX/Target Hit";
        pod.AddComponent<InteractScript>().interactEvent.AddListener(() => elevator.elevatorAnim.SetTrigger("Shot"));
        pod.AddComponent<ShootTarget>().offMat = Assets.Material("Target Off");
        elevator.shootTarget = pod.GetComponent<BoxCollider>();
        elevator.shootTarget.enabled = false;

        // The puzzle: a wall with a gap at x 30, two pieces on a row of slots in front of it.
        Level.Box("Puzzle Wall West", new Vector3(24.5f, 2.5f, 45), new Vector3(9, 5, 1));
        Level.Box("Puzzle Wall East", new Vector3(35.5f, 2.5f, 45), new Vector3(9, 5, 1));
        var manager = new GameObject("Puzzle Manager").AddComponent<C2L4PuzzleManager>();
        manager.gameObject.AddComponent<GenericSerializationClass>();
        manager.pieceTargetYEnabled = 1;
        // The pieces stand under a parent at the gap, their slots in its space.
        var pieces = Level.Child("Puzzle Pieces", null, new Vector3(30, 0, 0)).transform;
        var slots = new[] { new Vector3(-6, 1, 43.5f), new Vector3(-3, 1, 43.5f), new Vector3(0, 1, 43.5f), new Vector3(3, 1, 43.5f), new Vector3(6, 1, 43.5f) };
        manager.puzzlePieces = new[] { Piece("Puzzle Piece 1", 30, slots, pieces), Piece("Puzzle Piece 2", 36, slots, pieces) };
        // Room-wide volumes that fire once; their saves keep them spent.
        Level.Once("Puzzle Start", new Vector3(30, 1, 38), new Vector3(20, 2, 2), () => manager.phase = 1).gameObject.AddComponent<GenericSerializationClass>();
        Level.Once("Puzzle Solved", new Vector3(30, 1, 48), new Vector3(20, 2, 2), () => manager.phase = 2).gameObject.AddComponent<GenericSerializationClass>();

        // The sacrifice: pressed, it follows the player; at its mark it dies and opens the gate.
        var gate = Level.Box("Sacrifice Gate", new Vector3(-30, 2.5f, 66), new Vector3(6, 5, 1));
        // Behind the gate a room closed on its other sides, so the level ends only after the sacrifice.
        Level.Box("Exit Room West Wall", new Vector3(-33.5f, 5, 75), new Vector3(1, 10, 19));
        Level.Box("Exit Room East Wall", new Vector3(-26.5f, 5, 75), new Vector3(1, 10, 19));
        Level.Box("Exit Room North Wall", new Vector3(-30, 5, 84), new Vector3(6, 10, 1));
        Level.Exit(new Vector3(-30, 1.9f, 80));
        var mark = Level.Trigger("Sacrifice Mark", new Vector3(-30, 1, 60), new Vector3(2, 2, 2));
        mark.AddComponent<GenericSerializationClass>();
        var creature = new GameObject("Sacrifice");
        creature.transform.position = new Vector3(-30, 1, 30);
        creature.AddComponent<CapsuleCollider>().height = 2;
        creature.AddComponent<Rigidbody>().isKinematic = true;
        creature.AddComponent<UnityEngine.AI.NavMeshAgent>().stoppingDistance = 1.5f;
        creature.AddComponent<GenericSerializationClass>();
        var sprite = new GameObject("Sacrifice Sprite");
        sprite.transform.SetParent(creature.transform, false);
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Sacrifice" }.AddState("Idle", 1, true).AddState("Die", 1);
        var sacrifice = creature.AddComponent<SacrificeScript>();
        sacrifice.speed = 8;
        sacrifice.stopDistance = 2;
        sacrifice.hint = mark.transform;
        sacrifice.mask = 1;
        sacrifice.idleSoundCooloff = 3;
        sacrifice.idleSound = "event:/Enemies/Sacrifice/Idle";
        sacrifice.stopSound = "event:/Enemies/Sacrifice/Stop";
        sacrifice.followSound = "event:/Enemies/Sacrifice/Follow";
        sacrifice.deathSound = "event:/Enemies/Sacrifice/Death";
        sacrifice.successEvent.AddListener(() => gate.SetActive(false));
        Level.Interact(creature, sacrifice.ToggleFollowing);
    }

    /// <summary>A piece standing sunk below the floor on its slot row, raised by the puzzle; its two
    /// interacts (one a push direction) on its south face slide it.</summary>
    static C2L4PuzzlePiece Piece(string name, float x, Vector3[] slots, Transform parent)
    {
        var go = Level.Box(name, new Vector3(x, -1.5f, 43.5f), new Vector3(2, 2, 2), parent);
        go.AddComponent<MeshRenderer>().materials = new[] { Assets.Material("Piece 0") };
        go.AddComponent<GenericSerializationClass>();
        var piece = go.AddComponent<C2L4PuzzlePiece>();
        piece.possiblePositions = slots;
        piece.materials = new[] { Assets.Material("Piece 0"), Assets.Material("Piece 1") };
        piece.interacts = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            var face = Level.Box(name + " Push " + (i + 1), Vector3.zero, new Vector3(2, 2, 0.1f), go.transform);
            face.transform.localPosition = new Vector3(0, 0, -1.05f);
            Level.Interact(face, piece.GetTarget);
            face.SetActive(i == 0);
            piece.interacts[i] = face;
        }
        return piece;
    }

    static GameObject Button(string name, Vector3 position, UnityAction press)
    {
        var go = Level.Box(name, position, new Vector3(0.6f, 0.6f, 0.2f));
        go.AddComponent<MeshRenderer>().materials = new[] { Assets.Material("Button Enabled") };
        Level.Interact(go, press);
        return go;
    }
}
