/*
 * Slider whose move events step its value along its own axis, and pass on to normal navigation
 * when the move is across that axis or a neighbouring selectable lies that way.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class CustomSlider: Slider
{
    enum Axis { Horizontal = 0, Vertical = 1 };

    /// <summary>
    /// Reads the base direction, so vertical and reversed sliders step along their own axis.
    /// </summary>
    private Direction m_Direction { get { return direction; } }

    /// <summary>
    /// Sliders with a max of 1.25 or less step by 0.01, larger ones by 1, so a 0–1 slider moves 1%
    /// per press and a 0–100 slider moves one unit.
    /// </summary>
    float stepAmount
    {
        get
        {
            if (maxValue <= 1.25f)
                return 0.01f;
            else
                return 1f;
        }
    }

    Axis axis
    {
        get { return (m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft) ? Axis.Horizontal : Axis.Vertical; }
    }

    bool reverseValue
    {
        get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; }
    }

    public override void OnMove(AxisEventData eventData)
    {
        // An inactive or non-interactable slider leaves every move to base navigation.
        if (!IsActive() || !IsInteractable())
        {
            base.OnMove(eventData);
            return;
        }

        switch (eventData.moveDir)
        {
            case MoveDirection.Left:
                // A horizontal slider takes Left only when nothing is selectable to its left. A
                // reversed slider adds instead: RightToLeft at 0.5 with step 0.01 goes to 0.51.
                if (axis == Axis.Horizontal && FindSelectableOnLeft() == null)
                    Set(reverseValue ? value + stepAmount : value - stepAmount);
                else
                    base.OnMove(eventData);
                break;

            case MoveDirection.Right:
                // Right mirrors Left. Set clamps to the slider's range, so a step past either end
                // has no effect.
                if (axis == Axis.Horizontal && FindSelectableOnRight() == null)
                    Set(reverseValue ? value - stepAmount : value + stepAmount);
                else
                    base.OnMove(eventData);
                break;

            case MoveDirection.Up:
                // Up raises the value unless the slider runs TopToBottom, matching the horizontal
                // cases.
                if (axis == Axis.Vertical && FindSelectableOnUp() == null)
                    Set(reverseValue ? value - stepAmount : value + stepAmount);
                else
                    base.OnMove(eventData);
                break;

            case MoveDirection.Down:
                if (axis == Axis.Vertical && FindSelectableOnDown() == null)
                    Set(reverseValue ? value + stepAmount : value - stepAmount);
                else
                    base.OnMove(eventData);
                break;
        }
    }


}
