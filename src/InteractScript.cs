/*
 * Runs a UnityEvent when the player enters or leaves the trigger, or, for press objects, presses
 * interact while CanActivate has armed it. Before invoking, a press checks the required keys, the
 * fake flag and the objective count. Each unmet requirement plays an error sound and an optional
 * voice line. On success a key is consumed or objectives are deducted. Every invoke resets a
 * cooldown, and a oneshot object deactivates itself.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InteractScript : MonoBehaviour 
{
	[EventRef] public string noKeySound = "event:/Misc. SFX/Doors/No Key Error";
	[EventRef] public string wontOpenClip = "event:/Player/Caroline/Global/Won't Open";
	public UnityEvent interactEvent;
	/// <summary>
	/// Cooldown that Update counts down; a press is accepted only after it drops below 0.
	/// </summary>
	public float disableTime = 1f;
	public bool needsToBePressed;
	public bool oneshot;
	public int needsObjective;
	public int deductsObjective;
	public bool needsPinkKey;
	public bool needsBlueKey;
	public bool needsGreenKey;
	public bool fake;
	public bool triggerOnExit;
	public bool exit;
	public string interactedText = "Picked Up: ";

	private VoiceManager vm => PlayerReferences.instance.voiceManager;
	private PlayerStats playerStats => PlayerReferences.instance.stats;
	private ObjectiveController objectiveController => PlayerReferences.instance.objectiveController;
	private bool canActivate;
	private float originalDisableTime;
	private VoiceClip noKeyClip;

    private void OnEnable()
	{
		originalDisableTime = disableTime;
		// After re-enabling, a press waits for CanActivate(true) again.
		canActivate = false;
	}

	private void Start()
	{
		noKeyClip = new VoiceClip(vm, wontOpenClip, 5, 100f, 0f);
	}

	void Update ()
	{
		if (GameManager.ShowingTutorial || GameManager.LoadingQuickSave)
			return;
		
		// Needs an armed, pressable object, an expired cooldown, enabled player stats and the
		// interact key.
		if (canActivate && needsToBePressed && disableTime < 0 && playerStats.enabled && InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.InteractKey)))
		{
			// Each unmet requirement plays its own error, so missing two keys plays it twice.
			if (needsBlueKey && !playerStats.blueKey)
			{
                RuntimeManager.PlayOneShot(noKeySound);
                if (GeneralSettings.globalSettings.oneliners)
					noKeyClip.PlayClip(0);
			}
				
			if (needsGreenKey && !playerStats.greenKey)
			{
                RuntimeManager.PlayOneShot(noKeySound);
                if (GeneralSettings.globalSettings.oneliners)
                    noKeyClip.PlayClip(0);
            }
			
			if (needsPinkKey && !playerStats.pinkKey)
			{
                RuntimeManager.PlayOneShot(noKeySound);
                if (GeneralSettings.globalSettings.oneliners)
                    noKeyClip.PlayClip(0);
            }


			if (fake)
			{
                RuntimeManager.PlayOneShot(noKeySound);
                if (GeneralSettings.globalSettings.oneliners)
                    noKeyClip.PlayClip(0);            
            }

			if (objectiveController.objectivesCollected < needsObjective)
			{
                RuntimeManager.PlayOneShot(noKeySound);
                if (GeneralSettings.globalSettings.oneliners)
                    noKeyClip.PlayClip(0);
            }

			// A fake object, or too few objectives, refuses whatever keys are held.
			if (fake || objectiveController.objectivesCollected < needsObjective)
				return;
			
			// With no key needed, it invokes and subtracts deductsObjective from the collected
			// count.
			if (!needsBlueKey && !needsGreenKey && !needsPinkKey && objectiveController.objectivesCollected >= needsObjective)
			{
				InvokeEvent();
				objectiveController.objectivesCollected -= deductsObjective;
			}
				
			// Each required key the player holds invokes the event and is consumed separately.
			// With blue and green required but only blue held, the green error plays, then the
			// event fires once and blue is removed.
			if (needsBlueKey && playerStats.blueKey)
			{
				InvokeEvent();
				playerStats.LoseKey("Blue");
			}				
			
			if (needsGreenKey && playerStats.greenKey)
			{
				InvokeEvent();
				playerStats.LoseKey("Green");
			}
				
			if (needsPinkKey && playerStats.pinkKey)
			{
				InvokeEvent();
				playerStats.LoseKey("Pink");
			}
		}
		
		// The cooldown keeps ticking whether or not the player is in range.
		if (disableTime >= 0)
			disableTime -= Time.deltaTime;
	}
	
	private void OnTriggerEnter(Collider col)
	{
		// Enter compares against the player's transform, while exit matches the "Player" tag.
		if(col.transform == PlayerReferences.instance.playerTransform)
		{
			if(!triggerOnExit)
			{
				if(!needsToBePressed)
				{
					InvokeEvent();
				}
			}
		}
	}

    public void ChangeSprite(Sprite newSprite) => GetComponent<SpriteRenderer>().sprite = newSprite;
	public void ToggleParticleSystem(ParticleSystem ps) => ps.Toggle();
	public void ToggleGameObject(GameObject obj) => obj.ToggleObject();
	

	/// <summary>
	/// Does nothing while the component is disabled. Listener exceptions are logged with the
	/// object's and parent's names instead of propagating, so the cooldown reset and oneshot still
	/// apply.
	/// </summary>
	public void InvokeEvent()
	{
		if (!enabled) return;
		try	
		{
        interactEvent.Invoke();
		} catch(System.Exception ex)
		{
			string hasParent = transform.parent == null ? "Object has no parent" : "With Parent: " + transform.parent.name;
			Debug.LogError("Failed to call invoke event on interact object: " + name + ", " + hasParent + ". Message: " + ex.Message, gameObject);
		}
		disableTime = originalDisableTime;
		if (oneshot)
		{
			gameObject.SetActive(false);
		}


	}
	private void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			if (triggerOnExit)
				if (!needsToBePressed)
					InvokeEvent();
		}
	}

	/// <summary>
	/// For exit objects the armed state also shows or hides the end-game exit prompt.
	/// </summary>
	public void CanActivate(bool yes)
	{
		canActivate = yes;
		if (exit)
			PlayerReferences.instance.endGameManager.ExitUI(canActivate);
	}
}
