using System;
using System.IO;
using UnityEngine;
using Xunit;
using BLE = BluetoothLEHardwareInterface;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine, no BLE devices and fresh PlayerPrefs.
public abstract class TestHost
{
    protected TestHost()
    {
        Host.Reset();
        BLE.Reset();
        BLE.LogToConsole = false;
        Host.Strict = true;
        Application.systemLanguage = SystemLanguage.English;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "FenraRixTests", Guid.NewGuid().ToString("N"));
    }

    protected static void Run(float seconds) { Host.Run(seconds); }

    // Runs frames until the condition holds: the server stand-in answers on other threads.
    public static void Until(Func<bool> done)
    {
        for (int i = 0; i < 2000 && !done(); i++) { Host.Frame(0.05f); System.Threading.Thread.Sleep(5); }
        Host.Frame(0.05f);
    }

    // The brushing scene with the simulated brush connected and the game ready.
    protected static BrushingScene Connected(out BLE.Peripheral brush)
    {
        brush = BLE.AddPeripheral(BLE.SimulatedGrush());
        var scene = BrushingScene.Build();
        Run(0.1f);
        scene.Pause.UnPauseTheGame();
        for (int i = 0; i < 200 && !scene.Status.text.Contains("connected true"); i++) Run(0.05f);
        return scene;
    }
}
