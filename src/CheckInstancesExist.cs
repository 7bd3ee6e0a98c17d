/*
 * Fires a UnityEvent once every listed object is null or inactive, or is tagged Enemy and marked
 * dead in EnemyStats. Check runs each frame while checkConstant is set, and can also be called
 * directly. ForcePlay skips the test. The invoked flag makes the event fire only once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CheckInstancesExist : MonoBehaviour
{
    public List<GameObject> objectsToCheck;

    public bool checkConstant;
    public UnityEvent _event;
    private bool invoked;


    void Update()
    {
        if (checkConstant && !invoked)
        {
            Check();
        }
    }

    public void ShouldCheckConstant(bool yes)
    {
        checkConstant = yes;
    }

    public void ForcePlay()
    {
        if (invoked) return;
        Play();
    }

    public void Check()
    {
        if (invoked) return;
        bool checkSuccessful = true;

        foreach(GameObject obj in objectsToCheck)
        {
            if (obj != null)
            {
                if(obj.tag == "Enemy" && !obj.GetComponent<EnemyStats>().dead && obj.activeInHierarchy)
                {
                    checkSuccessful = false;
                }
                if (obj.activeInHierarchy && obj.tag != "Enemy")
                {
                    checkSuccessful = false;
                }
            }
        }

        if (!checkSuccessful) return;

        Play();
    }

    void Play()
    {
        // When the holder is inactive, the event is skipped and invoked stays false, so a later
        // check can still fire it.
        if (!gameObject.activeInHierarchy) return;

        _event.Invoke();

        invoked = true;
    }
}
