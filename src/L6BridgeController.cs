/*
 * Reveals bridge pieces one at a time as the player moves along z. Once the player is within 3
 * units of the current piece, or past it, the next piece is activated and its Animation played,
 * stopping at the last piece.
 */
using UnityEngine;

public class L6BridgeController : MonoBehaviour
{
    public Transform[] bridgePieces;
    public int currentIndex;
    private Animation[] clips;
    private Transform playerT { get { return PlayerReferences.instance.playerTransform; } }

    /// <summary>
    /// Positive while the current piece is ahead of the player on world z.
    /// </summary>
    private float distance { get { return bridgePieces[currentIndex].position.z - playerT.position.z; } }

    private void Start() {
        clips = new Animation[bridgePieces.Length];
        // clips is indexed like bridgePieces, so each piece needs an Animation component.
        for (int i = 0; i < clips.Length; i++) {
            clips[i] = bridgePieces[i].GetComponent<Animation>();
        }
    }
    private void Update() {
        if (distance < 3 && currentIndex < bridgePieces.Length - 1)
            IterateIndex();
    }
    void IterateIndex() {
        currentIndex++;
        bridgePieces[currentIndex].gameObject.SetActive(true);
        clips[currentIndex].Play();
    }
}
