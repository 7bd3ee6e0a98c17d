/*
 * Invokes eventInvoke once the assigned scientist is dead, then disables itself to stop checking.
 */
using UnityEngine;
using UnityEngine.Events;

public class WhenScientistsAreDead : MonoBehaviour
{
    public Scientist scientist;
    public UnityEvent eventInvoke;

    void Update()
    {
        if (scientist.dead)
        {
            eventInvoke.Invoke();
            enabled = false;
        }
    }
}
