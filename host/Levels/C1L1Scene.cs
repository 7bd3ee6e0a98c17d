using UnityEngine;

/// <summary>
/// "C1L1": Combat: weapon pickups and enemies of each kind (jobs 5, 6 and 9).
/// </summary>
public static class C1L1Scene
{
    public static void Build() => Level.Build("C1L1", StoryProgression.C1L1, "C1L2", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        WeaponsArea();
    }

    /// <summary>The south-east: a row of weapon pickups (z -30), and south of it two walled rooms
    /// (x 40 to 100) entered by doors in their west walls: the range (z -70 to -50, door at z -60)
    /// with a gunner before a reflecting plate and shoot targets, and the pit (z -100 to -70, door
    /// at z -93.5) with two gunners and a target.</summary>
    static void WeaponsArea()
    {
        var weapons = Weapons.All();
        for (int i = 0; i < weapons.Count; i++)
            Weapons.Pickup(weapons[i], new Vector3(45 + 5 * i, 0.5f, -30));

        Level.Box("Range North Wall", new Vector3(70, 3, -50), new Vector3(60, 6, 1));
        Level.Box("Range West Wall 1", new Vector3(40, 3, -54), new Vector3(1, 6, 8));
        Level.Box("Range West Wall 2", new Vector3(40, 3, -66), new Vector3(1, 6, 8));
        Level.Box("Range South Wall", new Vector3(70, 3, -70), new Vector3(60, 6, 1));
        Level.Box("Pit West Wall 1", new Vector3(40, 3, -81), new Vector3(1, 6, 22));
        Level.Box("Pit West Wall 2", new Vector3(40, 3, -97.5f), new Vector3(1, 6, 5));

        Enemies.Make(Enemies.Kind.Gunner, new Vector3(60, 0, -60), -90);
        Level.Box("Reflector", new Vector3(72, 2, -60), new Vector3(1, 4, 4)).tag = "Reflectable";
        Target("Range Target 1", new Vector3(90, 1.5f, -52));
        Target("Range Target 2", new Vector3(90, 1.5f, -68));
        Enemies.Make(Enemies.Kind.Gunner, new Vector3(70, 0, -80), -90);
        Enemies.Make(Enemies.Kind.Gunner, new Vector3(85, 0, -92), -90);
        Target("Pit Target", new Vector3(95, 1.5f, -85));
    }

    /// <summary>A ShootTarget: one shot turns it off and fires its interact event.</summary>
    static void Target(string name, Vector3 position)
    {
        var target = Level.Box(name, position, new Vector3(1, 1, 1));
        target.AddComponent<MeshRenderer>();
        target.AddComponent<FMODUnity.StudioEventEmitter>().Event = "event:/Misc. SFX/Target Hit";
        target.AddComponent<ShootTarget>().offMat = new Material((Shader)null) { name = "Target Off" };
    }
}
