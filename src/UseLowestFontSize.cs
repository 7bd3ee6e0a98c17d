/*
 * Gives a group of auto-sized texts one shared size: each is laid out from a cap of 500, and the
 * smallest size reached becomes every text's maximum.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class UseLowestFontSize : MonoBehaviour
{
    public TextMeshProUGUI[] texts;

    IEnumerator Start()
    {
        // OnEnable has already measured once; after the first frame's layout, it measures again.
        yield return new WaitForEndOfFrame();

        OnEnable();
    }

    private void OnEnable()
    {
        float lowestFontSize = 500;

        for (int i = 0; i < texts.Length; i++)
        {
            TextMeshProUGUI _t = texts[i];

            // Raising the cap to 500 lets auto-sizing shrink from the top. Sizes of 36, 28 and 40
            // give every text a maximum of 28.
            _t.fontSizeMax = 500;
            _t.fontSize = 500;

            _t.ForceMeshUpdate();

            if (_t.fontSize < lowestFontSize)
            {
                lowestFontSize = _t.fontSize;
            }
        }

        foreach (var _t in texts)
        {
            _t.fontSizeMax = lowestFontSize;
        }
    }

    /// <summary>
    /// Puts the 500 cap back, so the next enable measures from scratch.
    /// </summary>
    private void OnDisable()
    {
        foreach (var _t in texts)
        {
            _t.fontSizeMax = 500;
            _t.fontSize = 500;
        }
    }
}
