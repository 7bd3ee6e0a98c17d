using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

/// <summary>
/// This class will store all parameters for checking if all enemies are dead.
/// This can be used in cutscenes or anything alike.
/// </summary>
public class CheckEnemiesDead : MonoBehaviour
{
    /// <summary>
    /// Which enemies need to be checked, in order for the scripted event to occur.
    /// </summary>
    public List<EnemyStats> enemiesToCheck;
    /// <summary>
    /// Only direct children with EnemyStats are added in Start. Deeper descendants are ignored.
    /// </summary>
    public GameObject[] parents;

    /// <summary>
    /// No deaths are counted during the first second.
    /// </summary>
    private float lifeTime = 1; //So the guards can die before checking

    /// <summary>
    /// What happens after every enemy is dead.
    /// </summary>
    public UnityEvent eventAfter;


    private void Start()
    {
        if (parents.Length > 0)
        {
            for (int pa = 0; pa < parents.Length; pa++)
            {
                if (parents[pa] == null)
                    continue;

                for (int k = 0; k < parents[pa].transform.childCount; k++)
                {
                    EnemyStats enemy = null;

                    parents[pa].transform.GetChild(k).TryGetComponent(out enemy);

                    if (enemy != null)
                    {
                        enemiesToCheck.Add(enemy);
                    }
                }
            }
        }
    }

    public void AddParent(Transform parentToAdd)
    {
        if (parentToAdd.childCount > 0)
        {
            for (int k = 0; k < parentToAdd.childCount; k++)
            {
                EnemyStats enemy = null;

                parentToAdd.GetChild(k).TryGetComponent(out enemy);

                if (enemy != null)
                {
                    enemiesToCheck.Add(enemy);
                }
            }
        }
    }

    private void Update()
    {
        if (lifeTime > 0)
        {
            lifeTime -= Time.deltaTime;
            return;
        }

        int deaths = 0;

        for (int i = 0; i < enemiesToCheck.Count; i++)
        {
            // Destroyed or empty entries count as dead.
            if (enemiesToCheck[i])
            {
                if (enemiesToCheck[i].dead)
                {
                    deaths++;
                }
            }
            else
            {
                deaths++;
            }
        }

        // Fires on every frame once all listed enemies are dead, not just once. An empty list
        // fires as soon as lifeTime runs out.
        if (deaths >= enemiesToCheck.Count)
        {
            eventAfter.Invoke();
        }
    }
}
