using UnityEngine;

/// <summary>
/// "Intro Level": moving and looking (a ladder, a slow zone, a slipgate, a turning platform) and the
/// tutorial triggers. The slipgate ahead carries the player on east, to the exit.
/// </summary>
public static class IntroLevel
{
    public static void Build() => Level.Build("Intro", StoryProgression.Intro, "Hub", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        // A ladder up a wall.
        Level.Box("Ladder Wall", new Vector3(10, 5, 21), new Vector3(4, 10, 1));
        Level.Trigger("Ladder", new Vector3(10, 5, 20), new Vector3(2, 10, 1.2f), 2).tag = "Ladder";

        // A zone that halves the player's speed.
        Level.Trigger("Slow Zone", new Vector3(-10, 1, 20), new Vector3(6, 2, 6), 0).AddComponent<SlowInside>();

        // A slipgate that carries the player to its target.
        var target = new GameObject("Slipgate Target");
        target.transform.position = new Vector3(50, 1.1f, 50);
        target.transform.rotation = Quaternion.Euler(0, 90, 0);
        var gate = Level.Trigger("Slipgate", new Vector3(0, 1, 40), new Vector3(2, 2, 2), 2).AddComponent<Slipgate>();
        gate.targetTransform = target.transform;
        gate.delayTime = 0.1f;
        Level.Exit(new Vector3(70, 1.9f, 50), 90);

        // A turning platform set into the floor, that carries whoever stands on it.
        var platform = Level.Box("Turning Platform", new Vector3(-30, -0.25f, -20), new Vector3(6, 0.5f, 6));
        platform.AddComponent<RotateOverTime>().rotateAxis = Vector3.up;
        platform.GetComponent<RotateOverTime>().rotateStrength = 30;
        var ride = Level.Trigger("Platform Rider", new Vector3(-30, 1, -20), new Vector3(6, 2, 6), 2);
        ride.transform.SetParent(platform.transform, true);
        ride.AddComponent<ParentOnCollision>();

        // A tutorial trigger in the way forward.
        var tutorial = Object.FindObjectOfType<TutorialScript>(true);
        var trigger = Level.Trigger("Jump Tutorial", new Vector3(-20, 1, 10), new Vector3(4, 2, 4), 2).AddComponent<SendEventOnCollision>();
        trigger.collisionEvent.AddListener(() =>
        {
            tutorial.ChangeBody("Press <jump> to jump. Hold it to keep hopping.");
            tutorial.SendTutorial();
        });
    }
}
