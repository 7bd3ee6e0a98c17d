using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KeepInScrollView: MonoBehaviour
{
    public Slider scroll;
    private RectTransform rectTransform;
    private Vector3[] corners = new Vector3[4];
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        // Scrolls only when a controller is used and this item is selected, so the mouse wheel is
        // not fought.
        if (EventSystem.current.currentSelectedGameObject != gameObject || !GameManager.NavigatingWithController) return;
        rectTransform.GetWorldCorners(corners);

        // Index 0 of GetWorldCorners is the bottom-left corner; it is compared with screen pixels,
        // 60 from the top and 10 from the bottom.
        var bottomLeft = corners[0];
        if (bottomLeft.y > Screen.height - 60)
        {
            scroll.value += Time.unscaledDeltaTime * 2;
        }

        if (bottomLeft.y < 10)
        {
            scroll.value -= Time.unscaledDeltaTime * 2;
        }
    }
}
