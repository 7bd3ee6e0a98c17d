using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The UI input module, with the stick's axes optionally inverted for menu navigation.
/// </summary>
public class CustomStandaloneInputModule : StandaloneInputModule
{
    public bool invertHorizontalAxis;
    public bool invertVerticalAxis;

    protected override Vector2 GetRawMoveVector()
    {
        Vector2 move = base.GetRawMoveVector();
        if (invertHorizontalAxis) move.x = -move.x;
        if (invertVerticalAxis) move.y = -move.y;
        return move;
    }
}
