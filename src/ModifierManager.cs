/*
 * Collects every BaseModifier under this object at Start and switches each one on or off by its
 * array index. Whenever the active scene changes, it re-runs Init on each modifier that is active.
 * It also caches the child BoomPower and RocketWoman in static fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class ModifierManager : MonoBehaviour
{
    [ReadOnly] public BaseModifier[] modifiers;
    [HideInInspector] public static BoomPower boomPower;
    [HideInInspector] public static RocketWoman rocketwoman;

    private void Start()
    {
        SceneManager.activeSceneChanged += OnSceneChange;
        modifiers = GetComponentsInChildren<BaseModifier>(true);
        boomPower = GetComponentInChildren<BoomPower>(true);
        rocketwoman = GetComponentInChildren<RocketWoman>(true);
    }
    // Toggle on or off the modifier
    public void ToggleModifier(int index)
    {
        // Flips the current state: a modifier inactive in the hierarchy is activated and
        // initialised, and an active one is deactivated.
        ToggleModifier(index, !modifiers[index].gameObject.activeInHierarchy);
    }
    // Toggle modifier on or off
    public void ToggleModifier(int index, bool active)
    {
        modifiers[index].gameObject.SetActive(active);
        if (active) modifiers[index].Init();
    }
    // Called when the active scene is changed
    public void OnSceneChange(Scene oldScene, Scene newScene)
    {
        foreach (BaseModifier modifier in modifiers)
        {
            if (modifier.gameObject.activeInHierarchy)
            {
                modifier.Init();
            }
        }
    }

}
