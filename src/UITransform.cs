/*
 * Eases a RectTransform each frame toward a target anchored position, using unscaled time. The
 * target can switch between the resting position and position2, or take a new x or y.
 */
using UnityEngine;

public class UITransform: MonoBehaviour
{
    public GameObject mainSelection;
    public Vector3 restingPosition, position2;
    private Vector3 targetPosition;
    public float transitionDelay = 0.1f;
    private RectTransform t;
    private string ourTargetName = "rest";
    void Start()
    {
        t = GetComponent<RectTransform>();
        targetPosition = restingPosition;

    }

    // Update is called once per frame
    void Update()
    {
        // Each frame closes transitionDelay × dt of the remaining gap: with 0.1 and 0.016 s that
        // is about 0.16% per frame.
        t.anchoredPosition3D = Vector3.Lerp(t.anchoredPosition3D, targetPosition, transitionDelay * Time.unscaledDeltaTime);
    }

    public void ChangePosition()
    {
        targetPosition = position2;
        ourTargetName = "new";
    }

    public void ResetPosition()
    {
        targetPosition = restingPosition;
        ourTargetName = "rest";
    }

    public void UpdateNewXPosition(float X)
    {
        // Passing the current target x again sets it to 0: passing 40 when the target x is already
        // 40 gives 0.
        if (targetPosition.x != X)
        {


            targetPosition.x = X;
        }
        else
            targetPosition.x = X - X;
    }

    public void UpdateNewYPosition(float Y)
    {
        if (targetPosition.y != Y)
        {


            targetPosition.y = Y;
        }
        else
            targetPosition.y = Y - Y;
    }

    public void InvertPosition()
    {
        // ourTargetName records which of the two positions is targeted; setting x or y alone
        // leaves it unchanged.
        if (ourTargetName == "rest")
            ChangePosition();
        else
            ResetPosition();
    }
}
