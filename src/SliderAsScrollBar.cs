/*
 * Ties a Slider to a ScrollRect's vertical position in both directions, each Ping method copying
 * one way.
 */
using UnityEngine.UI;
using UnityEngine;

public class SliderAsScrollBar : MonoBehaviour
{
    public ScrollRect ourView;
    private Slider ourSlider;

    void Start()
    {
        ourSlider = GetComponent<Slider>();
    }

    public void PingChange()
    {
        ourView.normalizedPosition = new Vector2(0, ourSlider.value);
    }

    public void PingChangeInWindow()
    {
        // SetValueWithoutNotify leaves the slider's onValueChanged listeners uncalled.
        ourSlider.SetValueWithoutNotify(ourView.normalizedPosition.y);
    }
}
