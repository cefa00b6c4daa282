/*
 * Builds the brushing scene beside a simulated brush and another peripheral, then runs frames
 * until the status reports a connection, recording each change of indicator state. It then sends
 * accelerometer and quaternion packets and checks that the model's rotation follows the brush.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using BLE = BluetoothLEHardwareInterface;

public class StartTests : TestHost
{
    [Fact]
    public void TheBrushingSceneConnectsToTheSimulatedBrushAndTheModelFollowsIt()
    {
        // A peripheral with another service, listed ahead of the brush.
        BLE.AddPeripheral(new BLE.Peripheral("Speaker", "AA:00:00:00:00:01").AddService("180F", "2A19"));
        var brush = BLE.AddPeripheral(BLE.SimulatedGrush());
        var scene = BrushingScene.Build();
        var states = new List<BluetoothIndicatorScript.States>();
        // At most 200 frames of 0.05 s, which is 10 s of connection time.
        for (int i = 0; i < 200 && !scene.Status.text.Contains("connected true"); i++)
        {
            Host.Frame(0.05f);
            // A state is recorded only when it differs from the last one.
            if (states.Count == 0 || states[states.Count - 1] != scene.Indicator.State) states.Add(scene.Indicator.State);
        }
        Assert.Equal(" connected true", scene.Status.text);
        Assert.Equal(new[] { BluetoothIndicatorScript.States.Disconnect, BluetoothIndicatorScript.States.Connecting, BluetoothIndicatorScript.States.Connected }, states);
        Assert.True(brush.Connected);
        foreach (var c in new[] { BLE.GrushQuat, BLE.GrushAccel, BLE.GrushUpload, BLE.OtaServStatus })
            Assert.True(BLE.IsSubscribed(brush.Address, c), c);

        // The game is unpaused before samples are sent.
        scene.Pause.UnPauseTheGame();
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, true));
        Run(0.1f);
        BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(Quaternion.identity));
        Run(0.1f);
        // Past 10 s of game time each sample sets the rotation outright.
        Run(6);
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, true));
        BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(Quaternion.AngleAxis(90, Vector3.right)));
        Run(0.1f);
        // The brush's x axis is the model's z axis.
        Assert.Equal(90f, scene.LiveGrush.transform.localRotation.eulerAngles.z, 2);
        Assert.Equal(BluetoothIndicatorScript.States.Connected, scene.Indicator.State);
    }
}
