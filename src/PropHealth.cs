/*
 * Breakable prop that takes damage through IShootable. Each time health drops past the next
 * threshold in healthLevels, it moves one stage through its sprites, emission maps, sounds and
 * particles. When hitPoints reaches zero it turns on the gib object and fires deathEvent. On save,
 * its total damage and hit count go into slots 3 and 4 of the GenericSerializationClass list; on
 * load they are replayed as one silent Hit.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(GenericSerializationClass))]
public class PropHealth : MonoBehaviour, IShootable
{
    SpriteRenderer spr;
    SpriteChanger sprChanger;
    Collider col;
    GenericSerializationClass generic;

    public int[] healthLevels;
    public Sprite[] hitLevelSprites;
    public Sprite[] hitLevelEmitSprites;

    [FMODUnity.EventRef]
    public string[] hitLevelSounds;

    public int health = 100;
    public int hitPoints = 2;

    int timesHit;
    /// <summary>
    /// totalTimesHit counts threshold crossings over the prop's life and is saved; timesHit sets
    /// how many times the current damage effect plays.
    /// </summary>
    int totalTimesHit;
    int totalDamageTaken;
    int currentHealthLevel;

    public ParticleSystem[] damageEffects;

    public GameObject gib;
    public bool disableCol;

    public UnityEvent deathEvent;

    void Awake()
    {
        spr = GetComponent<SpriteRenderer>();
        sprChanger = GetComponentInChildren<SpriteChanger>();
        col = GetComponent<Collider>();
        generic = GetComponent<GenericSerializationClass>();

        generic.DeserializeDelegate += LoadData;
        generic.SerializeDelegate += SaveData;
    }

    public void LoadData() 
    {
        totalTimesHit = generic.genericAttributes.specialSerialization[4];

        // A silent replay of total damage crosses at most one threshold, so Hit subtracts the
        // saved count from hitPoints all at once to reach the stored stage.
        Hit(generic.genericAttributes.specialSerialization[3], false);
    }
    public void SaveData() 
    {
        generic.genericAttributes.specialSerialization[3] = totalDamageTaken;
        generic.genericAttributes.specialSerialization[4] = totalTimesHit;
    }

    private void OnDestroy()
    {
        generic.DeserializeDelegate -= LoadData;
        generic.SerializeDelegate -= SaveData;
    }

    public void Shot(int damage, Vector3 fromPosition, Transform transform)
    {
        Hit(damage);
    }

    public void Hit(int damageToTake)
    {
        Hit(damageToTake, true);
    }

    public void Hit(int damageToTake, bool playSound = true)
    {
        // Damage is added to the total before the hitPoints check, so hits on an already broken
        // prop still count toward the saved total.
        totalDamageTaken += damageToTake;

        if (hitPoints < 1) { return; }

        health -= damageToTake;

        // The next threshold is healthLevels[currentHealthLevel + 1]. E.g. with levels {100, 50,
        // 0} and health 100, a 60-damage hit leaves 40, crosses 50 and moves one stage.
        if (health < healthLevels[currentHealthLevel + 1])
        {
            if (!playSound)
            {
                hitPoints -= totalTimesHit;

                timesHit += totalTimesHit;
            }
            else
            {
                hitPoints--;

                timesHit++;
                totalTimesHit++;
            }

            // hitPoints indexes the sprite arrays after the decrement, so they need an entry for
            // each remaining count down to 0.
            sprChanger.ChangeEmission(hitLevelEmitSprites[hitPoints].texture);

            sprChanger.ChangeSprite(hitLevelSprites[hitPoints]);

            if (playSound)
            {
                if (hitLevelSounds.Length > hitPoints)
                {
                    FMODUnity.RuntimeManager.PlayOneShotAttached(hitLevelSounds[hitPoints], gameObject);
                }

                for (int i = 0; i < timesHit; i++)
                {
                    damageEffects[currentHealthLevel].Play();
                }
            }

            if (hitPoints <= 0)
            {
                if (!playSound && gib.GetComponent<GibParent>()) { gib.GetComponent<GibParent>().isLoading = true; }

                gib.SetActive(true);

                deathEvent?.Invoke();

                this.enabled = false;

                col.enabled = !disableCol;
            }

            currentHealthLevel++;
        }
    }
}
