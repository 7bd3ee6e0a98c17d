/*
 * Wakes a group of enemies once a watched object reaches a chosen active state. Awake gathers the
 * enemies, each Update checks the watched object, and the first match calls SurpriseCall on every
 * enemy still alive, then never again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ChaseIfDisabled : MonoBehaviour
{
    public List<EnemyPathFinding> enemies;
    public Transform[] enemyParents;
    public GameObject checkerObject;
    public bool desiredCheckObjectState = true;
    private bool _chase;
    private bool chase {
        get => _chase;
        set {
            _chase = value;
            // The setter only fans out when set to true; Update sets it at most once, so each
            // enemy is called a single time.
            if (!chase) return;
            foreach (EnemyPathFinding enemy in enemies) {
                if (enemy == null) continue;
                if (enemy.es && enemy.es.dead) continue;
                enemy.SurpriseCall();
            }
        }
    }
    

    private void Awake() {
        if (enemyParents.Length == 0) return;
        for (int i = 0; i < enemyParents.Length; i++) {
            // Passing true also collects enemies on inactive children, and they are added to
            // whatever the serialized list already holds.
            foreach (EnemyPathFinding enemy in enemyParents[i].GetComponentsInChildren<EnemyPathFinding>(true)) {
                enemies.Add(enemy);
            }
        }
    }

    private void Update() {
        if (checkerObject.activeInHierarchy != desiredCheckObjectState) return;
        if (chase) return;
        chase = true;
    }
}
