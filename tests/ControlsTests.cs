/*
 * Drives the menus as a player would, through Host clicks, key presses and held axis values, to
 * rebind keys, a controller layout and stick axes, then checks each binding twice: by the text on
 * its bind button and by what the player does in game. The first test also restarts the host
 * between binding and checking, so what it asserts comes back from saved settings. The last test
 * runs one key press on its own thread so that a frame that never ends fails the test instead of
 * stopping the run.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class ControlsTests : GameTest
{
    [Fact]
    public void ReboundJumpKeyAndPickedLayoutAreKeptAfterARestart()
    {
        MainMenu();
        foreach (var button in new[] { "Options", "Controls", "Key Bindings Open", "Bind jump 1" })
            Assert.True(Host.Click(button), Log.ToString());
        Host.Frames(3);
        Host.Press(KeyCode.K);
        Host.Frames(2);
        // The bind button's label is the only check here that K was taken for jump.
        Assert.Equal("K", Find("Bind jump 1").GetComponent<TMPro.TextMeshProUGUI>().text);
        foreach (var button in new[] { "Key Bindings Back", "Controller Settings Open", "Next Layout" })
            Assert.True(Host.Click(button), Log.ToString());
        string layout = Find("Controller Name").GetComponent<TMPro.TextMeshProUGUI>().text;
        foreach (var button in new[] { "Axis Setup Open", "Calibrate Axes", "Bind lookXAxis" })
            Assert.True(Host.Click(button), Log.ToString());
        Host.Frames(3);
        // JAxis 11 moved off its calibrated rest while "Bind lookXAxis" waits is what the label
        // check after the restart expects to find bound to look X.
        Host.Axis("JAxis 11", 0.8f, 5);
        Host.Frames(20);

        // A full restart and a new game, so both the layout name and the axis binding must come
        // back from what was saved.
        Restart();
        NewGame();
        Assert.Equal(layout, Find("Controller Name").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("JAxis 11", Find("Bind lookXAxis").GetComponent<TMPro.TextMeshProUGUI>().text);
        // Yaw before and after holding the stick: any change shows look X now follows JAxis 11.
        var view = PlayerReferences.instance.cameraTransform.eulerAngles.y;
        Host.Axis("JAxis 11", 0.8f, 10);
        Assert.NotEqual(view, PlayerReferences.instance.cameraTransform.eulerAngles.y);
        var player = PlayerReferences.instance.playerTransform;
        float y = player.position.y;
        Host.Press(KeyCode.Space);
        Host.Frames(20);
        // Space must leave the height within 0.1 of where it was after 20 frames, since jump was
        // moved to K.
        Assert.InRange(player.position.y, y - 0.1f, y + 0.1f);
        Host.Press(KeyCode.K);
        // K must lift the player more than one unit within 30 frames.
        Assert.True(Host.Until(() => player.position.y > y + 1, 30));
        Assert.True(Engine.errorCount == 0, Log.ToString());
    }

    [Fact]
    public void AStickBoundThroughTheAxisWizardMovesThePlayer()
    {
        NewGame();
        var player = PlayerReferences.instance.playerTransform;
        float z = player.position.z;
        // Before the wizard the stick is unbound, so 30 frames of full deflection may shift z by
        // at most 0.1.
        Host.Axis("JAxis 9", -1, 30);
        Assert.InRange(player.position.z, z - 0.1f, z + 0.1f);

        // Calibrated at rest, the wizard asks for look Y, look X, forward, side and the two pad axes:
        // only forward is moved.
        Host.Press(KeyCode.Escape);
        foreach (var button in new[] { "Options", "Controls", "Controller Settings Open", "Axis Setup Open", "Calibrate Axes", "Bind Axes", "Skip Axis", "Skip Axis" })
            Assert.True(Host.Click(button), Log.ToString());
        Host.Axis("JAxis 9", -1, 5);
        // The three skips pass the side axis and the two pad axes; BindingKey must then clear
        // within 10 frames.
        for (int i = 0; i < 3; i++) Assert.True(Host.Click("Skip Axis"), Log.ToString());
        Assert.True(Host.Until(() => !GameManager.BindingKey, 10));
        Host.Press(KeyCode.Escape);
        Assert.True(Host.Until(() => GameManager.GAME_STATE == GameManager.GameState.Playing, 60));

        Host.Axis("JAxis 9", -1, 30);
        // With forward now bound, the same 30 frames must carry the player more than 3 units along
        // z.
        Assert.True(player.position.z > z + 3, Log.ToString());
        Assert.True(Engine.errorCount == 0, Log.ToString());
    }

    [Fact]
    public void WeaponSlotKeysBoundToAStickOrToOneKeyStillSwitch()
    {
        NewGame();
        var inventory = PlayerReferences.instance.inventory;
        inventory.weapons[1].found = true; // the repeater, as its pickup gives it
        // Slot 1 bound to a stick (calibrated at rest first), slot 2 of the keypad set to Num 1.
        Host.Press(KeyCode.Escape);
        foreach (var button in new[] { "Options", "Controls", "Controller Settings Open", "Axis Setup Open", "Calibrate Axes", "Controller Back", "Key Bindings Open", "Bind slot 1 1" })
            Assert.True(Host.Click(button), Log.ToString());
        Host.Frames(3);
        // JAxis 7 held at +1 is what the assertion below reads back as "J-Axis-7+".
        Host.Axis("JAxis 7", 1, 3);
        Assert.True(Host.Click("Bind slot 2 2"), Log.ToString());
        Host.Frames(3);
        Host.Press(KeyCode.Keypad1);
        Host.Frames(3);
        Assert.Equal(("J-Axis-7+", "Num 1"), (Find("Bind slot 1 1").GetComponent<TMPro.TextMeshProUGUI>().text, Find("Bind slot 2 2").GetComponent<TMPro.TextMeshProUGUI>().text));
        foreach (var button in new[] { "Key Bindings Back", "Controls Back", "Options Back", "Resume" })
            Assert.True(Host.Click(button), Log.ToString());
        Assert.True(Host.Until(() => GameManager.GAME_STATE == GameManager.GameState.Playing, 60));

        // The stick at rest leaves the 2 key after it working.
        Host.Press(KeyCode.Alpha2);
        Assert.True(Host.Until(() => inventory.currentWeapon == 1 && !inventory.switching, 60), Log.ToString());
        // Num 1, now both slots' key, picks the repeater already in hand: refused, and the frame ends.
        var press = new Thread(() => Host.Press(KeyCode.Keypad1)) { IsBackground = true };
        press.Start();
        Assert.True(press.Join(TimeSpan.FromSeconds(20)), "the shared slot key hangs the frame");
        // The refused switch must leave slot 1, the repeater, in hand.
        Assert.Equal(1, inventory.currentWeapon);
        Assert.True(Engine.errorCount == 0, Log.ToString());
    }
}
