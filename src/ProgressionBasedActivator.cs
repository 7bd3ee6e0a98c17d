/*
 * After the first frame ends, activates every direct child if GameManager's progression equals
 * neededProgression (with onlyOnProgression) or is at least neededProgression (without it).
 * Otherwise the children are left as they are.
 */
using System.Collections;
using UnityEngine;

public class ProgressionBasedActivator : MonoBehaviour
{
    public StoryProgression neededProgression;
    public bool onlyOnProgression;

    bool progressionMet => onlyOnProgression ? GameManager.progression == neededProgression : GameManager.progression >= neededProgression;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        if (progressionMet)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
