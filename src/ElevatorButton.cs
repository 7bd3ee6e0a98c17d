/*
 * Shows a door's state on one material slot by shifting its texture vertically: offset 0 for
 * neutral, a third for a closed door and two thirds for an open one.
 */
using UnityEngine;

public class ElevatorButton : MonoBehaviour
{
    public int materialIndex;
    public Door doorScript;

    private Material mat;
    private bool open { get { return doorScript.open; } }
    private void Start() {
        mat = GetComponent<Renderer>().materials[materialIndex];
    }
    public void Neutral() {
        mat.mainTextureOffset = new Vector2(0, 0);
    }
    public void Switch() {
        float yPos = 0;
        if (!open) {
            yPos = 0.333f;
        } else {
            yPos = 0.666f;
        }
        mat.mainTextureOffset = new Vector2(0, yPos);
    }
}
