using UnityEngine;

/// <summary>
/// "C1L2": Pickups and powerups (job 8). Ahead of the spawn (x 0, along +z): health, ammo, the
/// blue key and a second ammo pickup. West (x -20): armour, a large health, the green and pink
/// keys, a save beacon and a respawning ammo pickup. East (x 20): the four powerups and an enemy
/// for the eldritch walker. Far west (x -40): a locker with health and ammo inside.
/// </summary>
public static class C1L2Scene
{
    public static void Build() => Level.Build("C1L2", StoryProgression.C1L2, "C1L3", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        Pickups.Health("Health Pickup", new Vector3(0, 1, 12), 25, 0);
        Pickups.Ammo("Ammo Pickup", new Vector3(0, 0.5f, 20), "Bullets", 20).gameObject.AddComponent<Gravitate>();
        Pickups.Key("Blue Key", new Vector3(0, 1, 28), Key.KeyColor.Blue);
        Pickups.Ammo("Second Ammo Pickup", new Vector3(0, 0.5f, 36), "Bullets", 20).gameObject.AddComponent<Gravitate>();

        Pickups.Health("Armour Pickup", new Vector3(-20, 1, 12), 0, 25);
        Pickups.Health("Large Health Pickup", new Vector3(-20, 1, 20), 100, 0);
        Pickups.Key("Green Key", new Vector3(-20, 1, 28), Key.KeyColor.Green);
        Pickups.Key("Pink Key", new Vector3(-20, 1, 36), Key.KeyColor.Pink);
        Pickups.SaveBeacon("Save Beacon Pickup", new Vector3(-20, 1, 44));
        Pickups.Ammo("Respawning Ammo Pickup", new Vector3(-20, 0.5f, 52), "Bullets", 10, true, 5);

        Pickups.Powerup<AmmoPowerup>("Ammo Powerup", new Vector3(20, 1, 12), Color.yellow);
        Pickups.Powerup<BloodFury>("Blood Fury", new Vector3(20, 1, 20), Color.red);
        Pickups.Powerup<RingOfInvincibility>("Ring Of Invincibility", new Vector3(20, 1, 28), Color.white);
        Pickups.Powerup<EldritchWalker>("Eldritch Walker", new Vector3(20, 1, 36), new Color(0.5f, 0, 1));
        // A plain chasing enemy that the eldritch walker makes idle.
        var enemy = new GameObject("Sentry") { tag = "Enemy", layer = Enemies.Layer };
        enemy.transform.SetParent(Level.AllDifficulties, false);
        enemy.transform.position = new Vector3(20, 1, 70);
        enemy.AddComponent<EnemyPathFinding>().status = EnemyPathFinding.Status.ChasePlayer;

        var inside = Pickups.Locker("Locker", new Vector3(-40, 0, 20));
        Pickups.Health("Locker Health", inside.position, 10, 0).shouldHavePhysics = false;
        Pickups.Ammo("Locker Ammo", inside.position, "Bullets", 15);
    }
}
