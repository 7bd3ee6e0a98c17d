/*
 * Marks a ground target that DoDestroy detonates: it arms the explosion with damage for the
 * current difficulty, freezes the child animators, swaps both sprites, and destroys the reticle
 * 0.1 s later.
 */
using UnityEngine;

public class TrackingReticle : MonoBehaviour
{
    public EnemyExplosionScript explosion;
    public Sprite destroyedSprite;
    public Sprite destroyedSpriteSquare;
    public int[] damage;

    public SpriteRenderer groundRend;
    public SpriteRenderer squareRend;

    Animator[] anims;

    void Start() {
        anims = GetComponentsInChildren<Animator>();
    }

    public void DoDestroy() {
        explosion.SetVars(BossManager.bossTransform, damage[(int)DifficultyManager.difficultyLevel], explosion.radius);
        foreach (var item in anims) {
            item.enabled = false;
        }
        squareRend.sprite = destroyedSpriteSquare;
        groundRend.sprite = destroyedSprite;
        Destroy(gameObject, 0.1f);
        // The explosion is detached before activation, so it survives the reticle's destruction.
        explosion.transform.SetParent(null);
        explosion.gameObject.SetActive(true);
    }
}
