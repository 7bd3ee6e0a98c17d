using FMODUnity;
using UnityEngine;

/// <summary>
/// "C1L6": Voice lines and sound. North-east, a radio switched on by its trigger: it
/// speaks while no idle lines play, then sounds the alarm ambience and has the north-west
/// intercom answer with another line (its own trigger plays its own line). South-west, a hall and
/// a corridor as audio rooms; south-east, a pool of shallow water. East, past x 70, a room (door
/// at z 0) with a gunner per difficulty group and one in "NG+". Far south (z -56..-96), the
/// level's end: segment 0's elevator trigger knocks the player out into the video, which
/// ends in segment 1, where a bridge appears piece by piece and the finale trigger ends the level.
/// </summary>
public static class C1L6Scene
{
    public static void Build() => Level.Build("C1L6", StoryProgression.C1L6, "C1L7", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        var ambience = new GameObject("Ambience");
        ambience.AddComponent<GenericSerializationClass>().genericAttributes.t = new TransformSerializationClass(ambience.transform);
        var hum = MenuScene.Emitter("Ambience Hum", "event:/Ambience/C1L6/Hum", ambience.transform);
        var alarm = MenuScene.Emitter("Ambience Alarm", "event:/Ambience/C1L6/Alarm", ambience.transform);
        ambience.AddComponent<AmbientModifier>().ambientSounds = new[] { hum, alarm };
        RuntimeManager.eventLengths[hum.Event] = RuntimeManager.eventLengths[alarm.Event] = 0;

        var intercom = Level.Voice("Intercom", new Vector3(-40, 3, 46), "event:/Dialogue/C1L6/Intercom");
        intercom.oneShot = false;
        Level.Trigger("Intercom Trigger", new Vector3(-40, 2, 40), new Vector3(8, 4, 8)).AddComponent<SendEventOnCollision>().collisionEvent.AddPersistentListener(intercom, "Play");

        var radio = Level.Voice("Radio", new Vector3(40, 2, 46), "event:/Dialogue/C1L6/Radio");
        radio.playOnAwake = true;
        radio.gameObject.AddComponent<NoIdleLinesWhileAlive>();
        radio.afterPlayedEvent.AddPersistentListener(ambience.GetComponent<AmbientModifier>(), "currentAmbientSound", 1);
        radio.afterPlayedEvent.AddPersistentListener(intercom, "PlayOtherEvent", "event:/Dialogue/C1L6/Intercom Reply");
        radio.gameObject.SetActive(false);
        Level.Trigger("Radio Trigger", new Vector3(40, 2, 40), new Vector3(8, 4, 8)).AddComponent<SendEventOnCollision>().collisionEvent.AddPersistentListener(radio.gameObject, "SetActive", true);

        Room("Hall", new Vector3(-40, 3, -40), 3);
        Room("Corridor", new Vector3(-40, 3, -28), 1);

        Level.Trigger("Water", new Vector3(40, 0.45f, -40), new Vector3(10, 0.9f, 10)).AddComponent<WaterSoundPlayer>();

        // Closed but for a door in its west wall with a baffle inside, so its gunners see the
        // player only inside it.
        Level.Box("Difficulty Room West Wall South", new Vector3(70, 5, -16), new Vector3(1, 10, 28));
        Level.Box("Difficulty Room West Wall North", new Vector3(70, 5, 16), new Vector3(1, 10, 28));
        Level.Box("Difficulty Room Baffle", new Vector3(73, 5, 0), new Vector3(1, 10, 16));
        Level.Box("Difficulty Room North Wall", new Vector3(85, 5, 30), new Vector3(30, 10, 1));
        Level.Box("Difficulty Room South Wall", new Vector3(85, 5, -30), new Vector3(30, 10, 1));
        var groups = GameObject.Find("Enemies").transform;
        for (int i = 0; i < 5; i++)
            Enemies.Make(Enemies.Kind.Gunner, new Vector3(85, 0, 12 * i - 24), -90, groups.Find("Difficulty " + (i + 1)));
        Enemies.Make(Enemies.Kind.Gunner, new Vector3(95, 0, -27), -90, groups.Find("NG+"));
        Sequence();
    }

    static void Sequence()
    {
        var screen = Ui.Canvas("Sequence Canvas").transform;
        var blackout = Ui.Image("Blackout", screen, true, 0);
        blackout.color = new Color(0, 0, 0, 0);
        var handler = new GameObject("Level Segments").AddComponent<LevelSegmentHandler>();
        handler.gameObject.AddComponent<GenericSerializationClass>();
        handler.blackout = blackout;
        var first = new GameObject("Segment 0");
        var second = new GameObject("Segment 1");
        second.SetActive(false);
        handler.segments = new[] { Level.Segment(first, new Vector3(0, 1.1f, -60), 0, Color.gray), Level.Segment(second, new Vector3(0, 1.1f, -92), 0, new Color(0.2f, 0.2f, 0.3f)) };

        var sequence = new GameObject("L6 Sequence").AddComponent<L6Sequence>();
        sequence.gameObject.AddComponent<Camera>().enabled = false;
        sequence.segmentHandler = handler;
        sequence.knockoutLine = "event:/Dialogue/C1L6/Knockout";
        sequence.musicEmitter = MenuScene.Emitter("L6 Music", "event:/Music/C1L6/Finale", sequence.transform);
        sequence.videoSound = MenuScene.Emitter("L6 Video Sound", "event:/Cutscenes/C1L6 Video", sequence.transform);
        sequence.waitToFade = 1;
        sequence.blackoutImage = blackout;
        sequence.videoPlayer = sequence.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        sequence.videoPlayer.playOnAwake = false;
        sequence.videoPlayer.clip = new UnityEngine.Video.VideoClip { length = 12 };
        sequence.skipCircle = Ui.Image("Skip Circle", screen);
        sequence.skipCircle.fillAmount = 0;
        sequence.skipText = Ui.Text("Skip Text", screen, "Hold to skip");
        sequence.skipText.color = new Color(1, 1, 1, 0);

        Level.Once("Elevator Trigger", new Vector3(0, 1, -64), new Vector3(6, 2, 2), sequence.StartElevatorSequence).transform.SetParent(first.transform);
        var bridge = new GameObject("Bridge").AddComponent<L6BridgeController>();
        bridge.transform.SetParent(second.transform);
        bridge.bridgePieces = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            var piece = new GameObject("Bridge Piece " + (i + 1));
            piece.transform.SetParent(bridge.transform);
            piece.transform.position = new Vector3(0, 0, -88 + 4 * i);
            piece.AddComponent<Animation>().clip = new AnimationClip { length = 0.5f };
            piece.SetActive(i == 0);
            bridge.bridgePieces[i] = piece.transform;
        }
        Level.Once("Finale Trigger", new Vector3(0, 1, -66), new Vector3(6, 2, 2), sequence.StartFinale).transform.SetParent(second.transform);
    }

    static void Room(string name, Vector3 position, int size)
    {
        var room = Level.Trigger(name, position, new Vector3(12, 6, 12));
        room.tag = "Audio Room";
        room.AddComponent<AudioRoom>().roomSize = size;
    }
}
