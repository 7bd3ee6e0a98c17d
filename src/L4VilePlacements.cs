/*
 * Checks every quarter second whether all blankChecks objects are active in the hierarchy. It
 * fires eventInvoke when they all become active and backwardsEvent when that stops being true, and
 * invoked keeps each event to one call per change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class L4VilePlacements : MonoBehaviour
{
	public GameObject[] blankChecks;

	public UnityEvent eventInvoke;
	public UnityEvent backwardsEvent;

    private bool invoked;

    private void OnEnable()
    {
		// Each enable starts a new check loop, and Unity stops it when the object is disabled.
		StartCoroutine(CheckRoutine());
    }

    private IEnumerator CheckRoutine()
	{
		while(true)
		{
            yield return new WaitForSeconds(0.25f);

            int activeCount = 0;
            for (int k = 0; k < blankChecks.Length; k++)
            {
                if (blankChecks[k].activeInHierarchy)
                {
                    activeCount++;
                }
            }

            // With an empty array the count 0 meets the length 0, so eventInvoke fires on the
            // first check.
            if (activeCount >= blankChecks.Length)
            {
                if(!invoked)
                {
                    invoked = true;
                    eventInvoke.Invoke();
                    yield return new WaitForEndOfFrame();

                }
            }
            else
            {
                if (invoked)
                {
                    invoked = false;
                    backwardsEvent?.Invoke();
                    yield return new WaitForEndOfFrame();

                }
            }
            yield return null;
        }
    }
}
