/*
 * Keeps the chosen difficulty and the New Game+ flag in static fields, and draws a random set of
 * display names for the five levels. After each full, non-menu scene load it removes the enemy
 * groups that don't belong to that difficulty. The scene must contain an "Enemies" object with at
 * least seven children, plus objects named "Difficulty 1" to "Difficulty 5" and "NG+". Culling
 * first reactivates every group so they can be found by name. It then destroys the others at once
 * and asks the end-game manager to recount enemies.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class DifficultyManager : MonoBehaviour
{
    public enum DifficultyLevel
    {
        difficulty1,
        difficulty2,
        difficulty3,
        difficulty4,
        difficulty5
    }

    /// <summary>
    /// Static, so the choice outlives scene loads; the enum default makes difficulty1 the starting
    /// value.
    /// </summary>
    public static DifficultyLevel difficultyLevel;
    public static bool newGamePlus;

    [Header("References")]
    public DifficultyNamesScriptableObject namesAsset;
    /// <summary>
    /// Indexed in enum order, so difficultyNames[(int)difficultyLevel] is the name of the current
    /// level.
    /// </summary>
    public static string[] difficultyNames;

    bool existed;

    private void Awake()
    {
        if (!existed)
        {
            SceneManager.sceneLoaded += SetEnemyExistenceCall;

            existed = true;
            // Registration alone misses the scene already loaded, so any scene other than build
            // index 0 is culled here right away.
            if (SceneManager.GetActiveScene().buildIndex != 0)
            {
                SetEnemyExistence();
            }
        }
    }

    private void Start()
    {
        GenerateDifficultyNames();
    }

    public void GenerateDifficultyNames()
    {
        // Random.Range on ints excludes its upper bound, so with 3 entries the index is 0, 1 or 2;
        // the asset needs at least one entry.
        var randomName = namesAsset.names[UnityEngine.Random.Range(0, namesAsset.names.Length)];

        difficultyNames = new string[5];
        difficultyNames[0] = randomName.difficulty1;
        difficultyNames[1] = randomName.difficulty2;
        difficultyNames[2] = randomName.difficulty3;
        difficultyNames[3] = randomName.difficulty4;
        difficultyNames[4] = randomName.difficulty5;
    }

    public void SetEnemyExistenceCall(Scene scene, LoadSceneMode mode)
    {
        // Additive loads are skipped, so only full scene changes trigger culling.
        if (mode == LoadSceneMode.Additive) return;

        // Invoke with a zero delay runs the culling later instead of inside the load callback;
        // loading a quick save skips it.
        if (scene.name != "Menu" && scene.name != "End Game" && !GameManager.LoadingQuickSave) Invoke("SetEnemyExistence", 0);
    }

    public static Transform[] GetDifficultyParents()
    {
        Transform[] diffs = new Transform[7];
        try
        {
            var enemyParent = GameObject.Find("Enemies");

            // Reads exactly children 0 to 6. If "Enemies" or a child is missing, the error is
            // logged and the slots from that index on stay null.
            for (int i = 0; i < 7; i++)
            {
                diffs[i] = enemyParent.transform.GetChild(i);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Couldn't find enemy parents?? In Scene: " + SceneManager.GetActiveScene().name + ", Stacktrace: \n" + e.Message);
        }

        return diffs;
    }

    public void SetEnemyExistence()
    {
        var tempDiffs = GetDifficultyParents();
        foreach (var diff in tempDiffs)
        {
            // GameObject.Find only returns active objects, so every group is switched on before
            // the name lookups below.
            diff.gameObject.SetActive(true);
        }

        GameObject diff1 = GameObject.Find("Difficulty 1");
        GameObject diff2 = GameObject.Find("Difficulty 2");
        GameObject diff3 = GameObject.Find("Difficulty 3");
        GameObject diff4 = GameObject.Find("Difficulty 4");
        GameObject diff5 = GameObject.Find("Difficulty 5");
        GameObject diffNg = GameObject.Find("NG+");

        if (!newGamePlus)
        {
            // DestroyImmediate instead of Destroy, so the removed groups are gone before
            // PingEnemyCount counts. A deferred Destroy would still leave them in the scene this
            // frame.
            DestroyImmediate(diffNg);
        }

        // For example, difficulty3 keeps "Difficulty 3" and destroys the other four groups.
        switch (difficultyLevel)
        {
            case DifficultyLevel.difficulty1:
                DestroyImmediate(diff2);
                DestroyImmediate(diff3);
                DestroyImmediate(diff4);
                DestroyImmediate(diff5);
                break;
            case DifficultyLevel.difficulty2:
                DestroyImmediate(diff1);
                DestroyImmediate(diff3);
                DestroyImmediate(diff4);
                DestroyImmediate(diff5);
                break;
            case DifficultyLevel.difficulty3:
                DestroyImmediate(diff1);
                DestroyImmediate(diff2);
                DestroyImmediate(diff4);
                DestroyImmediate(diff5);
                break;
            case DifficultyLevel.difficulty4:
                DestroyImmediate(diff1);
                DestroyImmediate(diff2);
                DestroyImmediate(diff3);
                DestroyImmediate(diff5);
                break;
            case DifficultyLevel.difficulty5:
                DestroyImmediate(diff1);
                DestroyImmediate(diff2);
                DestroyImmediate(diff3);
                DestroyImmediate(diff4);
                break;
            default:
                break;
        }

        PlayerReferences.instance.endGameManager.PingEnemyCount();
    }
}
