/*
 * Eases the menu graphics toward a clamped position driven by the mouse, and calls
 * GameManager.ToggleCursor(true) on Start.
 */
using UnityEngine;

public class ParallaxMenu : MonoBehaviour
{
    public Transform menuGraphics;
    public Vector2 maxParalax;
    public Vector2 minParalax;

    public float paralaxMultiplier = .25f;
    
    public Vector3 offset = new Vector3(.5f, .5f, -.5728672f);
    
    Vector3 newPos;

    void Update()
    {
        float x = Input.mousePosition.x / Screen.width;
        float y= Input.mousePosition.y / Screen.height;
        
        
        Vector3 pos = new Vector3(x,y,0);
        // Mouse coordinates run 0–1 across the screen. With multiplier 0.25 and offset 0.5, a
        // centred mouse gives 0.625 before the clamp.
        float xPos = Mathf.Clamp((pos.x*paralaxMultiplier)+offset.x, minParalax.x, maxParalax.x);
        float yPos = Mathf.Clamp((pos.y*paralaxMultiplier)+offset.y, minParalax.y, maxParalax.y);
        
        newPos = new Vector3(xPos, yPos, offset.z);

        // Each frame closes 4·deltaTime of the remaining gap, so the motion slows near the target.
        menuGraphics.localPosition = Vector3.Lerp(menuGraphics.localPosition, newPos, 4 * Time.deltaTime);
    }

    void Start()
    {
        GameManager.ToggleCursor(true);
    }
}
