using FMODUnity;
using UnityEngine;

/// <summary>
/// "C1L6": Voice lines and sound (job 16). North-east, a radio switched on by its trigger: it
/// speaks while no idle lines play, then sounds the alarm ambience and has the north-west
/// intercom answer with another line (its own trigger plays its own line). South-west, a hall and
/// a corridor as audio rooms; south-east, a pool of shallow water. East, past x 70, a closed room
/// with a gunner per difficulty group and one in "NG+" (job 15).
/// </summary>
public static class C1L6Scene
{
    public static void Build() => Level.Build("C1L6", StoryProgression.C1L6, "C1L7", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        var ambience = new GameObject("Ambience");
        ambience.AddComponent<GenericSerializationClass>().genericAttributes.t = new TransformSerializationClass(ambience.transform);
        var hum = MenuScene.Emitter("Ambience Hum", "event:/Ambience/C1L6/Hum", ambience.transform);
        hum.PlayEvent = EmitterGameEvent.ObjectStart;
        var alarm = MenuScene.Emitter("Ambience Alarm", "event:/Ambience/C1L6/Alarm", ambience.transform);
        ambience.AddComponent<AmbientModifier>().ambientSounds = new[] { hum, alarm };
        RuntimeManager.eventLengths[hum.Event] = RuntimeManager.eventLengths[alarm.Event] = 0;

        var intercom = Emitter("Intercom", new Vector3(-40, 3, 46), "event:/Dialogue/C1L6/Intercom");
        intercom.oneShot = false;
        Trigger("Intercom Trigger", new Vector3(-40, 2, 40), new Vector3(8, 4, 8)).AddComponent<SendEventOnCollision>().collisionEvent.AddPersistentListener(intercom, "Play");

        var radio = Emitter("Radio", new Vector3(40, 2, 46), "event:/Dialogue/C1L6/Radio");
        radio.playOnAwake = true;
        radio.gameObject.AddComponent<NoIdleLinesWhileAlive>();
        radio.afterPlayedEvent.AddPersistentListener(ambience.GetComponent<AmbientModifier>(), "currentAmbientSound", 1);
        radio.afterPlayedEvent.AddPersistentListener(intercom, "PlayOtherEvent", "event:/Dialogue/C1L6/Intercom Reply");
        radio.gameObject.SetActive(false);
        Trigger("Radio Trigger", new Vector3(40, 2, 40), new Vector3(8, 4, 8)).AddComponent<SendEventOnCollision>().collisionEvent.AddPersistentListener(radio.gameObject, "SetActive", true);

        Room("Hall", new Vector3(-40, 3, -40), 3);
        Room("Corridor", new Vector3(-40, 3, -28), 1);

        Trigger("Water", new Vector3(40, 0.45f, -40), new Vector3(10, 0.9f, 10)).AddComponent<WaterSoundPlayer>();

        // Closed, so its gunners see the player only inside it.
        Level.Box("Difficulty Room West Wall", new Vector3(70, 5, 0), new Vector3(1, 10, 60));
        Level.Box("Difficulty Room North Wall", new Vector3(85, 5, 30), new Vector3(30, 10, 1));
        Level.Box("Difficulty Room South Wall", new Vector3(85, 5, -30), new Vector3(30, 10, 1));
        var groups = GameObject.Find("Enemies").transform;
        for (int i = 0; i < 5; i++)
            Enemies.Make(Enemies.Kind.Gunner, new Vector3(85, 0, 12 * i - 24), -90, groups.Find("Difficulty " + (i + 1)));
        Enemies.Make(Enemies.Kind.Gunner, new Vector3(95, 0, 27), -90, groups.Find("NG+"));
    }

    static VoiceManagerEventEmitter Emitter(string name, Vector3 position, string studioEvent)
    {
        var emitter = new GameObject(name).AddComponent<VoiceManagerEventEmitter>();
        emitter.transform.position = position;
        emitter.studioEvent = studioEvent;
        return emitter;
    }

    static void Room(string name, Vector3 position, int size)
    {
        var room = Trigger(name, position, new Vector3(12, 6, 12));
        room.tag = "Audio Room";
        room.AddComponent<AudioRoom>().roomSize = size;
    }

    /// <summary>A trigger volume on "Ignore Raycast", so shots and sight pass it.</summary>
    static GameObject Trigger(string name, Vector3 position, Vector3 size)
    {
        var go = Level.Box(name, position, size);
        go.layer = 2;
        go.GetComponent<BoxCollider>().isTrigger = true;
        return go;
    }
}
