/*
 * Plays a one-off flash on a TextMeshPro text: either the colour fades from white back to the
 * original, or the outline shrinks from 5 to 0.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIEffects: MonoBehaviour
{
    TextMeshProUGUI text;
    public Mode mode;

    Color origColor;

    // Use this for initialization
    private void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        origColor = text.color;
    }

    public void SetOriginalColor(Color c)
    {
        origColor = c;
    }

    public void Boom()
    {
        // A coroutine cannot start on a disabled component or an inactive object, so Boom does
        // nothing then.
        if (enabled && gameObject.activeInHierarchy)
            StartCoroutine(BoomC());
    }

    IEnumerator BoomC()
    {
        // Each call jumps to full strength first, so a repeated Boom restarts the effect.
        if (mode == Mode.color)
        {
            var color = Color.white;
            text.color = color;

            while (text.color != origColor)
            {
                // Each frame closes a deltaTime fraction of the remaining gap, so the fade slows
                // as it nears origColor.
                text.color = Color.Lerp(text.color, origColor, 1 * Time.deltaTime);
                yield return null;
            }

        }
        else if (mode == Mode.faceDialate)
        {
            text.outlineWidth = 5f;

            while (text.outlineWidth != 0)
            {
                // The outline shrinks by 2 per second, so it starts at 5 and reaches 0 in about
                // 2.5 seconds.
                text.outlineWidth -= Time.deltaTime * 2;
                yield return null;
            }
        }

    }

    public enum Mode
    {
        color,
        faceDialate,
    }

}
