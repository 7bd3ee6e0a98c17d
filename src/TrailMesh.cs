/*
 * Grows the object's local scale toward a normal target while destroy is false. Once destroy is
 * set, it shrinks the scale toward a destroyed target and destroys the object when that target is
 * reached. Start may replace the grow speed with a per-difficulty value.
 */
using Object = UnityEngine.Object;

using UnityEngine;

public class TrailMesh : MonoBehaviour {


    [Header ("Normal Stats")]
    public float scaleSpeedNormal = 12f;
    public Vector3 desiredScaleNormal = new Vector3(1f, 1f, 1f);

    [Header ("Destroyed Stats")]
    public float scaleSpeedDestroyed = 7f;
    public Vector3 desiredScaleDestroyed = new Vector3(1f, 0f, 1f);
    public float[] scaleSpeedNormalDiffModifiers;

    public bool destroy { get; set; }

    void Start() {
        if (scaleSpeedNormalDiffModifiers == null)
            return;
        if (scaleSpeedNormalDiffModifiers.Length == 0)
            return;

        // Levels beyond the array use its last entry, so a single entry serves every difficulty.
        if ((int)DifficultyManager.difficultyLevel < scaleSpeedNormalDiffModifiers.Length) {
            scaleSpeedNormal = scaleSpeedNormalDiffModifiers[(int)DifficultyManager.difficultyLevel];
        } else {
            if (scaleSpeedNormalDiffModifiers.Length != 0)
                scaleSpeedNormal = scaleSpeedNormalDiffModifiers[scaleSpeedNormalDiffModifiers.Length - 1];
        }
    }

    private void Update() {
        if(!destroy) {
            if(transform.localScale != desiredScaleNormal) {
                transform.localScale = Vector3.MoveTowards(transform.localScale, desiredScaleNormal, scaleSpeedNormal * Time.deltaTime);
            }
            return;
        }

        if(transform.localScale != desiredScaleDestroyed) {
            transform.localScale = Vector3.MoveTowards(transform.localScale, desiredScaleDestroyed, scaleSpeedDestroyed * Time.deltaTime);
        } else {
            // MoveTowards lands exactly on the target, so this branch is reached: shrinking y from
            // 1 to 0 at 7 per second takes about 0.14 s.
            Object.Destroy(gameObject);
        }
    }
}
