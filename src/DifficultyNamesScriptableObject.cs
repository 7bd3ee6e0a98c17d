/*
 * A designer asset holding sets of five difficulty display names. DifficultyManager picks one set
 * at random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "Difficulty Names", menuName = "Viscerafest/Create Difficulty Name List")]
public class DifficultyNamesScriptableObject : ScriptableObject
{
    [Serializable]
    public struct DifficultyNames
    {
        public string nameCollectionTitle;
        public string difficulty1;
        public string difficulty2;
        public string difficulty3;
        public string difficulty4;
        public string difficulty5;
    }

    /// <summary>
    /// Each entry's difficulty1 to difficulty5 fill difficultyNames[0] to [4] in that order.
    /// </summary>
    public DifficultyNames[] names;
}
