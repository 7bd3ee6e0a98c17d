using System.Linq;
using System.Text.RegularExpressions;
using FMODUnity;
using UnityEngine;
using Xunit;

public class VoiceTests : GameTest
{
    [Fact]
    public void HigherPriorityLineWinsAndTheOtherPlaysAfterItsCooldown()
    {
        GoToLevel("C1L6");
        var vm = PlayerReferences.instance.voiceManager;
        int startedBefore = RuntimeManager.started.Count;

        Assert.Equal(VoiceClip.ReturnReason.Complete, vm.painGrunt.PlayClip());
        Assert.Equal(VoiceClip.ReturnReason.PlayingHigherPrioritySound, vm.landingGrunt.PlayClip());
        Assert.Equal(new[] { "event:/Player/Caroline/Pain" }, RuntimeManager.started.Skip(startedBefore));

        Assert.True(Host.Until(() => vm.painGrunt.currentCoolOff <= 0));
        Assert.Equal(VoiceClip.ReturnReason.Complete, vm.landingGrunt.PlayClip());
        Assert.Equal("event:/Player/Caroline/Landing Grunt", RuntimeManager.started.Last());
    }

    [Fact]
    public void ALineComesOffCooldownWhileThePlayerMoves()
    {
        GoToLevel("C1L6");
        var vm = PlayerReferences.instance.voiceManager;
        Assert.Equal(VoiceClip.ReturnReason.Complete, vm.painGrunt.PlayClip());

        // Moving restarts the idle line's cool-off every physics step. The walk is south from the
        // corridor into the hall: each audio room sets its room size as it is entered.
        PlayerReferences.instance.transform.position = new Vector3(-40, 1.1f, -30);
        PlayerReferences.instance.mouseLook.yRotation = 180;
        Input.SetKey(KeyCode.W, true);
        Assert.True(Host.Until(() => vm.painGrunt.currentCoolOff <= 0, 120));
        Input.SetKey(KeyCode.W, false);
        Assert.Equal(VoiceClip.ReturnReason.Complete, vm.painGrunt.PlayClip());

        Input.SetKey(KeyCode.W, true);
        Assert.True(Host.Until(() => Regex.IsMatch(Log.ToString(), "FMOD parameter: Room Size = 1\n(.*\n)*FMOD parameter: Room Size = 3\n"), 120), Log.ToString());
        Input.SetKey(KeyCode.W, false);
    }

    /// <summary>The hum ambience from the start; the radio's line, then its event: the alarm
    /// ambience and the intercom's other line (PlayOtherEvent); after that the intercom's trigger
    /// plays its own line again, and a load keeps the alarm.</summary>
    [Fact]
    public void RadioLineFiresAlarmAndIntercomReplyThenIntercomPlaysItsOwnLine()
    {
        GoToLevel("C1L6");
        Assert.True(Find("Ambience Hum").GetComponent<StudioEventEmitter>().IsPlaying());
        var intercom = Find("Intercom").GetComponent<VoiceManagerEventEmitter>();
        int startedBefore = RuntimeManager.started.Count;
        string[] Heard() => RuntimeManager.started.Skip(startedBefore).Where(e => e.StartsWith("event:/Dialogue") || e.StartsWith("event:/Ambience")).ToArray();

        PlayerReferences.instance.transform.position = new Vector3(40, 1.1f, 40);
        Assert.True(Host.Until(() => Heard().Length == 3 && !intercom.IsPlaying()), string.Join(", ", Heard()));
        Assert.Equal(new[] { "event:/Dialogue/C1L6/Radio", "event:/Ambience/C1L6/Alarm", "event:/Dialogue/C1L6/Intercom Reply" }, Heard());
        Assert.False(Find("Radio").activeSelf);
        Assert.False(Find("Ambience Hum").GetComponent<StudioEventEmitter>().IsPlaying());

        Host.Frames(2);
        PlayerReferences.instance.transform.position = new Vector3(-40, 1.1f, 40);
        Assert.True(Host.Until(() => Heard().Length == 4));
        Assert.Equal("event:/Dialogue/C1L6/Intercom", Heard()[3]);
        Assert.Equal(0, Engine.errorCount);

        // A quick save and load keeps the alarm ambience.
        QuickSave();
        Loads(() => Host.Press(KeyCode.F9));
        Assert.True(Find("Ambience Alarm").GetComponent<StudioEventEmitter>().IsPlaying());
        Assert.False(Find("Ambience Hum").GetComponent<StudioEventEmitter>().IsPlaying());
    }

    /// <summary>The intercom turned off and on again in the middle of its line plays it again the
    /// next time its trigger is entered.</summary>
    [Fact]
    public void AnEmitterTurnedOffMidLinePlaysAgainOnceBackOn()
    {
        GoToLevel("C1L6");
        var player = PlayerReferences.instance.transform;
        int Heard() => RuntimeManager.started.Count(e => e == "event:/Dialogue/C1L6/Intercom");
        player.position = new Vector3(-40, 1.1f, 40);
        Assert.True(Host.Until(() => Heard() == 1));
        var intercom = Find("Intercom");
        intercom.SetActive(false);
        intercom.SetActive(true);
        player.position = new Vector3(0, 1.1f, 0);
        Host.Frames(90);

        player.position = new Vector3(-40, 1.1f, 40);
        Assert.True(Host.Until(() => Heard() == 2, 60));
    }
}
