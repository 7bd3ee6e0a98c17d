using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FocusOnEnable: MonoBehaviour
{
    private EventSystem _ev;
    private bool needsToUpdate;

    private EventSystem ev
    {
        get
        {
            if (_ev == null)
                _ev = EventSystem.current;
            return _ev;
        }
    }

    private void OnEnable()
    {
        // Only takes focus when a controller is connected, so mouse users start with nothing
        // selected.
        if (Input.GetJoystickNames().Length == 0) return;

        if (ev)
        {
            Select();
        }
        else
        {
            needsToUpdate = true;
        }
    }

    private void Update()
    {
        // Takes focus back whenever the selection is lost or hidden, so a controller always has
        // something selected; mouse users keep nothing selected.
        if(ev && (ev.currentSelectedGameObject == null || !ev.currentSelectedGameObject.activeInHierarchy) && Input.GetJoystickNames().Length > 0)
            Select();
        if (!needsToUpdate) return;
        if (!ev) return;
        Select();
        needsToUpdate = false;
    }

    void Select()
    {
        ev.SetSelectedGameObject(gameObject);
        // Calls OnSelect directly so the highlight shows even when this object was already
        // selected.
        ev.currentSelectedGameObject.GetComponent<Selectable>().OnSelect(null);
    }
}
