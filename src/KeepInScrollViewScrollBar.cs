/*
 * While this item is selected and the player is navigating with a controller, each frame scrolls
 * the ScrollRect until the item's bottom-left corner is within 20 units of the window's bottom
 * edge.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KeepInScrollViewScrollBar: MonoBehaviour
{
    public ScrollRect scroll;
    private RectTransform rectTransform;
    public RectTransform window;
    private Vector3[] corners = new Vector3[4];
    private Vector3[] windowCorners = new Vector3[4];
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (EventSystem.current.currentSelectedGameObject != gameObject || !GameManager.NavigatingWithController) return;
        rectTransform.GetWorldCorners(corners);
        window.GetWorldCorners(windowCorners);
        var bottomLeft = corners[0];
        var windowBottomLeft = windowCorners[0];
        var boundsSize = 20;
        // Above the band the position rises by 2 per unscaled second, about 0.05 per frame at 40
        // fps, moving the view toward its top; below the band it falls. Unscaled time keeps
        // scrolling at timeScale 0.
        if (bottomLeft.y > windowBottomLeft.y+ boundsSize)
        {
            scroll.verticalNormalizedPosition += Time.unscaledDeltaTime * 2;
        }

        if (bottomLeft.y < windowBottomLeft.y - boundsSize)
        {
            scroll.verticalNormalizedPosition -= Time.unscaledDeltaTime * 2;
        }
    }
}
