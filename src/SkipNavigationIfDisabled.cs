/*
 * On selection, sets one direction of this button's navigation to the original target if that is
 * interactable, otherwise to a fallback, so moving that way passes over a disabled button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class SkipNavigationIfDisabled : MonoBehaviour, ISelectHandler
{
    public Button originalSelectable, skipSelectable;
    public SelectDirection selectDirection;
    private Button b;

    void Start()
    {
        b = GetComponent<Button>();
    }

    public void OnSelect(BaseEventData eventData)
    {
        Ping();
    }

    public void Ping()
    {
        var nav = b.navigation;
        // Only the original's interactable flag is checked; skipSelectable is used whatever its
        // own state.
        var newSelectable = originalSelectable.interactable ? originalSelectable : skipSelectable;

        switch (selectDirection)
        {
            case SelectDirection.Up:
                nav.selectOnUp = newSelectable;
                break;
            case SelectDirection.Down:
                nav.selectOnDown = newSelectable;
                break;
            case SelectDirection.Right:
                nav.selectOnRight = newSelectable;
                break;
            case SelectDirection.Left:
                nav.selectOnLeft = newSelectable;
                break;
        }

        // Navigation is a struct, so the edited copy has to be assigned back to take effect.
        b.navigation = nav;
    }

    public enum SelectDirection
    {
        Up,
        Down,
        Left,
        Right,
    }
}
