/*
 * Gives an enemy shooter several attack profiles and swaps between them after each shooting
 * routine. Setting currentAttackIndex copies one Attack's animations, sounds, projectile, spawn
 * points and per-difficulty timings into the base shooter's fields. It also writes any
 * GenericValue overrides onto public fields by name through reflection. Init picks the next index
 * with the chosen selection mode, and FinishShootRoutine calls Init so the next routine uses the
 * new profile. Every per-difficulty array must have an entry at the current difficulty index.
 */
using System.Reflection;
using UnityEngine;

public class MultiAttackEnemy : EnemyShootScript
{
    public AttackSelectionType attackSelectionType;
    public Attack[] attacks;
    private Attack attack;
    
    /// <summary>
    /// Starts at -1 so the first Ordered Init increments it to 0.
    /// </summary>
    private int _currentAttackIndex = -1;
    public int currentAttackIndex {
        get => _currentAttackIndex;
        set {
            // Any index at or past the end wraps to 0: with 3 attacks, setting 3 gives attack 0.
            if (value >= attacks.Length) value = 0;
            _currentAttackIndex = value;
            attack = attacks[currentAttackIndex];
            
            bulletSpawnMode = attack.bulletSpawnMode;
            
            attackAnimation = attack.attackAnimation;
            hasWindup = attack.hasWindup;
            winddownAnimation = attack.winddownAnimation;
            windupAnimation = attack.windupAnimation;
            waitToStartAttack = attack.waitToStartAttack;
            // Each array is indexed by difficulty, so an array shorter than the difficulty index
            // throws here.
            currentProjectileSpeed = attack.projectileSpeed[diff];
            waitBetweenBursts = attack.waitBetweenBursts[diff];
            waitBetweensShots = attack.waitBetweenShots[diff];
            trackingSpeed = attack.trackingPercentage[diff];
            // The value from the Vector2 is cast to int, which drops any fraction: 3.8 becomes 3.
            timesToShoot = (int) attack.timesToShoot[diff].Random();
            waitToBeginMovingAgain = attack.waitToBeginMovingAgain;

            primeFireSound = attack.primeFireSound;
            shootSound = attack.shootSound;

            projectile = attack.projectile;
            mask = attack.mask;

            bulletSpawns = attack.bulletSpawns;
            bulletSpawnIndex = 0;

            // Each override is matched by name against the public fields of the runtime type. The
            // value comes from the array that matches its genType, at the current difficulty. If
            // no field matches, an error is logged and nothing is set.
            foreach (GenericValue genericValue in attack.genericValues) {
                bool hasVar = false;
                foreach (FieldInfo variable in GetType().GetFields()) {
                    if (variable.Name != genericValue.valueToOverwrite) continue;
                    switch (genericValue.genType) {
                        case GenericValue.GenericType.Float:
                            variable.SetValue(this, genericValue.floats[diff]);
                            break;
                        case GenericValue.GenericType.AnimCurve:
                            variable.SetValue(this, genericValue.curves[diff]);
                            break;
                        case GenericValue.GenericType.GameObject:
                            variable.SetValue(this, genericValue.objects[diff]);
                            break;
                        case GenericValue.GenericType.String:
                            variable.SetValue(this, genericValue.strings[diff]);
                            break;
                    }

                    hasVar = true;
                }

                if (!hasVar) Debug.LogError("Generic Value " + genericValue.valueToOverwrite + " is not overwriting a valid variable");
            }
        }
    }

    /// <summary>
    /// Damage comes from the current attack at the current difficulty, and explosions reuse that
    /// same value.
    /// </summary>
    protected override int damage => attack.damage[diff];
    protected override int explosionDamage => damage;

    int diff => (int) DifficultyManager.difficultyLevel;
    
    public enum AttackSelectionType {
        Ordered,
        Random,
        RandomChance
    }
    [System.Serializable]
    public struct Attack
    {
        [Tooltip("This is just used for editor cleanliness")]
        public string attackName;
        public Vector2 chanceForAttack;
        public bool hasWindup;
        public float waitToStartAttack;
        public int[] damage;
        public float[] projectileSpeed;
        public float[] waitBetweenBursts;
        public float[] waitBetweenShots;
        public float[] trackingPercentage;
        public Vector2[] timesToShoot;
        public GenericValue[] genericValues;
        public Transform[] bulletSpawns;
        
        public BulletSpawnMode bulletSpawnMode;
        public float waitToBeginMovingAgain;

        [FMODUnity.EventRef]
        public string primeFireSound, shootSound;
        public string winddownAnimation, windupAnimation, attackAnimation;
        public GameObject projectile;
        public LayerMask mask;

        /// <summary>
        /// The last entry whose valueName matches wins, and a new empty GenericValue is returned
        /// when none match.
        /// </summary>
        GenericValue GetGenericValue(string valueName) {
            GenericValue val = new GenericValue();
            for (int i = 0; i < genericValues.Length; i++) {
                if (genericValues[i].valueName == valueName) val = genericValues[i];
            }
            return val;
        }
    }
    public override void Init() {
        switch (attackSelectionType) {
            case AttackSelectionType.Ordered:
                currentAttackIndex++;
                break;
            case AttackSelectionType.Random:
                // The upper bound is exclusive, so the result is 0 to Length-1. Rolling the
                // current index bumps it by one; with 3 attacks and current 2, a roll of 2 becomes
                // 3, and the setter wraps that to 0.
                int index = Random.Range(0, attacks.Length);
                if (index == currentAttackIndex) index++;
                currentAttackIndex = index;
                break;
            case AttackSelectionType.RandomChance:
                // With int arguments this rolls 0 to 99. Every attack whose inclusive x..y range
                // holds the roll is checked in order, so a later overlap wins. A roll inside no
                // range falls back to attack 0; ranges 0-49 and 50-99 split the roll evenly.
                float attackRoll = Random.Range(0, 100);
                int chosenIndex = 0;
                for (int i = 0; i < attacks.Length; i++) {
                    if (attackRoll >= attacks[i].chanceForAttack.x && attackRoll <= attacks[i].chanceForAttack.y) chosenIndex = i;
                }
                currentAttackIndex = chosenIndex;
                break;
        }
    }
    public override void FinishShootRoutine(bool immediate = false) {
        base.FinishShootRoutine(immediate);
        Init();
    }
}
[System.Serializable]
public class GenericValue {
    public string valueName;
    public string valueToOverwrite;
    public GenericType genType;
    public float[] floats;
    public string[] strings;
    public AnimationCurve[] curves;
    public GameObject[] objects;
    
    

    public enum GenericType
    {
        Float,
        String,
        AnimCurve,
        GameObject,
    }
}
