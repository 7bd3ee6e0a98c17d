/*
 * Runs a boss's attack moves: missile volleys, ground reticles that explode, a single scream
 * projectile, a rotating laser door and a timed turret phase, plus light colour changes. Tuning
 * comes from arrays indexed by the DifficultyManager level. Each attack coroutine sets
 * EnemyStats.attacking, plays its animation, waits for that state to end, spawns its effects, then
 * calls BossManager.FinishMove and clears attacking. Update turns the laser door and counts down
 * the turret phase; both endings also call FinishMove unless the boss is dead.
 */
using System.Collections;
using System.Collections.Generic;
using static ExtensionMethods;
using FMODUnity;
using UnityEngine;

public class BansheeProjectileManager : MonoBehaviour
{

    public Transform[] bulletSpawn;

    [Header("Puss Missile Stats")]
    [EventRef]
    public string PAShootSound, PAPrimeSound;
    public GameObject pussMissileProjectile;
    public Transform[] PABulletSpawns;
    /// <summary>
    /// Like the other PA arrays, indexed by difficulty level, so each needs an entry for every
    /// level; the Vector2 speed and angle entries are passed through their Random extension for
    /// each projectile.
    /// </summary>
    public int[] PADamage;
    public Vector2[] PASpeed;
    public float[] PARadius;
    public float[] PATimeBetweenShots, PALifetime;
    public Vector2[] PAAngle;

    int _PASpawnIndex;

    [Header("AOE Attack")]
    public GameObject AOEObject;
    public Transform AOETrackingObject;
    public float[] AOELifeTime;
    public AttackSpread aoeAttackPattern;

    

    [Header("Turret Attack")]
    public float waitForTurretsToStartShooting = 0.5f;
    
    [Header("Scream Attack")]
    [EventRef]
    public string SAShootSound, SAPrimeSound;
    public GameObject SAProjectile;
    public float[] SASpeed;
    public int[] SADamage;


    [Header("Laser Attack")]
    public Door laserDoor;
    public Door turretDoor;
    public float[] laserRotateSpeed;
    float laserDelay;
    public GameObject[] lasers;
    public FMODUnity.StudioEventEmitter laserSound;
    /// <summary>
    /// Remaining z rotation, in degrees, for the laser door; Update spends it and puts the lasers
    /// away when it reaches zero.
    /// </summary>
    public float laserRotationLeft { get; set; }
    /// <summary>
    /// Update only turns the laser door while this is true.
    /// </summary>
    public bool laserCanGoBack { get; set; }
    public Turret[] turrets;
    public float[] timeForTurretsToBeActive;

    [Header("Ignore Me")]
    public SpriteChanger[] bossLightSprites;
    public Light[] bossLights;
    
    private List<TrackingReticle> AOEObjects = new List<TrackingReticle>();

    BossManager bossManager;

    int diff {
        get => (int) DifficultyManager.difficultyLevel;
    }

    Transform playerTransform {
        get => PlayerReferences.instance.playerTransform;
    }

    Vector3 randPos {
        get => new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), 0);
    }

    Collider col;

    private Animator anim;
    private float turretTime;
    private bool doingLaserAttack;

    bool _turretsUp;
    /// <summary>
    /// Acts only on a change; each turret's enableTime is set before it is enabled because
    /// Turret.OnEnable copies it into the first shot delay.
    /// </summary>
    public bool turretsUp {
        get => _turretsUp;
        set {
            if (value == _turretsUp) return;
            _turretsUp = value;
            foreach (Turret turret in turrets) {
                turret.enableTime = waitForTurretsToStartShooting;
                turret.enabled = value;
            }
        }
    }

    Coroutine laserRoutine;
    EnemyStats es;

    private void Start() {
        col = GetComponent<Collider>();
        anim = GetComponentInChildren<Animator>();
        bossManager = GetComponent<BossManager>();
        es = GetComponent<EnemyStats>();
    }

    public void ShootPussMissile() {
        StartCoroutine(PussMissileRoutine());
    }

    /// <summary>
    /// The end-of-frame wait lets the PA state start before the loop polls it, so spawning begins
    /// when that animation ends. Each spawn group is aimed at the player and fires one projectile
    /// per child, then pauses before the next group.
    /// </summary>
    IEnumerator PussMissileRoutine() {

        es.attacking = true;

        anim.Play("PA", 0, 0);
        RuntimeManager.PlayOneShotAttached(PAPrimeSound, gameObject);

        yield return new WaitForEndOfFrame();
        while (anim.GetCurrentAnimatorStateInfo(0).IsName("PA")) yield return null;
        for (int i = 0; i < PABulletSpawns.Length; i++) {
            PABulletSpawns[i].transform.LookAt(playerTransform.position);
            for (int j = 0; j < PABulletSpawns[i].childCount; j++) {
                RuntimeManager.PlayOneShotAttached(PAShootSound, gameObject);
                GameObject go = Instantiate(pussMissileProjectile, PABulletSpawns[i].GetChild(j).position, PABulletSpawns[i].GetChild(j).rotation);
                RatakthulProjectile ratakthulProjectile = go.GetComponent<RatakthulProjectile>();
                ratakthulProjectile.SetVars(transform, PADamage[diff], PASpeed[diff].Random(), PAAngle[diff].Random(), PARadius[diff]);
                ratakthulProjectile.lifeTime = PALifetime[diff];
                // Each missile ignores the boss's own collider.
                Physics.IgnoreCollision(go.GetComponent<Collider>(), col

                    );
            }
            yield return new WaitForSeconds(PATimeBetweenShots[diff]);
        }

        bossManager.FinishMove();
        es.attacking = false;
    }

    public void StartAOEAttack() {
        StartCoroutine(AOERoutine());
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.black;
        if (AOETrackingObject) {
            foreach (var pos in aoeAttackPattern.GeneratePattern(AOETrackingObject.position, AOETrackingObject)) {
                Gizmos.DrawSphere(pos, 0.5f);
            }
        }
    }

    /// <summary>
    /// Drops a reticle onto the ground under each pattern position, lifted 0.1 units; positions
    /// with nothing below them are skipped. After the difficulty's lifetime it plays the finish
    /// animation, waits 0.5 s, then detonates every reticle.
    /// </summary>
    IEnumerator AOERoutine() {
        es.attacking = true;
        // Cleared so that only this attack's reticles are detonated.
        AOEObjects.Clear();
        anim.Play("AA", 0, 0);

        List<Vector3> positions = new List<Vector3>(aoeAttackPattern.GeneratePattern(AOETrackingObject.position, AOETrackingObject));

        int max = positions.Count;
        for (int i = 0; i < max; i++) {
            if (Physics.Raycast(positions[i], Vector3.down, out RaycastHit hit, Mathf.Infinity, 1 | 1 << 4)) {
                GameObject go = Instantiate(AOEObject, hit.point, Quaternion.identity);
                go.transform.position += Vector3.up * 0.1f;
                AOEObjects.Add(go.GetComponent<TrackingReticle>());
            }
            

        }

        yield return new WaitForSeconds(AOELifeTime[diff]);
        anim.Play("AA Finish", 0, 0);
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < AOEObjects.Count; i++) {
            AOEObjects[i].DoDestroy();
        }

        bossManager.FinishMove();
        es.attacking = false;
    }


    #region ScreamAttack

    public void ScreamAttack() {
        StartCoroutine(ScreamAttackRoutine());
    }

    #endregion


    #region LaserAttack
    /// <summary>
    /// After a 0.5 s delay the door turns by laserRotateSpeed per second; for example, 90 at 60
    /// frames per second turns 1.5 degrees a frame, and when only 1 degree is left it turns exactly
    /// 1 and puts the lasers away.
    /// </summary>
    private void Update() {
        if (doingLaserAttack) {
            if (laserCanGoBack) {
                if (laserDelay > 0) {
                    laserDelay -= Time.deltaTime;
                } else {
                    float speed = laserRotateSpeed[diff] * Time.deltaTime;
                    if (laserRotationLeft > speed) {
                        laserRotationLeft -= speed;
                    } else {
                        speed = laserRotationLeft;
                        laserRotationLeft = 0;
                        PutAwayLasers();
                    }
                    laserDoor.transform.Rotate(0, 0, speed);
                }
            }
        }
        // The turret countdown only runs while turretsUp is true, so TriggerTurrets alone starts
        // no countdown.
        if (turretsUp) {
            if (turretTime > 0) {
                turretTime -= Time.deltaTime;
            } else {
                PutAwayTurrets();
                
            }
        }
    }

    /// <summary>
    /// Stops any earlier laser start, so only one is pending.
    /// </summary>
    public void TriggerLasers() {
        if (laserRoutine != null) {
            StopCoroutine(laserRoutine);
        }

        laserRoutine = StartCoroutine(TriggerLaserRoutine());
    }

    public void TriggerTurrets()
    {
        for (int i = 0; i < turrets.Length; i++)
        {
            turrets[i].GetComponent<Animator>().Play("Idle", 0, 0);
        }

        turretTime = timeForTurretsToBeActive[diff];

        turretDoor.ToggleOpen(true);
    }

    /// <summary>
    /// StopAllCoroutines also ends any other attack coroutine running on this component before the
    /// put-away routine starts.
    /// </summary>
    public void PutAwayLasers() {
        laserCanGoBack = false;
        StopAllCoroutines();
        if (laserRoutine != null) {
            StopCoroutine(laserRoutine);
        }

        laserRoutine = StartCoroutine(PutAwayLaserRoutine());
    }

    /// <summary>
    /// turretsUp is set false after the turrets are disabled, while the backing field is still
    /// true, so the setter sees a change and runs.
    /// </summary>
    public void PutAwayTurrets() {
        for (int i = 0; i < turrets.Length; i++)
        {
            turrets[i].GetComponent<Animator>().Play("Idle", 0, 0);
            turrets[i].enabled = false;
        }

        turretTime = 0;
        turretsUp = false;
        turretDoor.ToggleOpen(false);

        if (!es.dead) bossManager.FinishMove();
    }

    /// <summary>
    /// Resets the rotation delay and waits 1.9 s for the door to open before switching on the
    /// lasers.
    /// </summary>
    IEnumerator TriggerLaserRoutine() {
        laserDelay = 0.5f;
        laserDoor.ToggleOpen(true);
        yield return new WaitForSeconds(1.9f);
        doingLaserAttack = true;
        lasers.SetActive(true);
        laserSound.Play();
    }

    /// <summary>
    /// Lasers and sound stop first, rotation stops 0.25 s later, and the door closes after another
    /// 0.25 s.
    /// </summary>
    IEnumerator PutAwayLaserRoutine() {
        lasers.SetActive(false);
        laserSound.Stop();
        yield return new WaitForSeconds(0.25f);
        laserRotationLeft = 0;
        doingLaserAttack = false;
        yield return new WaitForSeconds(0.25f);
        laserDoor.ToggleOpen(false);

        if (!es.dead) bossManager.FinishMove();
    }

    #endregion

    /// <summary>
    /// Fires from the third bulletSpawn entry, so that array needs at least three elements.
    /// </summary>
    public IEnumerator ScreamAttackRoutine() {
        es.attacking = true;

        anim.Play("SA", 0, 0);
        RuntimeManager.PlayOneShotAttached(SAPrimeSound, gameObject);
        yield return new WaitForEndOfFrame();

        while (anim.GetCurrentAnimatorStateInfo(0).IsName("SA")) yield return null;

        bulletSpawn[2].LookAt(playerTransform);
        RuntimeManager.PlayOneShotAttached(SAShootSound, gameObject);
        Instantiate(SAProjectile, bulletSpawn[2].position, bulletSpawn[2].rotation).GetComponent<EnemyProjectileParent>().SetVars(transform, SADamage[diff], SASpeed[diff]);

        yield return new WaitForSeconds(0.25f);

        bossManager.FinishMove();
        es.attacking = false;
    }

    /// <summary>
    /// Diffuse and emission map 1 are used when on and map 0 when off; the lights turn green when
    /// on and red when off.
    /// </summary>
    public void ToggleBossLights(bool on) {
        foreach (var item in bossLightSprites) {
            item.ChangeSprite(on ? item.animationInformation.diffuseMaps[1] : item.animationInformation.diffuseMaps[0]);
            item.ChangeEmissionSprite(on ? item.animationInformation.emitMaps[1] : item.animationInformation.emitMaps[0]);
        }

        foreach (var item in bossLights) {
            item.color = on ? Color.green : Color.red;
        }
    }
}
