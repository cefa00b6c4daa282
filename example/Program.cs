// The start: the brushing scene against the simulated Grush brush. It prints what the screen shows
// as it changes: the Bluetooth indicator, the status text, the open message and the model's rotation.
using System;
using UnityEngine;
using UnityEngine.UI;
using BLE = BluetoothLEHardwareInterface;

public static class Program
{
    const float Frame = 0.05f;
    static BrushingScene scene;
    static string shown = "";

    public static void Main(string[] args)
    {
        BLE.LogToConsole = false;
        BLE.AddPeripheral(new BLE.Peripheral("Speaker", "AA:00:00:00:00:01").AddService("180F", "2A19"));
        var brush = BLE.AddPeripheral(BLE.SimulatedGrush());
        scene = BrushingScene.Build();
        Run(0.1f);
        scene.Pause.UnPauseTheGame();

        for (int i = 0; i < 200 && !scene.Status.text.Contains("connected true"); i++) Run(Frame);

        Console.WriteLine("-- the brush is held level, then its button is pushed");
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, false));
        Run(Frame);
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, true));
        Run(Frame);
        BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(Quaternion.identity));
        Run(Frame);

        Console.WriteLine("-- the brush turns 90 degrees about its long axis");
        for (int step = 1; step <= 9; step++)
        {
            BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, true));
            BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(Quaternion.AngleAxis(step * 10, Vector3.right)));
            Run(0.5f);
        }
        Console.WriteLine("model rotation " + scene.LiveGrush.transform.localRotation.eulerAngles);
    }

    static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f; t += Frame)
        {
            Host.Frame(Frame);
            Show();
        }
    }

    static void Show()
    {
        string message = "";
        foreach (var m in scene.Messages.theMessages)
            if (m.gameObject.activeSelf) message = m.transform.GetChild(2).GetComponent<Text>().text;
        string now = string.Format("indicator {0} | status \"{1}\" | message \"{2}\" | model {3}",
            scene.Indicator.State, scene.Status.text, message, scene.LiveGrush.transform.localRotation.eulerAngles);
        if (now != shown) Console.WriteLine(string.Format("{0,6:F2}s  {1}", Time.time, now));
        shown = now;
    }
}
