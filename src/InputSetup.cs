/*
 * Turns configurable key bindings into a static input layer where the mouse wheel and the ends of
 * joystick axes can be polled like ordinary KeyCodes. A serialized instance holds the editable
 * bind arrays and axis settings. PingChange copies those arrays into the static fields and the
 * movement Axis objects, then sets the controller layout, which refreshes the UI, applies axis
 * config and saves. Update must run each frame so the JoyAxis states are current before GetKey,
 * GetKeyDown, GetKeyUp and IsKey read them for Joystick8Button codes, while the wheel maps to
 * Mouse5 for down and Mouse6 for up. The inputStrings table turns KeyCode names into labels for
 * the UI strings built at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Serializable lets Unity store the instance fields (bind arrays, axis names, axis config and
/// layout) as part of whatever object holds an InputSetup.
/// </summary>
[System.Serializable]
public class InputSetup
{
    /// Default User Binds
    public KeyCode[] forwardKey, backwardKey, rightKey, leftKey, shootKey, meleeKey, jumpKey, dashKey, walkKey, interactKey;
    /// <summary>
    /// Each field is a list of alternative binds, any of which can trigger the action;
    /// UpdateControllerDefaults overwrites slot 1 of most of these arrays with controller defaults,
    /// so those arrays need at least two entries.
    /// </summary>
    public KeyCode[] inventoryBinds, inventoryBinds2, ladderAscendKey, ladderDescendKey, pauseKey, quickSave, quickLoad, objectiveToggleKey, showStatsKey, nextWeapon, prevWeapon, targetEnemy, weaponWheel, lastWeapon;
    /// Controller Axis Mapping. If you want a new mapping, you must edit these names.
    public string controllerVerAxisName, controllerHorAxisName, controllerXAxisName, controllerYAxisName, controllerDpadVerName, controllerDpadHorName;
    /// List of possible JoyAxis's and JoyAxis' values(sends KeyCode bind based on axis position)
    public static JoyAxis[] joyAxis =
    {
        new JoyAxis("JAxis 1", KeyCode.Joystick8Button0, KeyCode.Joystick8Button1),
        new JoyAxis("JAxis 2", KeyCode.Joystick8Button2, KeyCode.Joystick8Button3),
        new JoyAxis("JAxis 3", KeyCode.Joystick8Button4, KeyCode.Joystick8Button5),
        new JoyAxis("JAxis 4", KeyCode.Joystick8Button6, KeyCode.Joystick8Button7),
        new JoyAxis("JAxis 5", KeyCode.Joystick8Button8, KeyCode.Joystick8Button9),
        new JoyAxis("JAxis 6", KeyCode.Joystick8Button10, KeyCode.Joystick8Button11),
        new JoyAxis("JAxis 7", KeyCode.Joystick8Button12, KeyCode.Joystick8Button13),
        new JoyAxis("JAxis 8", KeyCode.Joystick8Button14, KeyCode.Joystick8Button15),
        new JoyAxis("JAxis 9", KeyCode.Joystick8Button16, KeyCode.Joystick8Button17),
        new JoyAxis("JAxis 10", KeyCode.Joystick8Button18, KeyCode.Joystick8Button19),
        new JoyAxis("JAxis 11", KeyCode.Joystick7Button0, KeyCode.Joystick7Button1),
        new JoyAxis("JAxis 12", KeyCode.Joystick7Button2, KeyCode.Joystick7Button3),
    };

    /// Axis to store current controller/keyboard movement/look input status
    public static Axis VerticalMovementAxis = new Axis();
    /// <summary>
    /// PingChange gives the vertical axis the forward and backward binds as its positive and
    /// negative keys, and the horizontal axis the right and left binds; the look axes get no key
    /// lists here, and all four are read through horAxis, verAxis, xLookAxis and yLookAxis.
    /// </summary>
    public static Axis HorizontalMovementAxis = new Axis();
    public static Axis XLookAxis = new Axis();
    public static Axis YLookAxis = new Axis();

    /// Current binds, plus controller layout
    public static KeyCode[] ForwardKey, BackwardKey, RightKey, LeftKey, ShootKey, MeleeKey, JumpKey,
    DashKey, WalkKey, InteractKey, InventoryBinds, InventoryBinds2, LadderAscendKey, LadderDescendKey,
    PauseKey, QuickSave, QuickLoad, ObjectiveToggleKey, ShowStatsKey, NextWeapon, PrevWeapon, TargetEnemy, WeaponWheel, LastWeapon;
    /// <summary>
    /// Public backing field, so a direct write skips the wrapping, UI refresh, axis config and save
    /// done by the property setter.
    /// </summary>
    public static int _currentControllerLayout;

    /// <summary>
    /// Wraps out-of-range values instead of rejecting them, so stepping past either end cycles the
    /// layout. With four layout options, setting 4 gives 0 and setting -1 gives 3.
    /// </summary>
    public static int CurrentControllerLayout
    {
        get
        {
            return _currentControllerLayout;
        }
        // Needs GameManager.instance and GameManager.INPUT to exist, since every assignment reads
        // the layout options and writes the shared instance.
        set
        {
            //Bounds confirmation
            if (value >= GameManager.instance.controllerLayoutOptions.Length)
            {
                value = 0;
            }
            if (value < 0)
            {
                value = GameManager.instance.controllerLayoutOptions.Length - 1;
            }
            _currentControllerLayout = value;

            // Set before ApplySavedAxisConfig is called below, so choosing layout 0 always has
            // slot 2 of the saved axis config switched on when that call runs.
            if (value == 0)
                GameManager.INPUT.savedAxisConfig[2] = true;

            //Sets controller layout, sets current/saved axis configs, updates visual, then saves
            GameManager.INPUT.controllerLayout = value;
            // Runs after both the static field and GameManager.INPUT.controllerLayout hold the new
            // value.
            GameManager.instance.UpdateControllerUI();
            GameManager.ApplySavedAxisConfig();
            // Stores the already wrapped value, so the saved layout is always within the option
            // count that existed when it was set.
            PlayerPrefs.SetInt("Controller Layout", value);
        }
    }

    ///Dictionary for converting KeyCode's to readable strings for displaying on UI
    public static InputConversion[] inputStrings =
    {
        (new InputConversion("None", "Unbound")),

        (new InputConversion("Backspace", "Backspace")),
        (new InputConversion("Delete", "Del")),
        (new InputConversion("Tab", "Tab")),
        (new InputConversion("Clear", "Clear")),
        (new InputConversion("Return", "Enter")),
        (new InputConversion("Pause", "Pause")),
        (new InputConversion("Escape", "ESC")),
        (new InputConversion("Space", "Space Bar")),

        (new InputConversion("Keypad0", "Num 0")),
        (new InputConversion("Keypad1", "Num 1")),
        (new InputConversion("Keypad2", "Num 2")),
        (new InputConversion("Keypad3", "Num 3")),
        (new InputConversion("Keypad4", "Num 4")),
        (new InputConversion("Keypad5", "Num 5")),
        (new InputConversion("Keypad6", "Num 6")),
        (new InputConversion("Keypad7", "Num 7")),
        (new InputConversion("Keypad8", "Num 8")),
        (new InputConversion("Keypad9", "Num 9")),
        (new InputConversion("KeypadPeriod", "Keypad .")),
        (new InputConversion("KeypadDivide", "Keypad /")),
        (new InputConversion("KeypadMultiply", "Keypad *")),
        (new InputConversion("KeypadMinus", "Keypad -")),
        (new InputConversion("KeypadPlus", "Keypad +")),
        (new InputConversion("KeypadEnter", "Keypad Enter")),
        (new InputConversion("KeypadEquals", "Keypad =")),

        (new InputConversion("UpArrow", "Up")),
        (new InputConversion("DownArrow", "Down")),
        (new InputConversion("RightArrow", "Right")),
        (new InputConversion("LeftArrow", "Left")),
        (new InputConversion("UpArrow", "Up")),
        (new InputConversion("Insert", "Insert")),
        (new InputConversion("Home", "Home")),
        (new InputConversion("End", "End")),
        (new InputConversion("PageUp", "Page Up")),
        (new InputConversion("PageDown", "Page Down")),

        (new InputConversion("F1", "F1")),
        (new InputConversion("F2", "F2")),
        (new InputConversion("F3", "F3")),
        (new InputConversion("F4", "F4")),
        (new InputConversion("F5", "F5")),
        (new InputConversion("F6", "F6")),
        (new InputConversion("F7", "F7")),
        (new InputConversion("F8", "F8")),
        (new InputConversion("F9", "F9")),
        (new InputConversion("F10", "F10")),
        (new InputConversion("F11", "F11")),
        (new InputConversion("F12", "F12")),
        (new InputConversion("F13", "F13")),
        (new InputConversion("F14", "F14")),
        (new InputConversion("F15", "F15")),

        (new InputConversion("Alpha0", "0")),
        (new InputConversion("Alpha1", "1")),
        (new InputConversion("Alpha2", "2")),
        (new InputConversion("Alpha3", "3")),
        (new InputConversion("Alpha4", "4")),
        (new InputConversion("Alpha5", "5")),
        (new InputConversion("Alpha6", "6")),
        (new InputConversion("Alpha7", "7")),
        (new InputConversion("Alpha8", "8")),
        (new InputConversion("Alpha9", "9")),
        (new InputConversion("Exclaim", "!")),
        (new InputConversion("DoubleQuote", "\"")),
        (new InputConversion("Hash", "#")),
        (new InputConversion("Dollar", "$")),
        (new InputConversion("Percent", "%")),
        (new InputConversion("Amperstand", "&")),
        (new InputConversion("Quote", "'")),
        (new InputConversion("LeftParen", "(")),
        (new InputConversion("RightParen", ")")),
        (new InputConversion("Asterisk", "*")),
        (new InputConversion("Plus", "+")),
        (new InputConversion("Comma", ",")),
        (new InputConversion("Minus", "-")),
        (new InputConversion("Period", ".")),
        (new InputConversion("Slash", "/")),
        (new InputConversion("Colon", ":")),
        (new InputConversion("Semicolon", ";")),
        (new InputConversion("Less", "<")),
        (new InputConversion("Equals", "=")),
        (new InputConversion("Greater", ">")),
        (new InputConversion("Question", "?")),
        (new InputConversion("At", "@")),
        (new InputConversion("LeftBracket", "[")),
        (new InputConversion("RightBracket", "]")),
        (new InputConversion("Caret", "^")),
        (new InputConversion("Underscore", "_")),
        (new InputConversion("BackQuote", "`")),

        (new InputConversion("A", "A")),
        (new InputConversion("B", "B")),
        (new InputConversion("C", "C")),
        (new InputConversion("D", "D")),
        (new InputConversion("E", "E")),
        (new InputConversion("F", "F")),
        (new InputConversion("G", "G")),
        (new InputConversion("H", "H")),
        (new InputConversion("I", "I")),
        (new InputConversion("J", "J")),
        (new InputConversion("K", "K")),
        (new InputConversion("L", "L")),
        (new InputConversion("M", "M")),
        (new InputConversion("N", "N")),
        (new InputConversion("O", "O")),
        (new InputConversion("P", "P")),
        (new InputConversion("Q", "Q")),
        (new InputConversion("R", "R")),
        (new InputConversion("S", "S")),
        (new InputConversion("T", "T")),
        (new InputConversion("U", "U")),
        (new InputConversion("V", "V")),
        (new InputConversion("W", "W")),
        (new InputConversion("X", "X")),
        (new InputConversion("Y", "Y")),
        (new InputConversion("Z", "Z")),
        (new InputConversion("LeftCurlyBracket", "{")),
        (new InputConversion("Pipe", "|")),
        (new InputConversion("RightCurlyBracket", "}")),
        (new InputConversion("Tilde", "~")),

        (new InputConversion("Numlock", "Num Lock")),
        (new InputConversion("CapsLock", "Caps Lock")),
        (new InputConversion("ScrollLock", "Scroll Lock")),
        (new InputConversion("RightShift", "R Shft")),
        (new InputConversion("LeftShift", "Shift")),
        (new InputConversion("RightControl", "R Ctrl")),
        (new InputConversion("LeftControl", "Ctrl")),
        (new InputConversion("RightAlt", "R Alt")),
        (new InputConversion("LeftAlt", "Alt")),
        (new InputConversion("LeftCommand", "Command")),
        (new InputConversion("LeftApple", "Apple")),
        (new InputConversion("LeftWindows", "Win")),
        (new InputConversion("RightCommand", "R Command")),
        (new InputConversion("RightWindows", "R Windows")),
        (new InputConversion("AltGr", "Alt Gr")),
        (new InputConversion("Help", "Help")),
        (new InputConversion("Print", "Print")),
        (new InputConversion("SysReq", "SysReq")),
        (new InputConversion("Break", "Break")),
        (new InputConversion("Menu", "Menu")),

        //MOUSE KEYS
        (new InputConversion("Mouse0", "LMB")),
        (new InputConversion("Mouse1", "RMB")),
        (new InputConversion("Mouse2", "Middle Mouse")),
        (new InputConversion("Mouse3", "Mouse 4")),
        (new InputConversion("Mouse4", "Mouse 5")),
        (new InputConversion("Mouse5", "Scroll Down")),//mouse scroll DOWN
        (new InputConversion("Mouse6", "Scroll Up")),//mouse scroll UP

        //Controller BUTTON
        (new InputConversion("JoystickButton0", "Square")),
        (new InputConversion("JoystickButton1", "X")),
        (new InputConversion("JoystickButton2", "Circle")),
        (new InputConversion("JoystickButton3", "Triangle")),
        (new InputConversion("JoystickButton4", "L1")),
        (new InputConversion("JoystickButton5", "R1")),
        (new InputConversion("JoystickButton6", "L2")),
        (new InputConversion("JoystickButton7", "R2")),
        (new InputConversion("JoystickButton8", "Share")),
        (new InputConversion("JoystickButton9", "Start")),
        (new InputConversion("JoystickButton10", "L3")),
        (new InputConversion("JoystickButton11", "R3")),
        (new InputConversion("JoystickButton12", "Home")),
        (new InputConversion("JoystickButton13", "Touchpad")),
        (new InputConversion("JoystickButton14", "Joy 14")),
        (new InputConversion("JoystickButton15", "Joy 15")),
        (new InputConversion("JoystickButton16", "Joy 16")),
        (new InputConversion("JoystickButton17", "Joy 17")),
        (new InputConversion("JoystickButton18", "Joy 18")),
        (new InputConversion("JoystickButton19", "Joy 19")),

        //CONTROLLER(2) BUTTON
        (new InputConversion("Joystick1Button0", "Joy-2 0")),
        (new InputConversion("Joystick1Button1", "Joy-2 1")),
        (new InputConversion("Joystick1Button2", "Joy-2 2")),
        (new InputConversion("Joystick1Button3", "Joy-2 3")),
        (new InputConversion("Joystick1Button4", "Joy-2 4")),
        (new InputConversion("Joystick1Button5", "Joy-2 5")),
        (new InputConversion("Joystick1Button6", "Joy-2 6")),
        (new InputConversion("Joystick1Button7", "Joy-2 7")),
        (new InputConversion("Joystick1Button8", "Joy-2 8")),
        (new InputConversion("Joystick1Button9", "Joy-2 9")),
        (new InputConversion("Joystick1Button10", "Joy-2 10")),
        (new InputConversion("Joystick1Button11", "Joy-2 11")),
        (new InputConversion("Joystick1Button12", "Joy-2 12")),
        (new InputConversion("Joystick1Button13", "Joy-2 13")),
        (new InputConversion("Joystick1Button14", "Joy-2 14")),
        (new InputConversion("Joystick1Button15", "Joy-2 15")),
        (new InputConversion("Joystick1Button16", "Joy-2 16")),
        (new InputConversion("Joystick1Button17", "Joy-2 17")),
        (new InputConversion("Joystick1Button18", "Joy-2 18")),
        (new InputConversion("Joystick1Button19", "Joy-2 19")),

        //Controller JOYAXIS(Axis+ and Axis-)
        (new InputConversion("Joystick8Button0", "J-Axis-1+")),
        (new InputConversion("Joystick8Button1", "J-Axis-1-")),
        (new InputConversion("Joystick8Button2", "J-Axis-2+")),
        (new InputConversion("Joystick8Button3", "J-Axis-2-")),
        (new InputConversion("Joystick8Button4", "J-Axis-3+")),
        (new InputConversion("Joystick8Button5", "J-Axis-3-")),
        (new InputConversion("Joystick8Button6", "J-Axis-4+")),
        (new InputConversion("Joystick8Button7", "J-Axis-4-")),
        (new InputConversion("Joystick8Button8", "J-Axis-5+")),
        (new InputConversion("Joystick8Button9", "J-Axis-5-")),
        (new InputConversion("Joystick8Button10", "J-Axis-6+")),
        (new InputConversion("Joystick8Button11", "J-Axis-6-")),
        (new InputConversion("Joystick8Button12", "J-Axis-7+")),
        (new InputConversion("Joystick8Button13", "J-Axis-7-")),
        (new InputConversion("Joystick8Button14", "J-Axis-8+")),
        (new InputConversion("Joystick8Button15", "J-Axis-8-")),
        (new InputConversion("Joystick8Button16", "LT")),
        (new InputConversion("Joystick8Button17", "LT")),
        (new InputConversion("Joystick8Button18", "RT")),
        (new InputConversion("Joystick8Button19", "RT")),
    };

    /// <summary>
    /// Both arrays have twelve slots, the same count as joyAxis entries; all start enabled here,
    /// and the layout setter forces slot 2 back on whenever layout 0 is chosen.
    /// </summary>
    public bool[] savedAxisConfig = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true }; //current axis config
    /// <summary>
    /// A new bool array is all false, so by default no axis is inverted.
    /// </summary>
    public bool[] savedInvertAxisConfig = new bool[12];                                                                    //current axis invert config
    /// <summary>
    /// Passed through the wrapping property by PingChange, so with only three layout options this
    /// default of 3 becomes 0, and with four or more it stays 3.
    /// </summary>
    public int controllerLayout = 3;

    /// <summary>
    /// Read-only views of each static Axis's current position, so callers read movement and look
    /// values without touching the Axis objects.
    /// </summary>
    public static float horAxis
    {
        get
        {
            return HorizontalMovementAxis.axisPosition;
        }
    }
    public static float verAxis
    {
        get
        {
            return VerticalMovementAxis.axisPosition;
        }
    }
    public static float xLookAxis
    {
        get
        {
            return XLookAxis.axisPosition;
        }
    }
    public static float yLookAxis
    {
        get
        {
            return YLookAxis.axisPosition;
        }
    }

    /// <summary>
    /// Assigns array references, not copies, so the static binds and the movement axes share arrays
    /// with the given instance and later element changes on it show up immediately. Setting the
    /// layout last triggers UI refresh, axis config and PlayerPrefs save. Returns the argument
    /// unchanged.
    /// </summary>
    public static InputSetup PingChange(InputSetup input)
    {
        //Sets binds
        ForwardKey = input.forwardKey; BackwardKey = input.backwardKey; RightKey = input.rightKey; LeftKey = input.leftKey; ShootKey = input.shootKey; MeleeKey = input.meleeKey;
        JumpKey = input.jumpKey; DashKey = input.dashKey; WalkKey = input.walkKey; InteractKey = input.interactKey; InventoryBinds = input.inventoryBinds; InventoryBinds2 = input.inventoryBinds2;
        LadderAscendKey = input.ladderAscendKey; LadderDescendKey = input.ladderDescendKey; PauseKey = input.pauseKey; ObjectiveToggleKey = input.objectiveToggleKey; ShowStatsKey = input.showStatsKey;
        QuickSave = input.quickSave; QuickLoad = input.quickLoad; NextWeapon = input.nextWeapon; PrevWeapon = input.prevWeapon; WeaponWheel = input.weaponWheel; TargetEnemy = input.targetEnemy; LastWeapon = input.lastWeapon;
        //sets controller axis bind inputs
        VerticalMovementAxis.positiveKeys = input.forwardKey; VerticalMovementAxis.negativeKeys = input.backwardKey;
        // Horizontal wiring mirrors the vertical one above: right binds push the axis positive,
        // left binds negative.
        HorizontalMovementAxis.positiveKeys = input.rightKey; HorizontalMovementAxis.negativeKeys = input.leftKey;
        //sets controller layout
        CurrentControllerLayout = input.controllerLayout;

        return input;
    }

    /// <summary>
    /// An instance method that refreshes shared static state: every JoyAxis in the static array
    /// updates its held, pressed and released flags, which the GetKey family and IsKey then read
    /// for Joystick8Button codes, so it should run once per frame before those checks.
    /// </summary>
    public void Update()
    {
        //checks joyAxis status
        for (var i = 0; i < joyAxis.Length; i++)
        {
            joyAxis[i].SetState();
        }
    }

    /// <summary>
    /// Works in the opposite direction from PingChange, copying axis names from the static Axis
    /// objects back into this instance's serializable strings; the D-pad name fields are left
    /// untouched.
    /// </summary>
    public void UpdateAxisNames()
    {
        //updates axis names
        controllerVerAxisName = VerticalMovementAxis.controllerAxisName;
        controllerHorAxisName = HorizontalMovementAxis.controllerAxisName;
        controllerYAxisName = YLookAxis.controllerAxisName;
        controllerXAxisName = XLookAxis.controllerAxisName;
        //updates visuals
        GameManager.instance.UpdateControllerUI();
    }

    /// <summary>
    /// Writes the current layout's default controller binds into slot 1 of each action array on
    /// GameManager.INPUT, not on this instance; movement and inventory binds are not touched.
    /// </summary>
    public void UpdateControllerDefaults()
    {
        // InputSetup is a class, so this local refers to the same object as GameManager.INPUT and
        // each write below changes it directly; the reassignment at the end stores that same
        // reference back.
        InputSetup INPUT = GameManager.INPUT;
        // Indexed by the current layout, which the property setter keeps in range; a direct write
        // to the backing field could leave it outside the options array.
        DefaultControllerInputOverride d = GameManager.instance.controllerLayoutOptions[CurrentControllerLayout].defaultBinds;
        // Elements are replaced in place, so any static bind field that PingChange pointed at
        // these same arrays sees the new controller binds without another PingChange call.
        INPUT.ladderDescendKey[1] = d.ladderDescendKey;
        INPUT.ladderAscendKey[1] = d.ladderAscendKey;
        INPUT.weaponWheel[1] = d.weaponWheelKey;
        INPUT.targetEnemy[1] = d.targetEnemyKey;
        INPUT.objectiveToggleKey[1] = d.objectiveKey;
        INPUT.showStatsKey[1] = d.showStatsKey;
        INPUT.nextWeapon[1] = d.nextWeaponKey;
        INPUT.prevWeapon[1] = d.prevWeaponKey;
        INPUT.lastWeapon[1] = d.lastUsedWeaponKey;
        INPUT.interactKey[1] = d.interactKey;
        INPUT.quickLoad[1] = d.quickLoadKey;
        INPUT.quickSave[1] = d.quickSaveKey;
        INPUT.meleeKey[1] = d.meleeKey;
        INPUT.pauseKey[1] = d.pauseKey;
        INPUT.shootKey[1] = d.shootKey;
        INPUT.walkKey[1] = d.walkKey;
        INPUT.dashKey[1] = d.dashKey;
        INPUT.jumpKey[1] = d.jumpKey;

        GameManager.INPUT = INPUT;
    }

    /// <summary>
    /// Uses a dead zone of 0.1 on the vertical wheel delta: a delta of 0.05 gives None, 0.5 gives
    /// Mouse6 (scroll up), and -1 gives Mouse5 (scroll down).
    /// </summary>
    public static KeyCode isScrollwheel()
    {
        int scrollBind = 0;
        if (Input.mouseScrollDelta.y > 0.1f)
        {
            //Scroll Up
            scrollBind = 1;
        }
        if (Input.mouseScrollDelta.y < -0.1f)
        {
            //Scroll down
            scrollBind = -1;
        }

        // Folds the two direction checks into one result; when neither threshold is crossed
        // scrollBind stays 0 and the default branch returns None.
        switch (scrollBind)
        {
            case -1: return KeyCode.Mouse5;
            case 1: return KeyCode.Mouse6;
            default: return KeyCode.None;
        }
    }

    //Returns if KeyCode is being pressed
    public static bool GetKey(KeyCode k)
    {
        // Wheel codes are answered from this frame's wheel delta, so a scroll tick reports true in
        // GetKey, GetKeyDown and GetKeyUp alike.
        if (k == KeyCode.Mouse5 || k == KeyCode.Mouse6)
        {
            if (isScrollwheel() == k)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (!k.ToString().StartsWith("Joystick8Button"))
        {
            // Every code whose name does not start with Joystick8Button goes straight to Unity;
            // the prefix test calls ToString, so each call builds a string.
            return Input.GetKey(k);
        }
        else
        {
            //checks if any of the axes are being pressed
            foreach (JoyAxis ja in joyAxis)
            {
                //postive end of axis
                if (ja.plusKey == k)
                {
                    // plusPressed reflects the positive end being held, as set by the latest
                    // JoyAxis.SetState call.
                    if (ja.plusPressed)
                    {
                        return true;
                    }
                }
                //negative end of axis
                else if (ja.minusKey == k)
                {
                    if (ja.minusPressed)
                    {
                        return true;
                    }
                }
            }
        }
        // Reached when the key is an axis code whose end is not held, or when no joyAxis entry
        // owns that code.
        return false;
    }

    //Returns if KeyCode is was pressed this frame
    public static bool GetKeyDown(KeyCode k)
    {
        if (k == KeyCode.Mouse5 || k == KeyCode.Mouse6)
        {
            if (isScrollwheel() == k)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (!k.ToString().StartsWith("Joystick8Button"))
        {
            return Input.GetKeyDown(k);
        }
        else
        {
            //checks if any of the axes are being pressed
            foreach (JoyAxis ja in joyAxis)
            {
                //postive end of axis
                if (ja.plusKey == k)
                {
                    // Uses the first-frame flag, so holding an axis end only reports true on the
                    // frame SetState first saw it pushed.
                    if (ja.plusDown)
                    {
                        return true;
                    }
                }
                //negative end of axis
                else if (ja.minusKey == k)
                {
                    if (ja.minusDown)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    //Returns if KeyCode was released this frame
    public static bool GetKeyUp(KeyCode k)
    {
        if (k == KeyCode.Mouse5||k == KeyCode.Mouse6)
        {
            if (isScrollwheel() == k)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (!k.ToString().StartsWith("Joystick8Button"))
        {
            return Input.GetKeyUp(k);
        }
        else
        {
            //checks if any of the axes are being pressed
            foreach (JoyAxis ja in joyAxis)
            {
                //postive end of axis
                if (ja.plusKey == k)
                {
                    // Uses the release flag, so it is true only on the frame SetState saw that end
                    // let go.
                    if (ja.plusUp)
                    {
                        return true;
                    }
                }
                //negative end of axis
                else if (ja.minusKey == k)
                {
                    if (ja.minusUp)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    //Checks if any/selected KeyCode is being pressed/hit, and returns which key was hit. Note: if checking for KeyUp, use GetKeyUp for specific buttons
    public static KeyCode IsKey(KeyCode[] keyCheck, bool checkingUp = false)
    {
        // A first pass over the binds decides which extra sources to check, so wheel and axis
        // lookups are skipped entirely when no such code is bound.
        bool useScroll = false, useController = false;

        //checks if this is scrollwheel or controller axis being checked
        for (var i = 0; i < keyCheck.Length; i++)
        {
            //If we are checking scrollwheel
            if (keyCheck[i] == KeyCode.Mouse5 || keyCheck[i] == KeyCode.Mouse6)
            {
                useScroll = true;
            }

            //If we are checking controller axis
            if (keyCheck[i].ToString().StartsWith("Joystick8Button"))
            {
                useController = true;
            }
        }

        //Checking scrollwheel first
        if (useScroll && Input.mouseScrollDelta.y != 0)
        {
            // Scroll is handled before the early-out below, so a wheel bind can still return while
            // Input.anyKey is false.
            KeyCode currentWheelInput = isScrollwheel();
            foreach (KeyCode k in keyCheck)
            {
                if (currentWheelInput == k)
                {
                    // Returns the first bind matching the wheel direction, so {Mouse6, Mouse5}
                    // while scrolling up returns Mouse6.
                    return k;
                }
            }
        }

        //Early out when nothing is pressed
        if (!Input.anyKey && !checkingUp && !useController) { return KeyCode.None; }

        //Send pressed keycode
        for (var i = 0; i < keyCheck.Length; i++)
        {
            // Axis buttons return only while their end of the axis is held, or just released when
            // checkingUp.
            if (useController)
            {
                //checks joyAxis status
                foreach (JoyAxis ja in joyAxis)
                {
                    // For each bind in order, every JoyAxis is scanned; the first bind in the
                    // array that matches wins, so the array order sets priority when several binds
                    // are active at once.
                    if (ja.plusKey == keyCheck[i] && (checkingUp ? ja.plusUp : ja.plusPressed))
                    {
                        return ja.plusKey;
                    }
                    if (ja.minusKey == keyCheck[i] && (checkingUp ? ja.minusUp : ja.minusPressed))
                    {
                        return ja.minusKey;
                    }
                }
            }
            // The standard path still runs for axis-bound arrays, so a keyboard bind later in the
            // array can be returned after earlier axis binds were not active. Example: {W,
            // UpArrow} with both held returns W.
            if (!checkingUp) //checking for axis positions and standard key presses
            {
                if (Input.GetKey(keyCheck[i]))
                {
                    return keyCheck[i];
                }
            }
            else //checking for same but recently released bind
            {
                // With checkingUp set, only a release on this frame counts, and the wheel binds
                // were already handled above regardless of this flag.
                if (Input.GetKeyUp(keyCheck[i]))
                {
                    return keyCheck[i];
                }
            }
        }

        // Also the result for an empty array, since the loop runs zero times.
        return KeyCode.None;
    }

    //Returns readable string for keyCodes for UI purposes
    public string GetInputString(string input)
    {
        // Linear search by exact KeyCode name, with the first matching entry returned: "Mouse0"
        // gives "LMB" and "Joystick8Button16" gives "LT"; a name not in the table gives "Hmm...".
        foreach (InputConversion i in inputStrings)
        {
            if (i.originalName == input)
            {
                return i.formattedName;
            }
        }
        return "Hmm...";
    }

    //Returns list of keybinds in readable format
    public string GetCleanInputString(KeyCode[] bind)
    {
        // Builds a TextMeshPro rich-text string: each bind is wrapped in blue color tags and
        // joined with " or ", while binds whose label is "Unbound" (KeyCode.None) are skipped.
        // Example: {W, None, UpArrow} gives "<color=blue>W</color> or <color=blue>Up</color>".
        string newString = "";
        foreach (KeyCode k in bind)
        {
            if (GetInputString(k.ToString()) != "Unbound")
            {
                if (newString.Length > 0)
                {
                    newString += " or ";
                }
                newString += "<color=blue>" + GetInputString(k.ToString()) + "</color>";
            }
        }

        // An empty array or one holding only None binds leaves the string empty, so the player is
        // shown a prompt to bind a key instead.
        if (newString.Length < 1)
        {
            newString = "<color=blue>- please bind a key -</color>";
        }

        return newString;
    }
}
