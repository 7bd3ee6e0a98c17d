/*
 * Draws one laser door whose look is set by the C1L7LaserDoors controller, which writes the
 * warming and flash flags. Each frame, Update does one of three things: while warming, it lerps
 * the material colour toward the controller's warm colour; while flashing, it switches to the
 * flash material; otherwise it holds a fully transparent white. Shared settings are read from the
 * controller on every access. Every enable starts TurnOffFlash, which puts back the normal
 * material and colour after 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C1L7LaserDoor : MonoBehaviour
{
    public C1L7LaserDoors.SequenceSegment partOfSegment;
    private C1L7LaserDoors parent;
    private Color warmColor { get { return parent.warmColor; } }
    private Material flashMaterial { get { return parent.whiteTexture; } }
    private Material normalMaterial { get { return parent.normalTexture; } }
    private float warmSpeed { get { return parent.warmSpeed; } }
    private Renderer rend;
    private Color normalColor;

    public bool flash { get; set; }
    public bool warming { get; set; }

    private void OnEnable()
    {
        // rend is null only on the first enable, so the controller lookup and the colour setup run
        // once.
        if(!rend)
        {
            parent = FindObjectOfType<C1L7LaserDoors>(true);
            rend = GetComponent<Renderer>();
            normalColor = Color.white;
            normalColor.a = 0;
        }
        StartCoroutine(TurnOffFlash());
    }

    IEnumerator TurnOffFlash()
    {
        yield return new WaitForSeconds(0.1f);
        flash = false;
        rend.material = normalMaterial;
        rend.material.color = normalColor;
    }

    private void Update()
    {
        if(warming)
        {
            // The lerp factor is warmSpeed times deltaTime. With the default of 7 at 60 fps, the
            // colour closes about 12% of the gap each frame.
            rend.material.color = Color.Lerp(rend.material.color, warmColor, warmSpeed * Time.deltaTime);
        }
        else
        {
            if(flash)
            {
                if(rend.material != flashMaterial)
                {
                    rend.material = flashMaterial;
                }
            }
            else
            {
                if (rend.material.color != normalColor)
                {
                    rend.material.color = normalColor;
                }
            }
        }
    }

}
