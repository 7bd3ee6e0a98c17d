/*
 * Each frame casts a ray from the main camera and manages the crosshair. It tells the
 * InteractScript under the crosshair whether it can activate, switches the sprite between normal,
 * interact and melee, and sets or flashes its color. Melee state arrives through the meleeDetected
 * and meleeColorMode setters, which change targetColor, and Update applies that color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using FMODUnity;

public class PlayerInteract : MonoBehaviour
{
    //References
    public LayerMask interactMask;
	public float range = 1.5f;
    public Image crosshair;
    public Sprite normalCrosshair;
    public Sprite interactCrosshair;
    public Sprite meleeCrosshair;
    public Color normalColor;
    public Color interactColor;
    public Color meleeColor;
    public Color chargedMeleeColor;
    public int _meleeColorMode;

    public bool meleeDetected{
        get { return _meleeDetected; }
        set {
            _meleeDetected = value;
            // Both true and false set targetColor to meleeColor until Update or meleeColorMode
            // changes it.
            crosshair.sprite = value ? meleeCrosshair : normalCrosshair;
            targetColor = meleeColor;
        }
    }
    bool _meleeDetected;
    Transform camTransform;
    RaycastHit hit;
    InteractScript lastInteract;
    InteractScript interact;
    [SerializeField]
    Color targetColor;
    public float colorPong;

    public int meleeColorMode {
        get { return _meleeColorMode; }
        set {
            // Assigning the same mode again is ignored, so it never resets targetColor.
            if (meleeColorMode == value) //ASSERT
                return;

            _meleeColorMode = value;
            switch (value) {
                case 0:
                    targetColor = normalColor;
                    break;
                case 1://melee target found, either charge or not
                        targetColor = meleeColor;
                    break;
                case 2://freeze the crosshair in melee 
                    // Mode 2 changes the color only while a melee target is detected; otherwise
                    // the previous targetColor stays.
                    if (meleeDetected) 
                        targetColor = meleeColor;
                    break;
            }
        }
    }

    // Use this for initialization
    void Start () {
        // Camera.main is read once, so the ray keeps following that camera even if the main camera
        // changes later.
        camTransform = Camera.main.transform;
    }
	
	// Update is called once per frame
	void Update () {
        if (meleeColorMode == 2) {
            // PingPong over 0.5 rises from 0 to 0.5 and back each second. For half of each second
            // the crosshair eases toward targetColor, and for the other half toward
            // chargedMeleeColor.
            colorPong = Mathf.PingPong(Time.time, .5f);
            crosshair.color = Color.Lerp(crosshair.color, colorPong >= .25 ? targetColor : chargedMeleeColor, 25f * Time.deltaTime);
        }
        else if(crosshair.color != targetColor)
            crosshair.color = targetColor;


        // The ray stops at range along the camera's forward axis, and because of
        // QueryTriggerInteraction.Collide it also hits trigger colliders in interactMask.
        if (Physics.Raycast(camTransform.position, camTransform.forward, out hit, range, interactMask, QueryTriggerInteraction.Collide))
        {
            if (hit.collider.CompareTag("Interactable"))
            {
                // The old target is turned off only when the player looks at another one.
                if (hit.collider.GetComponent<InteractScript>() != lastInteract)
                {
                    if (lastInteract)
                        lastInteract.CanActivate(false);
                }
                lastInteract = hit.collider.GetComponent<InteractScript>();
                if (lastInteract)
                    lastInteract.CanActivate(true);

                // This might seem useless, but it's used to ensure the interact variable is only null when there's
                // no interactable in sight
                if (interact != lastInteract)
                    interact = lastInteract;

                // Melee takes priority: the interact crosshair shows only for targets that need a
                // press, and only while no melee target is detected.
                if (interact && interact.needsToBePressed && !meleeDetected)
                {
                    crosshair.sprite = interactCrosshair;
                    targetColor = interactColor;
                }
            }
            else
            {
                if (lastInteract)
                {
                    // lastInteract is kept rather than cleared, so it is switched off again on
                    // each frame this branch runs while it is active.
                    if(lastInteract.gameObject.activeInHierarchy)
                        lastInteract.CanActivate(false);
                    if (!meleeDetected)
                    {
                        crosshair.sprite = normalCrosshair;
                        // Outside mode 0, a melee color that was already chosen is kept.
                        if(meleeColorMode == 0)
                            targetColor = normalColor;
                    }
                }
            }
        }
        else
        {
            if (lastInteract && lastInteract.gameObject.activeInHierarchy)
            {
                lastInteract.CanActivate(false);
                if(!meleeDetected)
                {
                    crosshair.sprite = normalCrosshair;
                    targetColor = normalColor;
                }
            }
            else if (!meleeDetected)
            {
                // With no previous target, or one that is now inactive, only the crosshair is
                // reset.
                crosshair.sprite = normalCrosshair;
                targetColor = normalColor;
            }
        }
    }
}
