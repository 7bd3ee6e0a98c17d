/*
 * Builds, in code, the assets the scenes refer to: prefabs, materials, sprites, scriptable
 * objects, a post-processing volume, input binds and controller layouts. Prefab raises
 * Engine.buildingPrefab while its build callback runs, so the root and everything the callback
 * adds are made under that flag. RegisterMaterialLibrary stores its library in Addressables.assets
 * under "MaterialLibrary", so it has to run before that key is looked up. Every other method
 * returns newly created objects on each call.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// The project's assets the scenes refer to, as plain data: names, values and blank art.
/// </summary>
public static class Assets
{
    /// <summary>Sets a private serialized field, as the inspector does.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);

    /// <summary>An object kept as a prefab asset: in no scene, woken only in its copies.</summary>
    public static GameObject Prefab(string name, System.Action<GameObject> build = null)
    {
        // Keeps the previous flag so that a Prefab call made inside another's build callback puts
        // back the outer value on return, rather than clearing the flag while the outer build is
        // still running.
        bool was = Engine.buildingPrefab;
        Engine.buildingPrefab = true;
        // The finally block puts the flag back even when the build callback throws, so a failed
        // build does not leave later objects flagged.
        try
        {
            // Created after the flag is raised, so the root itself counts as part of the prefab,
            // not only what the callback adds.
            var go = new GameObject(name);
            build?.Invoke(go);
            return go;
        }
        finally { Engine.buildingPrefab = was; }
    }

    /// <summary>
    /// The material has no shader; its name is the only thing that tells one apart from another.
    /// </summary>
    public static Material Material(string name) => new Material((Shader)null) { name = name };

    /// <summary>
    /// Every sprite gets its own new 1×1 texture, so each call allocates a texture.
    /// </summary>
    public static Sprite Sprite(string name) => new Sprite { name = name, texture = new Texture2D(1, 1) };

    /// <summary>
    /// The four values are stored as given, with no range checks.
    /// </summary>
    public static VoiceLineSO VoiceLine(string studioEvent, int priority, float chanceToPlay, float coolOff)
    {
        var line = ScriptableObject.CreateInstance<VoiceLineSO>();
        line.studioEvent = studioEvent;
        line.priority = priority;
        line.chanceToPlay = chanceToPlay;
        line.coolOff = coolOff;
        return line;
    }

    public static DifficultyNamesScriptableObject DifficultyNames()
    {
        var names = ScriptableObject.CreateInstance<DifficultyNamesScriptableObject>();
        // A single name collection holding five names, difficulty1 through difficulty5.
        names.names = new[]
        {
            new DifficultyNamesScriptableObject.DifficultyNames
            {
                nameCollectionTitle = "Plain", difficulty1 = "Very Easy", difficulty2 = "Easy", difficulty3 = "Normal",
                difficulty4 = "Hard", difficulty5 = "Very Hard",
            },
        };
        return names;
    }

    /// <summary>The addressable "MaterialLibrary" that saved objects' materials are looked up in.</summary>
    public static void RegisterMaterialLibrary()
    {
        var library = ScriptableObject.CreateInstance<SerializableMaterialDictionarySO>();
        // The library holds one material, "Default".
        library.library = new[] { Material("Default") };
        // Assigning by key replaces anything registered earlier under "MaterialLibrary", so
        // calling this twice leaves only the latest library.
        Addressables.assets["MaterialLibrary"] = library;
    }

    /// <summary>A scene's post-processing volume, its profile holding the effects the graphics options switch.</summary>
    public static void PostProcessVolume()
    {
        // Each call creates a new profile and a new volume object, so two calls give two volumes
        // carrying the same four effects.
        var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.AddSettings<Bloom>();
        profile.AddSettings<AmbientOcclusion>();
        profile.AddSettings<Vignette>();
        profile.AddSettings<ColorGrading>();
        new GameObject("Post Process Volume").AddComponent<PostProcessVolume>().profile = profile;
    }

    /// <summary>The default binds: slot 0 the keyboard and mouse, slot 1 the controller.</summary>
    public static InputSetup DefaultBinds()
    {
        // The controller slot of each bind is read from the fields of this default override.
        var pad = new DefaultControllerInputOverride();
        // Every bind is a two-element array: index 0 is the keyboard or mouse key, index 1 the
        // controller key. The four movement binds put KeyCode.None in the controller slot.
        KeyCode[] Bind(KeyCode key, KeyCode padKey) => new[] { key, padKey };
        return new InputSetup
        {
            forwardKey = Bind(KeyCode.W, KeyCode.None),
            backwardKey = Bind(KeyCode.S, KeyCode.None),
            rightKey = Bind(KeyCode.D, KeyCode.None),
            leftKey = Bind(KeyCode.A, KeyCode.None),
            shootKey = Bind(KeyCode.Mouse0, pad.shootKey),
            meleeKey = Bind(KeyCode.F, pad.meleeKey),
            jumpKey = Bind(KeyCode.Space, pad.jumpKey),
            dashKey = Bind(KeyCode.LeftShift, pad.dashKey),
            walkKey = Bind(KeyCode.LeftAlt, pad.walkKey),
            interactKey = Bind(KeyCode.E, pad.interactKey),
            inventoryBinds = new[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9 },
            inventoryBinds2 = new[] { KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Keypad4, KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad7, KeyCode.Keypad8, KeyCode.Keypad9 },
            ladderAscendKey = Bind(KeyCode.Space, pad.ladderAscendKey),
            ladderDescendKey = Bind(KeyCode.LeftControl, pad.ladderDescendKey),
            pauseKey = Bind(KeyCode.Escape, pad.pauseKey),
            quickSave = Bind(KeyCode.F5, pad.quickSaveKey),
            quickLoad = Bind(KeyCode.F9, pad.quickLoadKey),
            objectiveToggleKey = Bind(KeyCode.Tab, pad.objectiveKey),
            showStatsKey = Bind(KeyCode.I, pad.showStatsKey),
            nextWeapon = Bind(KeyCode.Mouse6, pad.nextWeaponKey),
            prevWeapon = Bind(KeyCode.Mouse5, pad.prevWeaponKey),
            targetEnemy = Bind(KeyCode.Mouse1, pad.targetEnemyKey),
            weaponWheel = Bind(KeyCode.Q, pad.weaponWheelKey),
            lastWeapon = Bind(KeyCode.X, pad.lastUsedWeaponKey),
            controllerVerAxisName = "JAxis 2",
            controllerHorAxisName = "JAxis 1",
            controllerXAxisName = "JAxis 3",
            controllerYAxisName = "JAxis 4",
            controllerDpadVerName = "JAxis 6",
            controllerDpadHorName = "JAxis 5",
        };
    }

    /// <summary>The four controller layouts, their stick axes as GameManager's layout defaults name them.</summary>
    public static GameManager.ControllerLayoutOptions[] ControllerLayouts()
    {
        // All layouts share the move axes, JAxis 2 forward and JAxis 1 sideways. Only the look
        // axes differ, and the sprite is named after the layout.
        GameManager.ControllerLayoutOptions Layout(string name, string lookX, string lookY) => new GameManager.ControllerLayoutOptions
        {
            controllerName = name, fwdAxisName = "JAxis 2", sideAxisName = "JAxis 1", lookXAxisName = lookX, lookYAxisName = lookY,
            controllerLayoutSprite = Sprite(name), defaultBinds = new DefaultControllerInputOverride(), inputNameOverrides = new InputConversion[0],
        };
        // Layouts 1 and 3 use the same look axes (JAxis 4 and 5), so they differ only in name and
        // sprite.
        return new[]
        {
            Layout("Layout 1", "JAxis 4", "JAxis 5"),
            Layout("Layout 2", "JAxis 3", "JAxis 6"),
            Layout("Layout 3", "JAxis 4", "JAxis 5"),
            Layout("Layout 4", "JAxis 3", "JAxis 4"),
        };
    }
}
