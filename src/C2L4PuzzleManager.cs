/*
 * Holds a saved puzzle phase and passes the next steps on to the elevator. Phase 1 raises every
 * puzzle piece to pieceTargetYEnabled, blocks saving and sets the elevator to phase 2, while phase
 * 2 allows saving again and sets the elevator to phase 3. Start waits for the end of the frame
 * before restoring the phase, so the elevator's Start, which assigns its own save reference, has
 * already run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C2L4PuzzleManager : MonoBehaviour
{
    public float pieceTargetYEnabled;

    public C2L4PuzzlePiece[] puzzlePieces;

    private int _phase = 0;
    public int phase
    {
        get { return _phase; }
        set
        {
            _phase = value;
            generic.genericAttributes.specialSerialization[0] = phase;
            switch (phase) {
                case 1:
                    EnablePuzzle();
                    break;
                case 2:
                    PlayerReferences.instance.playerSaveBeaconSpawn.canSave = true;
                    FindObjectOfType<C2L4PuzzleElevator>().phase = 3;
                    break;
            }
        }
    }
    private GenericSerializationClass generic;
    private IEnumerator Start() {
        generic = GetComponent<GenericSerializationClass>();
        yield return new WaitForEndOfFrame();
        phase = generic.genericAttributes.specialSerialization[0];
    }
    public void EnablePuzzle() {
        foreach (C2L4PuzzlePiece piece in puzzlePieces) {
            // Only the height of each piece's target changes; the piece's own Update then moves it
            // there.
            piece.targetPos.y = pieceTargetYEnabled;
        }
        PlayerReferences.instance.playerSaveBeaconSpawn.canSave = false;
        FindObjectOfType<C2L4PuzzleElevator>().phase = 2;
    }
}
