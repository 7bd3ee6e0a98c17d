/*
 * Breaks a dead enemy's body into physics pieces. Damage lowers gibHealth and calls Gib once it
 * drops below 1. Gib plays a random gib sound, hides the original sprite, shows piecesParent and
 * starts Explode, which pushes each GibPart's rigidbody with a randomized impulse. When the object
 * is not active in the hierarchy, the explosion waits for Update, which runs only after it becomes
 * active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using FMOD.Studio;
using FMODUnity;

public class GibParent : MonoBehaviour
{
    public int gibHealth = 15;
    public GameObject piecesParent;
    public SpriteRenderer originalSprite;
    [EventRef]
    public string[] gibSounds;
    bool gibbed;

    public GibPart[] gibs;
    AudioSource aud;
    public Color bloodColor;
    Collider _col;
    Collider col { get {
            if (!_col) {
                TryGetComponent(out _col);
            }
            return _col;
        }
    }

    bool gibDelay;
    [HideInInspector]
    public bool isLoading;

    ParticleSystem ps;
    HealthPickup _healthPickup;
    [HideInInspector]
    public HealthPickup healthPickup {
        get {
            if (!_healthPickup) {
                _healthPickup = GetComponentInChildren<HealthPickup>(true);
            }
            return _healthPickup;
        }
    }
    private void Start() {
        // A body that starts with gibHealth at or below zero is gibbed right away, and a body that
        // still has health is taken out of loading mode.
        if (gibHealth <= 0 && !gibbed) {
            Gib();
        }

        if (gibHealth > 0) {
            isLoading = false;
        }
    }
    public void Update() {
        if (gibDelay) {
            gibDelay = false;
            StartCoroutine(Explode());
        }
    }
    public void DoDamage(int damageToTake) {
        gibHealth -= damageToTake;

        if (gibHealth < 1 && !gibbed) {
            Gib();
            gibbed = true;
        }
    }

    public void Gib() {
        if (gibbed) {
            return;
        }
        // During loading, no gib sound plays and any child HealthPickup is destroyed.
        if (!isLoading) {
            RuntimeManager.PlayOneShotAttached(gibSounds[Random.Range(0, gibSounds.Length)], gameObject);
        } else {
            if (GetComponentInChildren<HealthPickup>(true)) {
                Destroy(GetComponentInChildren<HealthPickup>(true).gameObject);
            }
        }
        gibbed = true;

        if (col) {
            col.enabled = false;
        }

        piecesParent.SetActive(true);

        if (originalSprite) {
            originalSprite.enabled = false;
            if (originalSprite.GetComponent<Animator>()) {
                originalSprite.GetComponent<Animator>().speed = 0;
            }
        }
        // Objects not named Gib 2 take on the sprite's rotation, so the pieces come out facing the
        // way the sprite faced.
        if (transform.name != "Gib 2" && originalSprite) {
            transform.rotation = originalSprite.transform.rotation;
        }


        if (gameObject.activeInHierarchy) {
            StartCoroutine(Explode());
        } else {
            gibDelay = true;
        }
    }


    IEnumerator Explode() {
        while (!piecesParent.activeInHierarchy) {
            yield return null;
        }
        // Waiting for the end of the frame lets the newly active pieces settle before forces are
        // applied.
        yield return new WaitForEndOfFrame();
        foreach (GibPart p in gibs) {
            // Impulse in each piece's local space: with the defaults (5, 4, 5) and variance 0.6 to
            // 1, doubled, the push runs from (6, 4.8, 6) to (10, 8, 10).
            p.gib.GetComponent<Rigidbody>().AddRelativeForce(p.explosionForce * Random.Range(p.randomVariance.x, p.randomVariance.y) * 2, ForceMode.Impulse);
        }
        if (col) {
            col.enabled = false;
        }
    }
}

[System.Serializable]
public class GibPart {
    public GameObject gib;
    public Vector3 explosionForce = new Vector3(5, 4, 5);
    public Vector2 randomVariance = new Vector2(0.6f, 1);
}
