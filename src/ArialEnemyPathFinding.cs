/*
 * Flies an enemy with a CharacterController toward the player, steering straight at the player
 * while any vision line reaches them and otherwise following a node path taken from the scene's
 * ArialPathMaster. A coroutine refreshes that path every two seconds, but only once both this
 * enemy's node and the player's node exist and have links. Update re-picks the current node every
 * frame, bends the heading away from obstacles above or below and by floor and ceiling distance,
 * smooths it, and adds a vertical bob read from an animation curve.
 */
using System.Collections;
using System.Collections.Generic;
using static ExtensionMethods;
using UnityEngine;

public class ArialEnemyPathFinding : EnemyPathFinding {

    /// <summary>
    /// Length of the downward ray in Update; the floor and ceiling correction only runs when ground
    /// lies within this distance.
    /// </summary>
    public float optimalHeight = 8;
    /// <summary>
    /// Length of the upward ray, which is cast from 1.5 units above the body.
    /// </summary>
    public float cielingOffset = 4;
    public float playerOffsetClamp = 3;
    /// <summary>
    /// Lerp rate per second for the heading; at 7 and 60 frames per second, each frame moves
    /// realDir about 12% of the way toward the new direction.
    /// </summary>
    public float looseness = 7;
    public AnimationCurve idleBobMovement;
    public float bobSpeed = 1;
    public float bobMultiplier = 1;

    public ArialPathMaster.ArialPathNode currentNode;

    /// <summary>
    /// Offsets from the body that vision tests cast from; vision holds as soon as any one of them
    /// reaches the player.
    /// </summary>
    Vector3[] checkPositions = {Vector3.right, Vector3.left, Vector3.zero, Vector3.up * 0.5f ,Vector3.up, Vector3.up * 1.5f};

    /// <summary>
    /// Index 0 is the player's node and the last entry is this enemy's node, so the next node to
    /// fly toward is the second-to-last one.
    /// </summary>
    public ArialPathMaster.ArialPathNode[] path;

    ArialPathMaster master;

    EnemyStats es;
    CharacterController controller;
    Animator anim;

    Vector3 dir, realDir, bobVec;
    private void Start() {
        TryGetComponent(out es);
        anim = GetComponentInChildren<Animator>();
        
        controller = GetComponent<CharacterController>();
        master = FindObjectOfType<ArialPathMaster>();
        speed = es.balance.balance.speed;

        StartCoroutine(FindPath());
    }

    private void OnDrawGizmos() {
    }

    ArialPathMaster.ArialPathNode nodeOnPlayer {
        get => master.nodeOnPlayer;
    }

    /// <summary>
    /// Waits until both ends of the path are known and linked, because GetPathToPlayer walks
    /// neighbour links from the player's node and would find none otherwise.
    /// </summary>
    IEnumerator FindPath() {
        while (currentNode == null) yield return null;
        while (currentNode.otherNodes.Count == 0) yield return null;

        while(nodeOnPlayer == null) yield return null;
        while(nodeOnPlayer.otherNodes.Count == 0) yield return null;


        while (true) {
            // Recomputes only when the path is empty or either endpoint has moved to a different
            // node; otherwise the old path is kept for another two seconds.
            if (path.Length == 0 || path[path.Length - 1] != currentNode || path[0] != nodeOnPlayer) {
                path = master.GetPathToPlayer(currentNode);
            }
            yield return new WaitForSeconds(2);
        }
    }

    protected override void Update() {
        // Re-chosen every frame, so the path endpoint check in FindPath sees the latest node.
        currentNode = master.GetClosestNodeOnTransform(transform);
        hasVisionOnPlayer = HasVisionOnPlayer();

        // Starts the chase once, from idle, the first time the player is seen while not eldritch
        // walking.
        if (status == Status.Idle && !pStats.eldritchWalking && hasVisionOnPlayer && !spotted) {
            anim.SetBool("Chase", true);
            SurpriseCall();
        }

        // Every step below runs only while chasing.
        if (status != Status.ChasePlayer) return;

        if (attackScript && !attackScript.enabled) attackScript.enabled = true;

        if (hasVisionOnPlayer) {
            if (Vector3.Distance(transform.position, player.position) > stoppingDistance) {
                dir = player.position.ZeroY() - transform.position.ZeroY();
            } else {
                dir = Vector3.zero;
            }
        } else {
            // Without vision, dir keeps its last value when this enemy already shares the player's
            // node or the path has one entry.
            if (currentNode != master.nodeOnPlayer && path.Length > 1) {
                // Heads for the next node on the path if the straight line to it is clear;
                // otherwise it returns to its own closest node first.
                if (!Physics.Linecast(transform.position, path[path.Length - 2].position, 1)) {
                    dir = path[path.Length - 2].position - transform.position;
                } else {
                    dir = path[path.Length -1 ].position - transform.position;
                }
            }
        }

        // Sphere casts 1.5 units along dir from the top and bottom of the controller; a hit only
        // at the top pushes the heading down by 5, and a hit only at the bottom lifts it by 1.
        bool checkAbove = Physics.SphereCast(transform.position + Vector3.up * controller.height, 0.5f, dir, out _, 1.5f, 1);
        bool checkBelow = Physics.SphereCast(transform.position, 0.5f, dir, out _, 1.5f, 1);

        if (checkAbove && !checkBelow) {
            dir.y -= 5;
        }

        if (!checkAbove && checkBelow) {
            dir.y += 1;
        }

        if (hasVisionOnPlayer) {
            // With the floor within optimalHeight, a ceiling hit adds twice the floor-to-ceiling
            // offset, for example floor y 0 and ceiling y 4 add -8 to y; with no ceiling hit, y
            // rises by 3.
            if(Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, optimalHeight, 1 | 1<<15)) {
                if (Physics.Raycast(transform.position + Vector3.up * 1.5f, Vector3.up, out RaycastHit hit2, cielingOffset, 1 | 1<<15)) {
                    dir += (hit.point - hit2.point)* 2;
                } else {
                    dir.y += 3;
                }
            }
        }

        // dir is normalized before smoothing, so the distance to the target never changes the
        // speed.
        realDir = Vector3.Lerp(realDir, dir.normalized, looseness * Time.deltaTime);

        // The bob is added on top of the steering and still applies when dir is zero.
        bobVec.y = idleBobMovement.Evaluate(curveEval) * bobMultiplier;

        controller.Move(realDir * speed * Time.deltaTime + bobVec * Time.deltaTime);

        // Loops curveEval from 0 to the time of the curve's last key, scaled by bobSpeed.
        if (curveEval < idleBobMovement.keys[idleBobMovement.length - 1].time) {
            curveEval += Time.deltaTime * bobSpeed;
        } else {
            curveEval = 0;
        }

    }

    float curveEval = 0;

    /// <summary>
    /// Casts a line from each check offset to the player and counts only a first hit tagged Player;
    /// the result is also stored in hasVisionOnPlayer.
    /// </summary>
    protected override bool HasVisionOnPlayer() {
        bool seesPlayer = false;

        for (int i = 0; i < checkPositions.Length; i++) {

            if (Physics.Linecast(transform.position + checkPositions[i], player.position, out RaycastHit hit, 1 | 1 << 9)) {
                    if (hit.transform.CompareTag("Player")) {
                        seesPlayer = true;
                        break;
                    } else {
                        seesPlayer = false;
                    }
                } else {
                    seesPlayer = false;
                }

        }

        hasVisionOnPlayer = seesPlayer;
        return hasVisionOnPlayer;
    }
}
