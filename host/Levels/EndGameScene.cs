using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// "End Game": the ending video with its sound and the hold-to-skip prompt (EndGame); when the
/// video ends or is skipped, it loads the hub at the C1 spawn.
/// </summary>
public static class EndGameScene
{
    public static void Build()
    {
        new GameObject("End Game Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var canvas = Ui.Canvas("End Game Canvas").transform;
        var end = new GameObject("End Game").AddComponent<EndGame>();
        end.videoPlayer = Ui.RawImage("Ending Video", canvas).gameObject.AddComponent<VideoPlayer>();
        end.videoPlayer.playOnAwake = false;
        end.videoPlayer.clip = new VideoClip { name = "Ending", length = 20 };
        end.videoSound = MenuScene.Emitter("Ending Sound", "event:/Cutscenes/Ending", end.transform);
        end.skipText = Ui.Text("Skip Text", canvas, "Hold to skip");
        end.skipText.color = new Color(1, 1, 1, 0);
        end.skipCircle = Ui.Image("Skip Circle", canvas);
        end.skipCircle.fillAmount = 0;
    }
}
