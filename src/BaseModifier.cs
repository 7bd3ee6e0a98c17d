/*
 * Base modifier component whose virtual Init logs its own name.
 */
using UnityEngine;

public class BaseModifier : MonoBehaviour
{
    public virtual void Init()
    {
        Debug.Log("Modifier enabled - " + name + " (you may have to restart the level)");
    }
}
