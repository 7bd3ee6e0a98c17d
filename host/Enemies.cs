using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The enemies the levels hold. Make builds an enemy of a kind: first the parts every enemy has
/// (the Enemy-tagged body on layer 10 with its collider, NavMeshAgent, EnemyStats, balance asset,
/// animator data and gibs), then the parts of its kind.
/// </summary>
public static class Enemies
{
    public const int Layer = 10;
    const int Geometry = 1, Sight = Geometry | 1 << Player.Layer;

    public enum Kind { Gunner }

    /// <summary>An enemy of that kind standing at position (its feet), under the "Enemies" root's
    /// given group ("All Difficulties" unless told).</summary>
    public static EnemyStats Make(Kind kind, Vector3 position, float yRotation = 0, Transform group = null)
    {
        LayerMask.SetLayerName(Layer, "Enemy");
        var go = new GameObject(kind.ToString()) { tag = "Enemy", layer = Layer };
        go.transform.SetParent(group != null ? group : Level.AllDifficulties, false);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, yRotation, 0);
        var body = go.AddComponent<CapsuleCollider>();
        body.center = Vector3.up;
        body.height = 2;
        body.radius = 0.5f;
        go.AddComponent<NavMeshAgent>();

        var sprite = Child(go, "Sprite", Vector3.up).AddComponent<SpriteRenderer>();
        sprite.sprite = Assets.Sprite(kind.ToString());
        var controller = new RuntimeAnimatorController { name = kind.ToString() };
        // The states the scripts Play; the one-shot ones go back to Idle, death stays.
        controller.AddState("Idle", 1, true).AddState("Stun", 0.3f, false, "Idle").AddState("Die", 1);
        sprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller;

        var stats = go.AddComponent<EnemyStats>();
        stats._health = 100;
        stats.stunAmount = 0.3f;
        stats.requiredDamageForStun = 5;
        stats.bloodColor = Color.red;
        stats.mask = Geometry;
        stats.deathSound = "event:/Enemies/" + kind + "/Death";
        stats.hurtSound = "event:/Enemies/" + kind + "/Hurt";
        stats.gibParent = Gibs(go, sprite);
        var balance = ScriptableObject.CreateInstance<EnemyDifficultyBalance>();
        go.AddComponent<EnemyBalanceBehaviour>().balanceObject = balance;

        var paths = go.AddComponent<EnemyPathFinding>();
        paths.visionMask = Sight;
        paths.avoidMask = 1 << Layer;
        paths.spottedSound = "event:/Enemies/" + kind + "/Spotted";

        switch (kind)
        {
            case Kind.Gunner: Gunner(stats, balance, paths, controller); break;
        }
        stats.disableWhenDead = new MonoBehaviour[] { paths, (MonoBehaviour)paths.attackScript };
        stats.attackScripts = new Behaviour[] { paths.attackScript };
        return stats;
    }

    /// <summary>The basic ranged enemy: keeps its distance and fires bursts of plasma that burst on
    /// impact.</summary>
    static void Gunner(EnemyStats stats, EnemyDifficultyBalance balance, EnemyPathFinding paths, RuntimeAnimatorController controller)
    {
        // One entry per difficulty, harder ones faster and deadlier.
        balance.balance = new EnemyDifficultyBalance.Balance[5];
        for (int i = 0; i < 5; i++)
            balance.balance[i] = new EnemyDifficultyBalance.Balance
            {
                speed = 4 + i, projectileDamage = 6 + 2 * i, projectileSpeed = 25 + 5 * i, tickTime = 0.25f, tracking = 100,
                minAndMaxShotsPerFire = new Vector2(2 + i / 2, 3 + i / 2), waitBetweenBursts = 3 - 0.4f * i, waitBetweenShots = 0.3f - 0.03f * i,
            };
        paths.minDistanceToAttack = 8;

        controller.AddState("Attack", 0.25f, false, "Idle");
        var shoot = stats.gameObject.AddComponent<EnemyShootScript>();
        shoot.bulletSpawns = new[] { Child(stats.gameObject, "Bullet Spawn", new Vector3(0, 1.5f, 0.6f)).transform };
        shoot.mask = Sight;
        shoot.waitBetweenBursts = 2;
        shoot.waitToStartAttack = 0.3f;
        shoot.waitToBeginMovingAgain = 0.3f;
        shoot.shootSound = "event:/Enemies/Gunner/Shoot";
        shoot.projectile = Assets.Prefab("Gunner Shot", go =>
        {
            var p = go.AddComponent<EnemyProjectile>();
            p.radius = 0.3f;
            p.geoRadius = 0.1f;
            p.detectionMask = Geometry;
            p.graphic = Child(go, "Graphic", Vector3.zero).AddComponent<TrailMesh>();
            Child(go, "Tracer", Vector3.zero).AddComponent<HitscanTrail>();
            p.impact = Child(go, "Burst", Vector3.zero);
            p.impact.AddComponent<EnemyExplosionScript>().radius = 2;
            p.impact.SetActive(false);
        });
        // The chase turns the attack on.
        shoot.enabled = false;
        paths.attackScript = shoot;
    }

    /// <summary>The gib parent Die activates: its pieces fly apart once the body is destroyed.</summary>
    static GameObject Gibs(GameObject enemy, SpriteRenderer sprite)
    {
        var gibs = Child(enemy, "Gibs", Vector3.up);
        var parent = gibs.AddComponent<GibParent>();
        parent.gibHealth = 30;
        parent.bloodColor = Color.red;
        parent.originalSprite = sprite;
        parent.gibSounds = new[] { "event:/Enemies/Gib" };
        parent.piecesParent = Child(gibs, "Gib Pieces", Vector3.zero);
        parent.gibs = new GibPart[2];
        for (int i = 0; i < parent.gibs.Length; i++)
        {
            var piece = Child(parent.piecesParent, "Gib " + (i + 1), new Vector3(i - 0.5f, 0, 0));
            piece.AddComponent<SphereCollider>().radius = 0.2f;
            piece.AddComponent<Rigidbody>();
            parent.gibs[i] = new GibPart { gib = piece };
        }
        parent.piecesParent.SetActive(false);
        gibs.SetActive(false);
        return gibs;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }
}
