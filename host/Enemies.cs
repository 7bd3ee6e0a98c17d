using System;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The enemies the levels hold. Make builds an enemy of a kind: first the parts every enemy has
/// (the Enemy-tagged body on layer 12, "Enemy", with its collider, NavMeshAgent, EnemyStats,
/// balance asset, animator data and gibs), then the parts of its kind.
/// </summary>
public static class Enemies
{
    public const int Layer = 12;
    const int Geometry = 1, Sight = Geometry | 1 << Player.Layer, IgnoreRaycast = 2;

    public enum Kind { Gunner, MultiAttack, Randomized, Stalker, Flyer, Spawnling, Pulper, Watcher, Turret, Ratakthul, Pung, Scientist, Boss }

    /// <summary>An enemy of that kind standing at position (its feet), under the "Enemies" root's
    /// given group ("All Difficulties" unless told). Null for the kinds without EnemyStats: the
    /// turret (a gun on the level's geometry, fired by enabling it) and the scientist.</summary>
    public static EnemyStats Make(Kind kind, Vector3 position, float yRotation = 0, Transform group = null)
    {
        LayerMask.SetLayerName(Layer, "Enemy");
        var go = new GameObject(kind.ToString()) { tag = "Enemy", layer = Layer };
        go.transform.SetParent(group != null ? group : Level.AllDifficulties, false);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, yRotation, 0);

        var sprite = Level.Child("Sprite", go.transform, Vector3.up).AddComponent<SpriteRenderer>();
        sprite.sprite = Assets.Sprite(kind.ToString());
        var controller = new RuntimeAnimatorController { name = kind.ToString() };
        // The states the scripts Play; the one-shot ones go back to Idle, death stays.
        controller.AddState("Idle", 1, true).AddState("Stun", 0.3f, false, "Idle").AddState("Die", 1);
        sprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller;
        if (kind == Kind.Turret)
        {
            Turret(go, sprite, controller);
            return null;
        }

        if (kind == Kind.Flyer)
        {
            var cc = go.AddComponent<CharacterController>();
            cc.center = Vector3.up;
            cc.height = 2;
            cc.radius = 0.5f;
        }
        else
        {
            var body = go.AddComponent<CapsuleCollider>();
            body.center = Vector3.up;
            body.height = 2;
            body.radius = 0.5f;
            go.AddComponent<NavMeshAgent>();
        }
        var gibs = Gibs(go, sprite);
        if (kind == Kind.Scientist)
        {
            Scientist(go, gibs, controller);
            return null;
        }

        var stats = go.AddComponent<EnemyStats>();
        stats._health = 100;
        stats.stunAmount = 0.3f;
        stats.requiredDamageForStun = 5;
        stats.bloodColor = Color.red;
        stats.mask = Geometry;
        stats.deathSound = "event:/Enemies/" + kind + "/Death";
        stats.hurtSound = "event:/Enemies/" + kind + "/Hurt";
        stats.gibParent = gibs;
        var balance = ScriptableObject.CreateInstance<EnemyDifficultyBalance>();
        go.AddComponent<EnemyBalanceBehaviour>().balanceObject = balance;
        if (kind == Kind.Boss)
        {
            Boss(stats, controller);
            return stats;
        }

        var paths = kind == Kind.Flyer ? go.AddComponent<ArialEnemyPathFinding>()
            : kind == Kind.Spawnling ? go.AddComponent<SpawnlingPathfinding>() : go.AddComponent<EnemyPathFinding>();
        paths.visionMask = Sight;
        paths.avoidMask = 1 << Layer;
        paths.spottedSound = "event:/Enemies/" + kind + "/Spotted";
        paths.minDistanceToAttack = 8;

        switch (kind)
        {
            case Kind.Gunner: Gunner(stats, balance, paths, controller); break;
            case Kind.MultiAttack: MultiAttack(stats, balance, paths, controller); break;
            case Kind.Randomized: Randomized(stats, balance, paths, controller); break;
            case Kind.Stalker: Stalker(stats, balance, paths, controller, sprite); break;
            case Kind.Flyer: Flyer(stats, balance, (ArialEnemyPathFinding)paths, controller); break;
            case Kind.Spawnling: Spawnling(stats, balance, (SpawnlingPathfinding)paths, controller); break;
            case Kind.Pulper: Pulper(stats, balance, paths, controller, sprite); break;
            case Kind.Watcher: Watcher(stats, balance, paths, controller, sprite); break;
            case Kind.Ratakthul: Ratakthul(stats, balance, paths, controller); break;
            case Kind.Pung: Pung(stats, balance, paths, controller); break;
        }
        var attack = paths.attackScript;
        stats.disableWhenDead = attack ? new MonoBehaviour[] { paths, attack } : new MonoBehaviour[] { paths };
        stats.attackScripts = attack ? new Behaviour[] { attack } : new Behaviour[0];
        if (go.TryGetComponent(out WatcherScript watcher)) stats.disableWhenDead = new MonoBehaviour[] { paths, watcher };
        return stats;
    }

    /// <summary>The basic ranged enemy: keeps its distance and fires bursts of plasma that burst on
    /// impact.</summary>
    static void Gunner(EnemyStats stats, EnemyDifficultyBalance balance, EnemyPathFinding paths, RuntimeAnimatorController controller)
    {
        // One entry per difficulty, harder ones faster and deadlier.
        balance.balance = PerDifficulty(i => new EnemyDifficultyBalance.Balance
        {
            speed = 4 + i, projectileDamage = 6 + 2 * i, projectileSpeed = 25 + 5 * i, tickTime = 0.25f, tracking = 100,
            minAndMaxShotsPerFire = new Vector2(2 + i / 2, 3 + i / 2), waitBetweenBursts = 3 - 0.4f * i, waitBetweenShots = 0.3f - 0.03f * i,
        });
        controller.AddState("Attack", 0.25f, false, "Idle");
        Shooter<EnemyShootScript>(stats, paths, Shot("Gunner Shot", impact =>
        {
            impact.AddComponent<EnemyExplosionScript>().radius = 2;
            impact.AddComponent<DestroyAfterTime>().maxLifetime = 1;
        }));
    }

    /// <summary>Two attacks in turn: a pair of shots from both hands, then after a wind-up a spread of
    /// three from its chest, each with its own values per difficulty. Stays still until woken when
    /// the level says so.</summary>
    static void MultiAttack(EnemyStats stats, EnemyDifficultyBalance balance, EnemyPathFinding paths, RuntimeAnimatorController controller)
    {
        stats._health = 150;
        balance.balance = PerDifficulty(i => new EnemyDifficultyBalance.Balance { speed = 3 + i, tickTime = 0.25f, tracking = 100 });
        controller.AddState("Attack", 0.25f, false, "Idle").AddState("Windup", 0.5f, false, "Idle").AddState("Winddown", 0.3f, false, "Idle");
        var shoot = Shooter<MultiAttackEnemy>(stats, paths, null);
        var hands = new[] { Level.Child("Left Hand", stats.transform, new Vector3(-0.6f, 1.5f, 0.6f)).transform, Level.Child("Right Hand", stats.transform, new Vector3(0.6f, 1.5f, 0.6f)).transform };
        var pair = new MultiAttackEnemy.Attack
        {
            attackName = "Pair", attackAnimation = "Attack", windupAnimation = "", winddownAnimation = "", waitToStartAttack = 0.3f, waitToBeginMovingAgain = 0.3f,
            damage = PerDifficulty(i => 3 + i), projectileSpeed = PerDifficulty(i => 25f + 5 * i), waitBetweenBursts = PerDifficulty(i => 3f - 0.3f * i),
            waitBetweenShots = PerDifficulty(i => 0.3f), trackingPercentage = PerDifficulty(i => 100f), timesToShoot = PerDifficulty(i => new Vector2(2, 2 + i)),
            genericValues = new GenericValue[0], bulletSpawns = hands, bulletSpawnMode = EnemyShootScript.BulletSpawnMode.Simultanious,
            primeFireSound = "", shootSound = "event:/Enemies/MultiAttack/Shoot", projectile = Shot("Multi Attack Shot"), mask = Sight,
        };
        var spread = pair;
        spread.attackName = "Spread";
        spread.hasWindup = true;
        spread.windupAnimation = "Windup";
        spread.winddownAnimation = "Winddown";
        spread.timesToShoot = PerDifficulty(i => new Vector2(1, 1));
        spread.bulletSpawns = new[] { Level.Child("Chest", stats.transform, new Vector3(0, 1.2f, 0.6f)).transform };
        spread.bulletSpawnMode = EnemyShootScript.BulletSpawnMode.Ordered;
        spread.primeFireSound = "event:/Enemies/MultiAttack/Prime";
        spread.projectile = Assets.Prefab("Multi Attack Spread", go =>
        {
            go.AddComponent<EnemyProjectileParent>();
            for (int i = -1; i <= 1; i++)
            {
                var shot = Level.Child("Shot " + (i + 2), go.transform, Vector3.zero);
                shot.transform.localRotation = Quaternion.Euler(0, 15 * i, 0);
                AddShot(shot, null);
            }
        });
        // The wind-up's wait before it starts is a generic value per difficulty.
        spread.genericValues = new[] { new GenericValue { valueName = "Prime", valueToOverwrite = nameof(shoot.waitToDoShoot), genType = GenericValue.GenericType.Float, floats = PerDifficulty(i => 0.3f - 0.05f * i) } };
        shoot.attacks = new[] { pair, spread };
    }

    /// <summary>A gunner whose bursts after the first take a random count of shots.</summary>
    static void Randomized(EnemyStats stats, EnemyDifficultyBalance balance, EnemyPathFinding paths, RuntimeAnimatorController controller)
    {
        stats._health = 80;
        balance.balance = PerDifficulty(i => new EnemyDifficultyBalance.Balance
        {
            speed = 5 + i, projectileDamage = 4 + i, projectileSpeed = 30 + 5 * i, tickTime = 0.25f, tracking = 100 + 20 * i,
            minAndMaxShotsPerFire = new Vector2(1, 4 + i), waitBetweenBursts = 2.5f - 0.3f * i, waitBetweenShots = 0.15f,
        });
        controller.AddState("Attack", 0.15f, false, "Idle");
        Shooter<RandomizedEnemyShootScript>(stats, paths, Shot("Randomized Shot"));
    }

    /// <summary>Fires, at random, a homing shot or a slow orb that sprays pairs of shots; its
    /// animations change the shot after each attack and burst it into gibs when it dies.</summary>
    static void Stalker(EnemyStats stats, EnemyDifficultyBalance balance, EnemyPathFinding paths, RuntimeAnimatorController controller, SpriteRenderer sprite)
    {
        stats._health = 200;
        balance.balance = PerDifficulty(i => new EnemyDifficultyBalance.Balance
        {
            speed = 3 + i, projectileDamage = 6 + 2 * i, explosionDamage = 8 + 3 * i, projectileSpeed = 12 + 2 * i, tickTime = 0.25f, tracking = 100,
            minAndMaxShotsPerFire = new Vector2(1, 1), waitBetweenBursts = 3 - 0.3f * i, waitBetweenShots = 0.3f,
        });
        var go = stats.gameObject;
        var shoot = Shooter<EnemyShootScript>(stats, paths, null);
        shoot.bulletSpawns = new[] { shoot.bulletSpawns[0], Level.Child("Orb Spawn", go.transform, new Vector3(0, 2.2f, 0.6f)).transform };
        var homing = Assets.Prefab("Stalker Homing Shot", p =>
        {
            p.layer = IgnoreRaycast;
            var body = p.AddComponent<Rigidbody>();
            body.useGravity = false;
            var trigger = p.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 0.3f;
            var s = p.AddComponent<StalkerProjectileScript>();
            s.seekTolerancePerDifficulty = PerDifficulty(i => 1.5f + 0.5f * i);
            s.letGoAfterPass = true;
            s.mask = 1 << IgnoreRaycast;
            s.hitEffect = Level.Child("Hit Effect", p.transform, Vector3.zero).transform;
            s.hitEffect.gameObject.SetActive(false);
        });
        var spray = Shot("Stalker Spray Shot");
        var orb = Assets.Prefab("Stalker Orb", p =>
        {
            AddShot(p, null);
            var spawner = p.AddComponent<StalkerBulletHellSpawner>();
            spawner.projectile = spray;
            spawner.damagesPerDifficulty = PerDifficulty(i => 3 + i);
            spawner.spawnRatePerDifficulty = PerDifficulty(i => 0.6f - 0.08f * i);
            spawner.projectileSpeedPerDifficulty = PerDifficulty(i => 15f + 2 * i);
            (spawner.rightSpawn = Level.Child("Right", p.transform, Vector3.zero).transform).localRotation = Quaternion.Euler(0, 60, 0);
            (spawner.leftSpawn = Level.Child("Left", p.transform, Vector3.zero).transform).localRotation = Quaternion.Euler(0, -60, 0);
        });
        var types = go.AddComponent<StalkerShootScript>();
        types.projectileTypes = new[]
        {
            new EnemyProjectileStruct { projectile = homing, attackSound = "event:/Enemies/Stalker/Homing", attackAnimation = "Attack Homing", waitToPrime = 0.2f, bulletSpawnIndex = 0, projectileSpeedPerDifficulty = PerDifficulty(i => 10f + 2 * i) },
            new EnemyProjectileStruct { projectile = orb, attackSound = "event:/Enemies/Stalker/Orb", attackAnimation = "Attack Orb", waitToPrime = 0.3f, bulletSpawnIndex = 1, projectileSpeedPerDifficulty = PerDifficulty(i => 4f + i) },
        };
        var handler = sprite.gameObject.AddComponent<StalkerAnimationHandler>();
        handler.shootScript = types;
        handler.gib = stats.gibParent.GetComponent<GibParent>();
        // Its death animation, not the killing blow, bursts it.
        handler.gib.gibHealth = 500;
        handler.extraGib = Level.Child("Extra Gib", go.transform, Vector3.up);
        var piece = Level.Child("Stalker Horn", handler.extraGib.transform, Vector3.up);
        piece.layer = IgnoreRaycast;
        piece.AddComponent<SphereCollider>().radius = 0.2f;
        piece.AddComponent<Rigidbody>();
        handler.extraGib.SetActive(false);
        // Each attack animation picks the next shot at its end; the death animation bursts the body.
        controller.AddState("Attack Homing", 0.5f, false, "Idle").AddEvent("Attack Homing", 0.9f, "ChangeProjectile")
            .AddState("Attack Orb", 0.5f, false, "Idle").AddEvent("Attack Orb", 0.9f, "ChangeProjectile")
            .AddEvent("Die", 0.3f, "ExtraGib").AddEvent("Die", 0.4f, "Gib");
    }

    /// <summary>Flies at a height, straight at the player in sight, else along the level's
    /// ArialPathMaster nodes, and shoots.</summary>
    static void Flyer(EnemyStats stats, EnemyDifficultyBalance balance, ArialEnemyPathFinding paths, RuntimeAnimatorController controller)
    {
        stats._health = 60;
        balance.balance = PerDifficulty(i => new EnemyDifficultyBalance.Balance
        {
            speed = 5 + i, projectileDamage = 4 + 2 * i, projectileSpeed = 30 + 5 * i, tickTime = 0.25f, tracking = 100,
            minAndMaxShotsPerFire = new Vector2(2, 2), waitBetweenBursts = 2.5f - 0.3f * i, waitBetweenShots = 0.25f,
        });
        paths.stoppingDistance = 6;
        paths.optimalHeight = 6;
        paths.idleBobMovement = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, -1), new Keyframe(1.5f, 0));
        paths.bobMultiplier = 0.5f;
        controller.AddState("Fly", 0.5f, true).AddTransition("Idle", "Chase", true, "Fly").AddState("Attack", 0.25f, false, "Fly");
        Shooter<EnemyShootScript>(stats, paths, Shot("Flyer Shot"));
    }

    /// <summary>A small biter that hops at the player and hurts it on contact mid-hop; woken by being
    /// hurt or by the level (it never looks for the player while idle).</summary>
    static void Spawnling(EnemyStats stats, EnemyDifficultyBalance balance, SpawnlingPathfinding paths, RuntimeAnimatorController controller)
    {
        stats._health = 20;
        // A stun sets the destination of its agent, which it keeps off between hops.
        stats.requiredDamageForStun = 1000;
        var body = stats.GetComponent<CapsuleCollider>();
        body.center = new Vector3(0, 0.5f, 0);
        body.height = 1;
        balance.balance = PerDifficulty(i => new EnemyDifficultyBalance.Balance { speed = 6 + i, tickTime = 0.25f, tracking = 100 });
        paths.minDistanceToAttack = 0;
        paths.hopSpeedsPerDifficulty = PerDifficulty(i => 6f + i);
        paths.damage = PerDifficulty(i => 3 + i);
        paths.hopHeight = 1.5f;
        paths.hopCurveEvaluationSpeed = 1.5f;
        paths.timeBetweenHops = 0.4f;
        paths.hopCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0.6f));
        paths.radius = 0.4f;
        controller.AddState("Jump", 0.4f, false).AddState("Land", 0.3f, false, "Idle");
    }

    /// <summary>The melee brute: closes in, primes, then lunges along one line and hits once; its walk
    /// plays footsteps.</summary>
    static void Pulper(EnemyStats stats, EnemyDifficultyBalance balance, EnemyPathFinding paths, RuntimeAnimatorController controller, SpriteRenderer sprite)
    {
        stats._health = 120;
        balance.balance = PerDifficulty(i => new EnemyDifficultyBalance.Balance { speed = 5 + i, meleeDamage = 10 + 5 * i, projectileSpeed = 16 + 2 * i, tickTime = 0.25f, tracking = 100 });
        paths.minDistanceToAttack = 1;
        var melee = stats.gameObject.AddComponent<PulperAttackScript>();
        melee.waitToDoCharge = 0.5f;
        melee.distanceToChargeOver = 0.5f;
        melee.rangeToStartAttack = 5;
        melee.attackCooldown = 1;
        melee.meleeReach = 2;
        melee.mask = Geometry;
        melee.enabled = false;
        paths.attackScript = melee;
        controller.AddState("Attack 1", 0.5f, false).AddState("Attack", 0.5f, false).AddState("Walk", 0.6f, true)
            .AddEvent("Walk", 0, "PlaySound").AddEvent("Walk", 0.5f, "PlaySound");
        sprite.gameObject.AddComponent<FootstepPlayer>().emit = MenuScene.Emitter("Footsteps", "event:/Enemies/Pulper/Footstep", sprite.transform);
    }

    /// <summary>Creeps up fast while unseen and slowly while seen; in range and sight it drains the
    /// player's health through the player's WatcherScareScript and keeps the gun from firing.</summary>
    static void Watcher(EnemyStats stats, EnemyDifficultyBalance balance, EnemyPathFinding paths, RuntimeAnimatorController controller, SpriteRenderer sprite)
    {
        stats._health = 80;
        balance.balance = PerDifficulty(i => new EnemyDifficultyBalance.Balance { speed = 2, tickTime = 0.25f, tracking = 100 });
        paths.minDistanceToAttack = 0;
        var watcher = stats.gameObject.AddComponent<WatcherScript>();
        watcher.detectionMask = Sight;
        watcher.difficultyCanSeeSpeed = PerDifficulty(i => 1f + 0.5f * i);
        watcher.difficultyCannotSeeSpeed = PerDifficulty(i => 8f + i);
        watcher.difficultyHPDrain = PerDifficulty(i => 2 + i);
        watcher.maxDistanceForDrain = 12;
        watcher.idleSoundEvent = MenuScene.Emitter("Idle Sound", "event:/Enemies/Watcher/Idle", stats.transform);
        watcher.screamSoundEvent = MenuScene.Emitter("Scream Sound", "event:/Enemies/Watcher/Scream", stats.transform);
        watcher.dashSprite = Level.Child("Dash", sprite.transform, Vector3.zero).AddComponent<SpriteRenderer>();
        watcher.dashEffect = Level.Child("Dash Effect", sprite.transform, Vector3.zero).AddComponent<ParticleSystem>();
        controller.AddState("Attack", 1, true).AddTransition(null, "Attacking", true, "Attack").AddTransition("Attack", "Attacking", false, "Idle");
    }

    /// <summary>Lobs a bouncing acid bomb that bursts on the player or when its time is up, leaving
    /// an acid pool that burns the player who steps in.</summary>
    static void Ratakthul(EnemyStats stats, EnemyDifficultyBalance balance, EnemyPathFinding paths, RuntimeAnimatorController controller)
    {
        stats._health = 120;
        balance.balance = PerDifficulty(i => new EnemyDifficultyBalance.Balance
        {
            speed = 3 + i, explosionDamage = 8 + 3 * i, projectileSpeed = 0.6f, angle = 6, grenadeRadius = 3, tickTime = 0.25f, tracking = 100,
            minAndMaxShotsPerFire = new Vector2(1, 1), waitBetweenBursts = 3 - 0.3f * i, waitBetweenShots = 0.5f,
        });
        paths.minDistanceToAttack = 10;
        controller.AddState("Attack", 0.4f, false, "Idle");
        Shooter<EnemyShootScript>(stats, paths, Assets.Prefab("Ratakthul Bomb", p =>
        {
            p.layer = IgnoreRaycast;
            p.AddComponent<SphereCollider>().radius = 0.3f;
            p.AddComponent<Rigidbody>();
            var bomb = p.AddComponent<RatakthulProjectile>();
            bomb.adjustSpeedForDistance = true;
            bomb.minMaxAutoSpeed = new Vector2(4, 20);
            bomb.spriteParent = Level.Child("Sprite", p.transform, Vector3.zero).transform;
            bomb.explosionObject = Level.Child("Burst", p.transform, Vector3.zero);
            bomb.explosionObject.AddComponent<EnemyExplosionScript>();
            var pool = Level.Child("Acid Pool", bomb.explosionObject.transform, Vector3.zero);
            pool.layer = IgnoreRaycast;
            var area = pool.AddComponent<BoxCollider>();
            area.isTrigger = true;
            area.size = new Vector3(3, 3, 0.5f);
            pool.AddComponent<RatakthulPool>();
            bomb.explosionObject.SetActive(false);
        }));
    }

    /// <summary>Shoots a charge that sticks where it lands (the player's feet when it hits the player)
    /// and blasts everything around it a moment later.</summary>
    static void Pung(EnemyStats stats, EnemyDifficultyBalance balance, EnemyPathFinding paths, RuntimeAnimatorController controller)
    {
        balance.balance = PerDifficulty(i => new EnemyDifficultyBalance.Balance
        {
            speed = 4 + i, projectileDamage = 2 + i, projectileSpeed = 20 + 3 * i, tickTime = 0.25f, tracking = 100,
            minAndMaxShotsPerFire = new Vector2(1, 1), waitBetweenBursts = 3.5f - 0.4f * i, waitBetweenShots = 0.5f,
        });
        controller.AddState("Attack", 0.4f, false, "Idle");
        Shooter<EnemyShootScript>(stats, paths, Shot("Pung Shot", charge =>
        {
            charge.layer = IgnoreRaycast;
            var c = charge.AddComponent<SphereCollider>();
            c.isTrigger = true;
            c.radius = 0.2f;
            var look = Level.Child("Sprite", charge.transform, Vector3.zero);
            look.AddComponent<SpriteRenderer>();
            look.AddComponent<Billboard>().hasContainer = false;
            look.AddComponent<SpriteFade>().enabled = false;
            var pung = charge.AddComponent<PungExplosive>();
            pung.radius = 6;
            pung.visionMask = Geometry;
            pung.wallSprite = Assets.Sprite("Pung Charge Wall");
            pung.otherSprite = Assets.Sprite("Pung Charge");
            pung.spriteWallRemnant = Assets.Sprite("Pung Remnant Wall");
            pung.spriteOtherRemnant = Assets.Sprite("Pung Remnant");
            pung.remnants = Level.Child("Remnants", charge.transform, Vector3.zero);
            pung.remnants.SetActive(false);
        }));
    }

    /// <summary>The turret: a burst of shots at the player each time it is enabled, after its wind-up;
    /// its sprite's glow follows the frames and it flashes with each shot.</summary>
    static void Turret(GameObject go, SpriteRenderer sprite, RuntimeAnimatorController controller)
    {
        go.tag = "Untagged";
        go.layer = 0;
        var body = go.AddComponent<BoxCollider>();
        body.center = Vector3.up;
        body.size = new Vector3(1, 2, 1);
        var turret = sprite.gameObject.AddComponent<Turret>();
        turret.projectile = Shot("Turret Shot");
        turret.projectileSpawn = Level.Child("Muzzle", sprite.transform, new Vector3(0, 0.5f, 0.7f)).transform;
        turret.shootSound = "event:/Enemies/Turret/Shoot";
        turret.enableTime = 0.5f;
        turret.timeBetweenEachShot = 0.25f;
        turret.timesToShootPerBurst = PerDifficulty(i => 2 + i);
        turret.damage = PerDifficulty(i => 4 + 2 * i);
        turret.projectileSpeed = PerDifficulty(i => 30f + 5 * i);
        turret.enabled = false;
        var glow = sprite.gameObject.AddComponent<EnemySpriteEmissionHandler>();
        glow.sprites = new EnemySpriteEmissionHandler.Images { diffuseImage = new[] { sprite.sprite }, emissionImage = new[] { Assets.Sprite("Turret Emission") } };
        Level.Child("Muzzle Flash", sprite.transform, new Vector3(0, 0.5f, 0.7f)).AddComponent<ParticleSystem>();
        controller.AddState("Windup", 0.5f, false, "Idle").AddState("Shoot", 0.2f, false, "Idle").AddEvent("Shoot", 0, "EmitParticle");
    }

    /// <summary>The boss: no pathfinding, never stunned; its BossManager (off until the fight starts)
    /// runs its moves through its BansheeProjectileManager. Here its body, animations, lights and the
    /// prefabs its attacks fire; the level hands it the arena's parts and its phases.</summary>
    static void Boss(EnemyStats stats, RuntimeAnimatorController controller)
    {
        var go = stats.gameObject;
        stats._health = 1200;
        stats.requiredDamageForStun = int.MaxValue;
        var body = go.GetComponent<CapsuleCollider>();
        body.center = new Vector3(0, 3, 0);
        body.height = 6;
        body.radius = 2;
        // The states the attacks play and wait on; the area strike's loops until its finish.
        controller.AddState("PA", 0.8f, false, "Idle").AddState("AA", 1, true).AddState("AA Finish", 0.5f, false, "Idle").AddState("SA", 0.6f, false, "Idle");

        var m = go.AddComponent<BansheeProjectileManager>();
        m.bulletSpawn = new[] { Level.Child("Left Hand", go.transform, new Vector3(-2.5f, 4, 1)).transform, Level.Child("Right Hand", go.transform, new Vector3(2.5f, 4, 1)).transform, Level.Child("Mouth", go.transform, new Vector3(0, 5, 2.2f)).transform };
        m.PABulletSpawns = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            m.PABulletSpawns[i] = m.bulletSpawn[i];
            for (int j = -1; j <= 1; j += 2) Level.Child("Missile Spawn", m.bulletSpawn[i], new Vector3(0.5f * j, 0, 0.5f));
        }
        m.PAPrimeSound = "event:/Enemies/Boss/Puss Prime";
        m.PAShootSound = "event:/Enemies/Boss/Puss Shoot";
        m.pussMissileProjectile = Assets.Prefab("Puss Missile", p =>
        {
            p.layer = IgnoreRaycast;
            p.AddComponent<SphereCollider>().radius = 0.4f;
            p.AddComponent<Rigidbody>();
            var missile = p.AddComponent<RatakthulProjectile>();
            missile.destroyOnCollision = true;
            missile.spriteParent = Level.Child("Sprite", p.transform, Vector3.zero).transform;
            missile.explosionObject = Level.Child("Burst", p.transform, Vector3.zero);
            missile.explosionObject.AddComponent<EnemyExplosionScript>();
            missile.explosionObject.SetActive(false);
        });
        m.PADamage = PerDifficulty(i => 5 + 2 * i);
        m.PASpeed = PerDifficulty(i => new Vector2(13, 14));
        m.PAAngle = PerDifficulty(i => new Vector2(6, 7));
        m.PARadius = PerDifficulty(i => 4f);
        m.PATimeBetweenShots = PerDifficulty(i => 0.5f - 0.05f * i);
        m.PALifetime = PerDifficulty(i => 4f);

        m.AOEObject = Assets.Prefab("Boss Reticle", p =>
        {
            var reticle = p.AddComponent<TrackingReticle>();
            reticle.groundRend = Level.Child("Ground", p.transform, Vector3.zero).AddComponent<SpriteRenderer>();
            reticle.groundRend.gameObject.AddComponent<Animator>();
            reticle.squareRend = Level.Child("Square", p.transform, Vector3.zero).AddComponent<SpriteRenderer>();
            reticle.destroyedSprite = Assets.Sprite("Reticle Destroyed");
            reticle.destroyedSpriteSquare = Assets.Sprite("Reticle Square Destroyed");
            reticle.damage = PerDifficulty(i => 8 + 2 * i);
            reticle.explosion = Level.Child("Blast", p.transform, Vector3.zero).AddComponent<EnemyExplosionScript>();
            reticle.explosion.gameObject.SetActive(false);
        });
        m.AOELifeTime = PerDifficulty(i => 2f - 0.2f * i);
        m.aoeAttackPattern = Spread(2, 3);

        m.SAPrimeSound = "event:/Enemies/Boss/Scream Prime";
        m.SAShootSound = "event:/Enemies/Boss/Scream";
        m.SAProjectile = Scream("Boss Scream", 0);
        m.SASpeed = PerDifficulty(i => 25f + 5 * i);
        m.SADamage = PerDifficulty(i => 8 + 2 * i);
        m.laserRotateSpeed = PerDifficulty(i => 90f + 15 * i);
        m.timeForTurretsToBeActive = PerDifficulty(i => 3f);

        // The boss's light hangs in the arena over where it comes down, not under "Enemies": the
        // fight's end reads it after the level's end has cleared the enemies.
        var light = new GameObject("Boss Light");
        light.transform.position = new Vector3(go.transform.position.x, 6, go.transform.position.z);
        light.AddComponent<SpriteRenderer>();
        m.bossLightSprites = new[] { light.AddComponent<SpriteChanger>() };
        m.bossLightSprites[0].animationInformation = new SpriteAnimation
        {
            diffuseMaps = new[] { Assets.Sprite("Boss Light Off"), Assets.Sprite("Boss Light On") },
            emitMaps = new[] { Assets.Sprite("Boss Light Off Emission"), Assets.Sprite("Boss Light On Emission") },
        };
        m.bossLights = new[] { light.AddComponent<Light>() };

        // The third phase: faster turrets, lasers and strikes, a wider strike and a three-way scream.
        var night = go.AddComponent<BansheeThirdPhaseOverrideController>();
        night.turretTimeBetweenEachShotOverride = 0.12f;
        night.laserSpinSpeedOverride = PerDifficulty(i => 140f + 20 * i);
        night.AOELifeTimeOverride = PerDifficulty(i => 1.4f - 0.15f * i);
        night.AOEAttackPatternOverride = Spread(3, 4);
        night.SAProjectileOverride = Scream("Boss Scream Spread", 1);

        go.AddComponent<BossManager>().enabled = false;
    }

    /// <summary>An area strike's pattern: rows of shots 3 apart.</summary>
    static AttackSpread Spread(int rows, int shots)
    {
        var spread = new AttackSpread { ySpreadPerRow = 3, rows = new AtttackSpreadRow[rows] };
        for (int i = 0; i < rows; i++) spread.rows[i] = new AtttackSpreadRow { shots = shots, xSpreadBetweenShots = 3 };
        return spread;
    }

    /// <summary>The scream: one big shot at the player, with that many shots more each side, 20 degrees apart.</summary>
    static GameObject Scream(string name, int sides) => Assets.Prefab(name, p =>
    {
        p.AddComponent<EnemyProjectileParent>();
        for (int i = -sides; i <= sides; i++)
        {
            var shot = Level.Child("Shot", p.transform, Vector3.zero);
            shot.transform.localRotation = Quaternion.Euler(0, 20 * i, 0);
            AddShot(shot, null);
            shot.GetComponent<EnemyProjectile>().radius = 0.8f;
        }
    });

    /// <summary>The scientist: harmless, cowers while the player is near and facing it, and dies into
    /// gibs.</summary>
    static void Scientist(GameObject go, GameObject gibs, RuntimeAnimatorController controller)
    {
        gibs.GetComponent<GibParent>().gibHealth = 5;
        var scientist = go.AddComponent<Scientist>();
        scientist.health = 45;
        scientist.gibParent = gibs;
        scientist.mask = Geometry;
        scientist.scaredSound = new[] { "event:/Enemies/Scientist/Scared" };
        scientist.idleSound = MenuScene.Emitter("Idle Sound", "event:/Enemies/Scientist/Idle", go.transform);
        controller.AddState("Cower", 1, true).AddTransition("Idle", "Cowering", true, "Cower").AddTransition("Cower", "Cowering", false, "Idle");
    }

    /// <summary>The kind's shoot script, fed by a bullet spawn at its chest, turned on by the chase.</summary>
    static T Shooter<T>(EnemyStats stats, EnemyPathFinding paths, GameObject projectile) where T : EnemyShootScript
    {
        var shoot = stats.gameObject.AddComponent<T>();
        shoot.bulletSpawns = new[] { Level.Child("Bullet Spawn", stats.transform, new Vector3(0, 1.5f, 0.6f)).transform };
        shoot.mask = Sight;
        shoot.waitBetweenBursts = 2;
        shoot.waitToStartAttack = 0.3f;
        shoot.waitToBeginMovingAgain = 0.3f;
        shoot.shootSound = "event:/Enemies/" + stats.name + "/Shoot";
        shoot.projectile = projectile;
        shoot.enabled = false;
        paths.attackScript = shoot;
        return shoot;
    }

    /// <summary>An enemy's shot prefab: a tracer flying straight; impact builds what it leaves where
    /// it hits.</summary>
    static GameObject Shot(string name, Action<GameObject> impact = null) => Assets.Prefab(name, go => AddShot(go, impact));

    static void AddShot(GameObject go, Action<GameObject> impact)
    {
        var p = go.AddComponent<EnemyProjectile>();
        p.radius = 0.3f;
        p.geoRadius = 0.1f;
        p.detectionMask = Geometry;
        p.graphic = Level.Child("Graphic", go.transform, Vector3.zero).AddComponent<TrailMesh>();
        Level.Child("Tracer", go.transform, Vector3.zero).AddComponent<HitscanTrail>();
        if (impact == null) return;
        p.impact = Level.Child("Impact", go.transform, Vector3.zero);
        impact(p.impact);
        p.impact.SetActive(false);
    }

    /// <summary>One value per difficulty.</summary>
    static T[] PerDifficulty<T>(Func<int, T> value)
    {
        var values = new T[5];
        for (int i = 0; i < values.Length; i++) values[i] = value(i);
        return values;
    }

    /// <summary>The gib parent Die activates: the corpse, named "Gib" as PlayerMelee tells it from a
    /// live enemy (shot or punched further it bursts), whose pieces fly apart once its gib health
    /// is spent.</summary>
    static GameObject Gibs(GameObject enemy, SpriteRenderer sprite)
    {
        var gibs = Level.Child("Gib", enemy.transform, Vector3.up);
        gibs.tag = "Enemy";
        gibs.layer = Layer;
        gibs.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
        var parent = gibs.AddComponent<GibParent>();
        parent.gibHealth = 30;
        parent.bloodColor = Color.red;
        parent.originalSprite = sprite;
        parent.gibSounds = new[] { "event:/Enemies/Gib" };
        parent.piecesParent = Level.Child("Gib Pieces", gibs.transform, Vector3.zero);
        parent.gibs = new GibPart[2];
        for (int i = 0; i < parent.gibs.Length; i++)
        {
            var piece = Level.Child("Gib " + (i + 1), parent.piecesParent.transform, new Vector3(i - 0.5f, 0, 0));
            piece.layer = IgnoreRaycast;
            piece.AddComponent<SphereCollider>().radius = 0.2f;
            piece.AddComponent<Rigidbody>();
            var splash = piece.AddComponent<GibScript>();
            splash.mask = Geometry;
            splash.bloodColor = Color.red;
            Level.Child("Sprite", piece.transform, Vector3.zero).AddComponent<GibRotate>();
            parent.gibs[i] = new GibPart { gib = piece };
        }
        parent.piecesParent.SetActive(false);
        gibs.SetActive(false);
        return gibs;
    }
}
