/*
 * Shows and edits one input binding on a settings button. Start waits until GameManager.INPUT
 * exists. It then wires the click to GameManager's key or axis rebinding start, chosen by where
 * bind falls in BindType, and fills the label. SetText reads the bound key, or the axis name, from
 * the static InputSetup tables at bindIndex, and uses slotIndex to pick between the two inventory
 * tables. SwitchKey writes a new key into that same slot and refreshes the label. SwitchAxis
 * stores a controller axis name but leaves the label unchanged.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InputBindButton : MonoBehaviour
{
	/// <summary>
	/// Index into the InputSetup key array chosen by bind. Axis binds ignore it.
	/// </summary>
	public int bindIndex;
	public BindType bind;
	/// <summary>
	/// Only 1 or 2 selects an inventory table. With the default -1, a slot bind neither shows nor
	/// stores a key.
	/// </summary>
	public int slotIndex = -1;
	TextMeshProUGUI _text;
	/// <summary>
	/// Finds the first TextMeshProUGUI on this object or its children on first use, and caches it.
	/// </summary>
	public TextMeshProUGUI text
	{ get
		{
			if (_text == null) 
			{ 
				_text = GetComponentInChildren<TextMeshProUGUI>();
			}
			return _text;
		}
	}
	KeyCode[] editing;

	private IEnumerator Start()
	{
		// Loops once per frame until INPUT is set, because SetText and the rebinding calls both
		// read it.
		while (GameManager.INPUT == null)
			yield return null;

		Button button = GetComponent<Button>();

		button.onClick.RemoveAllListeners();

		// Relies on enum order: every key bind is declared at or before lastWeapon and every axis
		// bind after it. A new key type must therefore be added before lastWeapon, or it gets the
		// axis handler.
		if (bind <= BindType.lastWeapon)
		{
			button.onClick.AddListener(() =>
			{
				// GameManager is looked up on each click rather than cached.
				FindObjectOfType<GameManager>().ChangeKeyStart(this);
			});
		}
		else
		{
			button.onClick.AddListener(() =>
			{
				FindObjectOfType<GameManager>().ChangeAxisStart(this);
			});
		}

		SetText();
	}

	public void SetText()
	{
		switch (bind)
		{
			case BindType.forwardsKey:
				// Each key case checks bindIndex against its own array's length, and an index past
				// the end leaves the label unchanged. For example, a two-entry array with
				// bindIndex 2 keeps whatever text was there.
				if (bindIndex <= InputSetup.ForwardKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.ForwardKey[bindIndex].ToString());
				}
				break;
			case BindType.backwardsKey:
				if (bindIndex <= InputSetup.BackwardKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.BackwardKey[bindIndex].ToString());
				}
				break;
			case BindType.leftKey:
				if (bindIndex <= InputSetup.LeftKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.LeftKey[bindIndex].ToString());
				}
				break;
			case BindType.rightKey:
				if (bindIndex <= InputSetup.RightKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.RightKey[bindIndex].ToString());
				}
				break;
			case BindType.shoot:
				if (bindIndex <= InputSetup.ShootKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.ShootKey[bindIndex].ToString());
				}
				break;
			case BindType.melee:
				if (bindIndex <= InputSetup.MeleeKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.MeleeKey[bindIndex].ToString());
				}
				break;
			case BindType.jump:
				if (bindIndex <= InputSetup.JumpKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.JumpKey[bindIndex].ToString());
				}
				break;
			case BindType.dash:
				if (bindIndex <= InputSetup.DashKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.DashKey[bindIndex].ToString());
				}
				break;
			case BindType.walk:
				if (bindIndex <= InputSetup.WalkKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.WalkKey[bindIndex].ToString());
				}
				break;
			case BindType.interact:
				if (bindIndex <= InputSetup.InteractKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.InteractKey[bindIndex].ToString());
				}
				break;
			case BindType.climbUp:
				if (bindIndex <= InputSetup.LadderAscendKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.LadderAscendKey[bindIndex].ToString());
				}
				break;
			case BindType.climbDown:
				if (bindIndex <= InputSetup.LadderDescendKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.LadderDescendKey[bindIndex].ToString());
				}
				break;
			case BindType.slot:
				// slotIndex picks which inventory table is read; any value other than 1 or 2
				// leaves the label as it was.
				if (slotIndex == 1)
				{
					if (bindIndex <= GameManager.INPUT.inventoryBinds.Length - 1)
					{
						text.text = GameManager.INPUT.GetInputString(InputSetup.InventoryBinds[bindIndex].ToString());
					}
				}
				else if (slotIndex == 2)
				{
					if (bindIndex <= GameManager.INPUT.inventoryBinds2.Length - 1)
					{
						text.text = GameManager.INPUT.GetInputString(InputSetup.InventoryBinds2[bindIndex].ToString());
					}
				}

				break;
			case BindType.objectiveToggle:
				if (bindIndex <= InputSetup.ObjectiveToggleKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.ObjectiveToggleKey[bindIndex].ToString());
				}
				break;
			case BindType.showStats:
				if (bindIndex <= InputSetup.ShowStatsKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.ShowStatsKey[bindIndex].ToString());
				}
				break;
			case BindType.pause:
				if (bindIndex <= InputSetup.PauseKey.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.PauseKey[bindIndex].ToString());
				}
				break;
			case BindType.quickSave:
				if (bindIndex <= InputSetup.QuickSave.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.QuickSave[bindIndex].ToString());
				}
				break;
			case BindType.quickLoad:
				if (bindIndex <= InputSetup.QuickLoad.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.QuickLoad[bindIndex].ToString());
				}
				break;
			case BindType.nextWeapon:
				if (bindIndex <= InputSetup.NextWeapon.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.NextWeapon[bindIndex].ToString());
				}
				break;
			case BindType.prevWeapon:
				if (bindIndex <= InputSetup.PrevWeapon.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.PrevWeapon[bindIndex].ToString());
				}
				break;
			case BindType.weaponWheel:
				if (bindIndex <= InputSetup.WeaponWheel.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.WeaponWheel[bindIndex].ToString());
				}
				break;
			case BindType.targetEnemy:
				if (bindIndex <= InputSetup.TargetEnemy.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.TargetEnemy[bindIndex].ToString());
				}
				break;
			case BindType.lastWeapon:
				if (bindIndex <= InputSetup.LastWeapon.Length - 1)
				{
					text.text = GameManager.INPUT.GetInputString(InputSetup.LastWeapon[bindIndex].ToString());
				}
				break;
			// Axis binds show the stored controller axis name directly, without passing it through
			// GetInputString.
			case BindType.forwardAxis:
				text.text = InputSetup.VerticalMovementAxis.controllerAxisName;
				break;
			case BindType.sideAxis:
				text.text = InputSetup.HorizontalMovementAxis.controllerAxisName;
				break;
			case BindType.lookXAxis:
				text.text = InputSetup.XLookAxis.controllerAxisName;
				break;
			case BindType.lookYAxis:
				text.text = InputSetup.YLookAxis.controllerAxisName;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Only the four axis bind types store anything; every other type falls to default and does
	/// nothing. The label is not refreshed here, so callers must call SetText to show the new name.
	/// </summary>
	public void SwitchAxis(string axisName)
	{
		switch (bind)
		{
			case BindType.forwardAxis:
				InputSetup.VerticalMovementAxis.controllerAxisName = axisName;
				break;
			case BindType.sideAxis:
				InputSetup.HorizontalMovementAxis.controllerAxisName = axisName;
				break;
			case BindType.lookXAxis:
				InputSetup.XLookAxis.controllerAxisName = axisName;
				break;
			case BindType.lookYAxis:
				InputSetup.YLookAxis.controllerAxisName = axisName;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Unlike SetText, nothing checks bindIndex: an index outside the array throws
	/// IndexOutOfRangeException before the label refresh. Axis bind types reach default and only
	/// refresh the label.
	/// </summary>
	public void SwitchKey(KeyCode key)
	{
		switch (bind)
		{
			case BindType.forwardsKey:
				InputSetup.ForwardKey[bindIndex] = key;
				break;
			case BindType.backwardsKey:
				InputSetup.BackwardKey[bindIndex] = key;
				break;
			case BindType.leftKey:
				InputSetup.LeftKey[bindIndex] = key;
				break;
			case BindType.rightKey:
				InputSetup.RightKey[bindIndex] = key;
				break;
			case BindType.shoot:
				InputSetup.ShootKey[bindIndex] = key;
				break;
			case BindType.melee:
				InputSetup.MeleeKey[bindIndex] = key;
				break;
			case BindType.jump:
				InputSetup.JumpKey[bindIndex] = key;
				break;
			case BindType.dash:
				InputSetup.DashKey[bindIndex] = key;
				break;
			case BindType.walk:
				InputSetup.WalkKey[bindIndex] = key;
				break;
			case BindType.interact:
				InputSetup.InteractKey[bindIndex] = key;
				break;
			case BindType.climbUp:
				InputSetup.LadderAscendKey[bindIndex] = key;
				break;
			case BindType.climbDown:
				InputSetup.LadderDescendKey[bindIndex] = key;
				break;
			case BindType.slot:
				// Same slotIndex rule as SetText: any other value leaves both inventory tables
				// untouched.
				if (slotIndex == 1)
				{
					InputSetup.InventoryBinds[bindIndex] = key;
				}
				else if (slotIndex == 2)
				{
					InputSetup.InventoryBinds2[bindIndex] = key;
				}
				break;
			case BindType.pause:
				InputSetup.PauseKey[bindIndex] = key;
				break;
			case BindType.showStats:
				InputSetup.ShowStatsKey[bindIndex] = key;
				break;
			case BindType.objectiveToggle:
				InputSetup.ObjectiveToggleKey[bindIndex] = key;
				break;
			case BindType.quickSave:
				InputSetup.QuickSave[bindIndex] = key;
				break;
			case BindType.quickLoad:
				InputSetup.QuickLoad[bindIndex] = key;
				break;
			case BindType.nextWeapon:
				InputSetup.NextWeapon[bindIndex] = key;
				break;
			case BindType.prevWeapon:
				InputSetup.PrevWeapon[bindIndex] = key;
				break;
			case BindType.weaponWheel:
				InputSetup.WeaponWheel[bindIndex] = key;
				break;
			case BindType.targetEnemy:
				InputSetup.TargetEnemy[bindIndex] = key;
				break;
			case BindType.lastWeapon:
				InputSetup.LastWeapon[bindIndex] = key;
				break;
			default:
				break;
		}

		SetText();
	}

	/// <summary>
	/// Declaration order is part of the contract. Start compares bind against lastWeapon, so
	/// forwardsKey through lastWeapon (0 to 22) get the key handler, and the four axis binds (23 to
	/// 26) get the axis handler.
	/// </summary>
	public enum BindType
	{
		forwardsKey,
		backwardsKey,
		rightKey,
		leftKey,
		shoot,
		melee,
		jump,
		dash,
		walk,
		interact,
		climbUp,
		climbDown,
		slot,
		objectiveToggle,
		showStats,
		pause,
		quickSave,
		quickLoad,
		nextWeapon,
		prevWeapon,
		weaponWheel,
		targetEnemy,
		lastWeapon,
		forwardAxis,
		sideAxis,
		lookYAxis,
		lookXAxis
	}
}
