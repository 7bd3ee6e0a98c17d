/*
 * A shootable screen that ignores hits while disabled; on death it plays breakSound and tells the
 * boss sequence it was destroyed.
 */
using UnityEngine;
using FMODUnity;
public class L7BossScreen : GenericShootable, IShootable
{
    [EventRef]
    public string breakSound;
    public BossSequenceScript bossSequenceScript;
    public void Shot(int damage, Vector3 fromPosition, Transform transform)
    {
        if (!enabled)
        {
            return;
        }
        base.Shot(damage, fromPosition, transform);
    }
    public override void Die()
    {
        base.Die();
        RuntimeManager.PlayOneShot(breakSound);
        bossSequenceScript.DestroyScreen();
    }
}
