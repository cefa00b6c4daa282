/*
 * Drives the brushing scene's Bluetooth link against BLE peripherals added in each test. It covers
 * a scan that passes over other devices and subscriptions in a fixed order. It also covers the
 * place-brush message and button, and how rotations and shakes move the model. Lost and regained
 * packets, disconnects, shutdown, battery level and language are checked as well. Turn sends one
 * accelerometer packet, then one quaternion packet, and advances a frame. Ready builds on Turn to
 * reach the state where each sample sets the model's rotation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenraRix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using BLE = BluetoothLEHardwareInterface;
using States = BluetoothIndicatorScript.States;

// The Bluetooth link of the brushing scene against the simulated Grush brush.
public class LinkTests : TestHost
{
    /// <summary>
    /// The English text of the message asking for the brush, compared in several tests.
    /// </summary>
    const string PlaceBrush = "Hold the brush level and push its button";

    // The text of the message the scene shows, or "" when none is open.
    internal static string Message(BrushingScene scene)
    {
        foreach (var m in scene.Messages.theMessages)
            if (m.gameObject.activeSelf) return m.transform.GetChild(2).GetComponent<Text>().text;
        return "";
    }

    // The brush sends a motion sample with its button pushed: the accelerometer, then its orientation.
    internal static void Turn(BLE.Peripheral brush, Quaternion q, float y = 0)
    {
        // x 0, the given y, z 1 and the button flag set, so every call counts as a pushed button.
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, y, 1, true));
        BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(q));
        // One 0.05 s frame lets the scene handle both packets before the caller asserts.
        Host.Frame(0.05f);
    }

    // Connected, the button pushed and the origin set level; past 10 s of game time each sample
    // sets the model's rotation outright.
    internal static BrushingScene Ready(out BLE.Peripheral brush)
    {
        var scene = Connected(out brush);
        // The first pushed sample closes the place-brush message and becomes the origin; the
        // second arrives with the origin already set.
        Turn(brush, Quaternion.identity);
        Turn(brush, Quaternion.identity);
        // Tops game time up to 10.1 s, however long connecting took, passing the 10 s mark.
        Run(10.1f - Time.time);
        return scene;
    }

    [Fact]
    public void ScanPassesOverOtherDevicesThenSubscribesInOrderUntilConnected()
    {
        // A device offering only the standard battery service (180F, level characteristic 2A19),
        // which the scene must pass over.
        BLE.AddPeripheral(new BLE.Peripheral("Speaker", "AA:00:00:00:00:01").AddService("180F", "2A19"));
        var scene = BrushingScene.Build();
        // After 1.8 s the status names the device it found, and scanning goes on.
        Run(1.8f);
        Assert.Equal("device: Speaker looking for Grush", scene.Status.text);
        Assert.Equal(States.Connecting, scene.Indicator.State);
        Assert.True(BLE.Scanning);
        // The blue icon blinks once a second while connecting.
        var blink = new List<bool>();
        // One sample a second: off, on, off.
        for (int i = 0; i < 3; i++) { blink.Add(scene.Indicator.BlueIcon.activeSelf); Run(1); }
        Assert.Equal(new[] { false, true, false }, blink);

        var brush = BLE.AddPeripheral(BLE.SimulatedGrush());
        var shown = new List<string>();
        // Up to 100 frames of 0.05 s, 5 s in all; each status naming a subscription or the
        // connection is recorded, skipping repeats in a row.
        for (int i = 0; i < 100 && scene.Status.text != " connected true"; i++)
        {
            Host.Frame(0.05f);
            string text = scene.Status.text;
            if ((text.StartsWith("subscribed") || text.Contains("connected true")) && (shown.Count == 0 || shown[shown.Count - 1] != text)) shown.Add(text);
        }
        // The quaternion, accelerometer, upload and OTA characteristics are subscribed in that
        // order before the connection is reported.
        Assert.Equal(new[] { "subscribed to quat", "subscribed to accel", "subscribed to upload", "subscribed to grush ota", " connected true" }, shown);
        Assert.Equal(States.Connected, scene.Indicator.State);
        Assert.True(brush.Connected);
        Assert.True(Game.mBlueToothOpened);
    }

    [Fact]
    public void PlaceBrushMessageWaitsForTheButtonAndTheFirstOrientationClosesIt()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        // Motion arrives with the button not pushed, so the place-brush message opens and its
        // voice plays.
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, false));
        BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(Quaternion.AngleAxis(40, Vector3.up)));
        Run(0.1f);
        Assert.Equal(PlaceBrush, Message(scene));
        // Voice clip 0 is the English one, as in the language theory below.
        Assert.Equal(1, scene.Sound.voiceClip[0].playCount);
        Assert.False(scene.LiveGrush.ButtonPushed);

        // The button alone does not close the message; an orientation that follows it does.
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, true));
        Run(0.1f);
        Assert.True(scene.LiveGrush.ButtonPushed);
        Assert.Equal(PlaceBrush, Message(scene));

        // The first orientation is the origin: the model stays where it stood.
        Turn(brush, Quaternion.AngleAxis(40, Vector3.up));
        Assert.Equal("", Message(scene));
        // The 40° yaw became the origin, so the model keeps the identity rotation.
        Assert.Equal(Quaternion.identity.eulerAngles, scene.LiveGrush.transform.localRotation.eulerAngles);
        Run(10.1f - Time.time);
        // Past 10 s, 30° about x on top of the 40° origin: only the 30° relative to the origin
        // shows, as z on the model, because brush x turns the model about z.
        Turn(brush, Quaternion.AngleAxis(30, Vector3.right) * Quaternion.AngleAxis(40, Vector3.up));
        Assert.Equal(30f, scene.LiveGrush.transform.localRotation.eulerAngles.z, 2);
    }

    [Fact]
    public void TheModelTurnsWithRemappedAxesAndMirrorsLeftHanded()
    {
        BLE.Peripheral brush;
        var scene = Ready(out brush);
        var model = scene.LiveGrush.transform;
        // The brush's x, y, z turn the model about z, -x, y.
        Turn(brush, Quaternion.AngleAxis(30, Vector3.forward));
        // Compared as strings so float noise below the printed precision of the Euler angles
        // cannot fail the test; 30° about brush z shows as 30° about model y.
        Assert.Equal(new Vector3(0, 30, 0).ToString(), model.localEulerAngles.ToString());
        Turn(brush, Quaternion.AngleAxis(-20, Vector3.up));
        // -20° about brush y shows as +20° about model x, the -x of the mapping.
        Assert.Equal(new Vector3(20, 0, 0).ToString(), model.localEulerAngles.ToString());

        scene.LiveGrush.IsLeftHanded = true;
        Turn(brush, Quaternion.AngleAxis(30, Vector3.forward));
        // Turned over and yawing the other way: forward ends at (0.5, 0, -0.87) instead of (0.5, 0, 0.87).
        var forward = model.localRotation * Vector3.forward;
        Assert.Equal(0.5f, forward.x, 3);
        Assert.Equal(-0.866f, forward.z, 3);
    }

    [Fact]
    public void AShakenOrTwistedBrushShakesTheModel()
    {
        BLE.Peripheral brush;
        // The origin is set but game time is still under 10 s.
        var scene = Connected(out brush);
        Turn(brush, Quaternion.identity);
        Turn(brush, Quaternion.identity);
        var model = scene.Movement.transform;
        Run(1);
        // After a second at rest the shake offset is zero.
        Assert.Equal(Vector3.zero, model.localPosition);

        // Accelerometer y swings by 1 g each sample: sideways shake.
        float x = 0, y = 0;
        // y alternates between 0 and 1 g; the sideways peak is 0.5, with no vertical offset.
        for (int i = 0; i < 10; i++) { Turn(brush, Quaternion.identity, i % 2); x = Math.Max(x, model.localPosition.x); y = Math.Max(y, model.localPosition.y); }
        Assert.Equal(0.5f, x);
        Assert.Equal(0f, y);
        // A second of rest between the two shakes.
        Run(1);
        // A roll of 10 degrees each sample (40 in 0.2 s): vertical shake.
        for (int i = 0; i < 10; i++) { Turn(brush, Quaternion.AngleAxis(100 + 10 * i, Vector3.right)); y = Math.Max(y, model.localPosition.y); }
        // The repeated rolls give a vertical peak of 1.
        Assert.Equal(1f, y);
    }

    [Fact]
    public void WithoutMotionPacketsFor2SecondsCommunicationsAreLost()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        // 1.5 s without motion packets still counts as connected; 0.6 s more passes the 2 s limit.
        Run(1.5f);
        Assert.Equal(States.Connected, scene.Indicator.State);
        Run(0.6f);
        Assert.Equal(States.LostCommunications, scene.Indicator.State);
        Assert.Equal("Not receiving the brush", Message(scene));
        Assert.True(scene.Indicator.RedIcon.activeSelf);
        Assert.False(scene.Indicator.BlueIcon.activeSelf);
        // One second later the red icon is off again.
        Run(1);
        Assert.False(scene.Indicator.RedIcon.activeSelf);
    }

    [Fact]
    public void PacketsComingBackReconnectTheIndicatorAndCloseNotReceiving()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        // Lost while the brush waits for its button.
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, false));
        // 2.1 s without packets, past the 2 s limit.
        Run(2.1f);
        Assert.Equal("Not receiving the brush", Message(scene));
        // Any motion packet, even one with the button not pushed, restores Connected and closes
        // the message.
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, false));
        Run(0.1f);
        Assert.Equal(States.Connected, scene.Indicator.State);
        Assert.Equal("", Message(scene));
        // Lost after the button was pushed.
        Turn(brush, Quaternion.identity);
        Run(2.1f);
        Assert.Equal(States.LostCommunications, scene.Indicator.State);
        // One pushed sample is enough to come back.
        Turn(brush, Quaternion.identity);
        Assert.Equal(States.Connected, scene.Indicator.State);
        Assert.Equal("", Message(scene));
    }

    [Fact]
    public void ADisconnectFromTheDeviceResetsAndScansAgain()
    {
        BLE.Peripheral brush;
        var scene = Ready(out brush);
        Turn(brush, Quaternion.AngleAxis(30, Vector3.forward));
        // The model is turned away from identity so that its reset during the disconnect can be
        // seen.
        Assert.NotEqual(Quaternion.identity.eulerAngles, scene.LiveGrush.transform.localRotation.eulerAngles);

        // The brush side drops the link.
        BLE.Disconnect(brush.Address);
        var states = new List<States>();
        var status = new List<string>();
        // Records each new indicator state and status text, skipping repeats in a row. It stops
        // once a state has been seen and the status reports the connection again, or after 100
        // frames.
        for (int i = 0; i < 100 && (states.Count == 0 || scene.Status.text != " connected true"); i++)
        {
            Host.Frame(0.05f);
            if (states.Count == 0 || states[states.Count - 1] != scene.Indicator.State) states.Add(scene.Indicator.State);
            if (status.Count == 0 || status[status.Count - 1] != scene.Status.text) status.Add(scene.Status.text);
            // While disconnected, the button flag, the Bluetooth-opened flag and the model's
            // rotation are all reset.
            if (scene.Indicator.State == States.Disconnect)
            {
                Assert.False(scene.LiveGrush.ButtonPushed);
                Assert.False(Game.mBlueToothOpened);
                Assert.Equal(Quaternion.identity.eulerAngles, scene.LiveGrush.transform.localRotation.eulerAngles);
            }
        }
        // The scene goes back to Connecting and connects again on its own.
        Assert.Equal(new[] { States.Connected, States.Disconnect, States.Connecting, States.Connected }, states);
        Assert.Contains("start scan", status);
        Assert.True(brush.Connected);
        // The quaternion characteristic is subscribed again after the reconnect.
        Assert.True(BLE.IsSubscribed(brush.Address, BLE.GrushQuat));
    }

    [Fact]
    public void TheDeinitializeButtonUnsubscribesDeinitializesAndRunsTheCallback()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var canvas = BrushingScene.Add("EditorCanvas", scene.Root.transform);
        var button = BrushingScene.Add<EditorOnlyButton>("Deinitialize", canvas.transform);
        button.ParentCanvas = canvas;
        Run(0.1f);
        // Not the editor: the editor's canvas is hidden.
        Assert.False(canvas.activeSelf);

        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured to find the shutdown log line; the finally block restores it.
        Console.SetOut(log);
        try
        {
            // The accelerometer, then the quaternion, then the link goes.
            button.OnDeinitializeButton();
            // Right after the call only the accelerometer is unsubscribed; the quaternion follows
            // a frame later.
            Assert.False(BLE.IsSubscribed(brush.Address, BLE.GrushAccel));
            Assert.True(BLE.IsSubscribed(brush.Address, BLE.GrushQuat));
            Host.Frame(0.05f);
            Assert.False(BLE.IsSubscribed(brush.Address, BLE.GrushQuat));
            // The link is still up here and goes within the next 3 s.
            Assert.True(brush.Connected);
            Run(3);
        }
        finally { Console.SetOut(console); }
        Assert.Contains("shutdown complete", log.ToString());
        Assert.False(brush.Connected);
        // No new scan starts after this shutdown, unlike after the disconnect above.
        Assert.False(BLE.Scanning);
    }

    [Fact]
    public void TheBatteryLevelShowsOnceConnected()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        // The commands characteristic is subscribed on connecting and carries the battery level.
        Assert.True(BLE.IsSubscribed(brush.Address, BLE.GrushCommands));
        BLE.Notify(brush.Address, BLE.GrushCommands, BLE.BatteryPacket(3));
        Run(0.1f);
        // Level 3 shows as 75%, so each step is 25%; level 2 in the next test gives 50%.
        Assert.Equal("75%", scene.Battery.text);
    }

    [Fact]
    public void AfterShutdownTheReconnectSubscribesTheBatteryAgain()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        // Shutdown with a null callback; the scene then reconnects without help, and the battery
        // must be subscribed again.
        scene.Api.Shutdown(null);
        Run(0.5f);
        Until(() => scene.Status.text == " connected true");
        BLE.Notify(brush.Address, BLE.GrushCommands, BLE.BatteryPacket(2));
        Run(0.1f);
        Assert.Equal("50%", scene.Battery.text);
    }

    [Fact]
    public void TheButtonImageShowsWhileTheBrushWaitsForItsButton()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var push = scene.LiveGrush.GrushButtonPush;
        // The image shows while the connected brush waits for its button.
        Assert.True(push.ImageGrushButton.activeSelf);
        Turn(brush, Quaternion.identity);
        Assert.False(push.ImageGrushButton.activeSelf);
        // The first pushed sample hides the image and plays AudioBegin once.
        Assert.Equal(1, push.AudioBegin.playCount);
    }

    /// <summary>
    /// The voice index steps by 12 per language: 0 English, 12 Chinese, 24 Japanese, 36 Spanish;
    /// only Chinese changes the message texts.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.ChineseSimplified, 12, "请水平持有牙刷按下按钮", "搜索牙刷")]
    [InlineData(SystemLanguage.English, 0, PlaceBrush, "Searching for the brush")]
    [InlineData(SystemLanguage.Japanese, 24, PlaceBrush, "Searching for the brush")]
    [InlineData(SystemLanguage.Spanish, 36, PlaceBrush, "Searching for the brush")]
    public void MessagesAreChineseOnAChineseSystemAndTheVoiceFollowsTheLanguage(SystemLanguage language, int voice, string placeBrush, string searching)
    {
        Application.systemLanguage = language;
        var scene = BrushingScene.Build();
        Run(0.1f);
        // PlaceBrush plays the voice clip for the system language, at the index given in the
        // theory data.
        scene.Messages.PlaceBrush();
        Assert.Equal(placeBrush, Message(scene));
        Assert.Equal(1, scene.Sound.voiceClip[voice].playCount);
        scene.Messages.Scanning();
        Assert.Equal(searching, Message(scene));
    }

    [Fact]
    public void TheBeginButtonPushesTheBrushButtonAndPlaysTheMusic()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var begin = BrushingScene.Add<Begin>("Begin", scene.Root.transform);
        begin.bg = BrushingScene.Add<AudioSource>("bg", begin.transform);
        // A not-pushed packet opens the place-brush message first.
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, false));
        Run(0.1f);
        Assert.Equal(PlaceBrush, Message(scene));

        // After these two calls a single orientation, with no pushed accelerometer packet, is
        // enough for the brush to count as pushed and close the message.
        begin.mMakeVisibility();
        begin.playBg();
        BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(Quaternion.identity));
        Run(0.1f);
        Assert.True(scene.LiveGrush.ButtonPushed);
        Assert.Equal("", Message(scene));
        // The background music is playing.
        Assert.True(begin.bg.isPlaying);
    }
}
