/*
 * Moves a puzzle piece between a fixed set of local slots. Start records the slot nearest the
 * piece. Each GetTarget call picks the farthest slot not blocked by a line cast, keeping the
 * piece's current height, and Update glides the piece there at 7 units per second. When the chosen
 * slot differs from the last one, the direction flips, which swaps the material, reverses the
 * search order and shows the matching one of two interact objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C2L4PuzzlePiece : MonoBehaviour
{
    public Vector3[] possiblePositions;
    public GameObject[] interacts;
    public Material[] materials;

    private int _direction = 0;
    private int direction
    {
        get { return _direction; }
        set
        {
            _direction = value;
            // materials needs an entry for both directions, 0 and 1.
            rend.material = materials[direction];
        }
    }

    [HideInInspector] public Vector3 targetPos;
    private int currentPositionIndex;

    private Renderer rend;
    private GenericSerializationClass generic;
    private IEnumerator Start() {
        rend = GetComponent<Renderer>();
        generic = GetComponent<GenericSerializationClass>();

        yield return new WaitForEndOfFrame();

        targetPos = transform.localPosition;
        // Finds the nearest slot; possiblePositions are local targets, so the local position is
        // compared.
        float minDist = 999f;
        for (int i = 0; i < possiblePositions.Length; i++) {
            float dist = Vector3.Distance(possiblePositions[i], transform.localPosition); 
            if (dist < minDist) {
                currentPositionIndex = i;
                minDist = dist;
            }
        }
    }
    private void Update() {
        // A zero target counts as no target, so the piece stays where it is.
        if (targetPos == Vector3.zero) return;
        if (transform.localPosition != targetPos)
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, 7f * Time.deltaTime);
    }
    public void GetTarget() {
        targetPos = GetNewTarget();
    }
    private Vector3 GetNewTarget() {
        Vector3 target = Vector3.zero;
        int startIndex = currentPositionIndex;
        for (int i = 0; i < possiblePositions.Length; i++) {
            // Direction 0 scans from the first slot to the last and direction 1 from the last to
            // the first; when distances are equal, the slot scanned later wins.
            int ind = direction == 0 ? i : possiblePositions.Length - 1 - i;
            // Skips any slot blocked by geometry on layer 0, using a ray cast from half a unit
            // below the piece to the slot, taken from the parent's space into the world.
            Vector3 slot = transform.parent ? transform.parent.TransformPoint(possiblePositions[ind]) : possiblePositions[ind];
            if (Physics.Linecast(transform.position - (Vector3.up * 0.5f), slot, 1)) continue;
            // A slot replaces the pick when it is at least as far away, so the result is the
            // farthest clear slot: a piece on slot 0 of three slots in a line goes to slot 2.
            if (target == Vector3.zero || (Vector3.Distance(target, transform.localPosition) <= Vector3.Distance(possiblePositions[ind], transform.localPosition))) {
                target = possiblePositions[ind];
                currentPositionIndex = ind;
            }
        }

        if (startIndex != currentPositionIndex)
            direction = (direction == 1) ? 0 : 1;

        for (int i = 0; i < 2; i++) {
            interacts[i].SetActive(i == direction);
        }
        // Keeping the current height means a y raised by the manager is not undone by a move.
        target.y = transform.localPosition.y;
        return target;
    }
}
