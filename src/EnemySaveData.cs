/*
 * Adds no behavior when attached, since both Unity callbacks are empty.
 */
using UnityEngine;

public class EnemySaveData : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
