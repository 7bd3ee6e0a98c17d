/*
 * Drives a burn particle effect that follows an enemy and damages it every tickTime seconds until
 * it dies. Assigning attachedToStats does all the setup. If the enemy is already burning, it stops
 * these particles instead. Otherwise it marks the enemy as burning and scales the emitter shape
 * and emission rate by the enemy's box modifier.
 */
using UnityEngine;

public class CrematorBurnEffect : MonoBehaviour
{
    public int damage;
    public float tickTime;
    EnemyStats _stats;
    public EnemyStats attachedToStats
    {
        get
        {
            return _stats;
        }
        set
        {
            // Assigning the same enemy again does nothing, so the shape and emission growth is
            // applied only once per enemy.
            if (_stats == value)
            {
                return;
            }
            _stats = value;
            if (value.beingBurned)
            {
                Stop();
                return;
            }
            value.beingBurned = true;
            currentCooloff = tickTime;
            attachedToTransform = value.transform;
            offset = value.burnEffectPositionModifier;
            if (value.burnEffectBoxModifier != Vector3.zero)
            {
                var em = fx.shape;
                em.scale += value.burnEffectBoxModifier;
                var emi = fx.emission;
                // Emission rises by 7.5 per unit of the modifier's length; a modifier of (2, 0, 0)
                // adds 15 to the rate.
                emi.rateOverTimeMultiplier += value.burnEffectBoxModifier.magnitude * 7.5f;
            }
        }
    }

    Transform attachedToTransform;
    Vector3 offset;

    ParticleSystem _fx;

    ParticleSystem fx
    {
        get
        {
            if (_fx == null)
            {
                _fx = GetComponent<ParticleSystem>();
            }
            return _fx;
        }
    }

    float currentCooloff;

    private void Update()
    {
        if (attachedToStats == null || attachedToTransform == null)
        {
            return;
        }
        // The cooldown starts full on attach, so the first damage tick lands tickTime seconds
        // later.
        if (currentCooloff > 0)
        {
            currentCooloff -= Time.deltaTime;
        }
        else
        {
            currentCooloff = tickTime;
            attachedToStats.DoDamage(damage, true, false);
        }
        transform.position = attachedToTransform.position + offset;
        if (attachedToStats.dead)
        {
            Stop();
        }
    }

    public void Stop()
    {
        fx.Stop();
    }
}
