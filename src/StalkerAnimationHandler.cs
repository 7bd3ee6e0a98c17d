/*
 * Forwarding methods: Gib deals 1000 damage to the GibParent. ExtraGib activates a second gib
 * object and pushes each of its rigidbodies, inactive ones included, with a local impulse of 2.5
 * times extraGibVelocity. ChangeProjectile passes to the shoot script.
 */
using UnityEngine;
using FMODUnity;
using UnityEngine.SceneManagement;

public class StalkerAnimationHandler : MonoBehaviour
{
    public GameObject extraGib;
    public GibParent gib;
    public Vector3 extraGibVelocity = new Vector3(1, 2.0f, -0.5f);
    public StalkerShootScript shootScript;

    public void Gib()
    {
        gib.DoDamage(1000);
    }

    public void ExtraGib()
    {
        extraGib.SetActive(true);

        Rigidbody[] rigids = extraGib.transform.GetComponentsInChildren<Rigidbody>(true);

        foreach (Rigidbody r in rigids)
        {
            r.AddRelativeForce(extraGibVelocity * 2.5f, ForceMode.Impulse);
        }
    }

    public void ChangeProjectile()
    {
        shootScript.ChangeProjectile();
    }

}
