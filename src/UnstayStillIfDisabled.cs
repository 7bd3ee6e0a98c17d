/*
 * Lets the enemy's pathfinder move once the watched object becomes inactive, then turns this
 * component off.
 */
using UnityEngine;
using UnityEngine.AI;

public class UnstayStillIfDisabled : MonoBehaviour
{
    public GameObject checkerObject;
   
    private EnemyPathFinding pFinding;
    
    private void Start() {
        pFinding = GetComponent<EnemyPathFinding>();
    }

    private void Update() {
        if (!checkerObject.activeInHierarchy) {
            enabled = false;
            pFinding.stayStill = false;
        }   
    }
}
