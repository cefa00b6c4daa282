// The start: the brushing scene against the simulated Grush brush, then a game of Tooth Castle. It
// prints what the screen shows as it changes: the Bluetooth indicator, the status text, the open
// message and the model's rotation; then the monster's placements and kills, the clock, the score,
// the winning screen and the summary, and what the app sends to the server stand-in. The scripts' own
// logs are left out, but for errors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BLE = BluetoothLEHardwareInterface;

/// <summary>
/// Runs both scenes on a fixed step, sending the simulated brush's packets and printing each change
/// it watches, with Time.time in seconds before every line.
/// </summary>
public static class Program
{
    const float Frame = 0.05f;
    /// <summary>
    /// The real console, saved before Main redirects Console.Out; Print always writes here.
    /// </summary>
    static TextWriter screen;
    static BrushingScene scene;
    static ToothCastleScene game;
    static BLE.Peripheral brush;
    static AppServer server;
    /// <summary>
    /// How many server requests ShowSent has printed already; it skips these on each call.
    /// </summary>
    static int sent;
    /// <summary>
    /// The last orientation sent; Run resends it while streaming, so the brush keeps reporting the
    /// same twist.
    /// </summary>
    static Quaternion held = Quaternion.identity;
    static bool streaming;
    static string shown = "";

    // Passes on only the scripts' errors.
    class ErrorsOnly : TextWriter
    {
        public override Encoding Encoding { get { return Encoding.UTF8; } }
        /// <summary>
        /// Characters written any other way are dropped, since the base writer's Write overloads
        /// end in Write(char).
        /// </summary>
        public override void Write(char value) { }
        public override void WriteLine(string value) { if (value != null && value.StartsWith("Error:")) screen.WriteLine(value); }
    }

    static void Print(string line) { screen.WriteLine(line); }

    public static void Main(string[] args)
    {
        // This must come before SetOut, or Print would write into ErrorsOnly and be lost.
        screen = Console.Out;
        server = AppServer.Start();
        Console.SetOut(new ErrorsOnly());
        BLE.LogToConsole = false;
        // A peripheral that is not the brush, offering a battery service and level characteristic,
        // is listed before it.
        BLE.AddPeripheral(new BLE.Peripheral("Speaker", "AA:00:00:00:00:01").AddService("180F", "2A19"));
        brush = BLE.AddPeripheral(BLE.SimulatedGrush());
        scene = BrushingScene.Build();
        Run(0.1f);
        scene.Pause.UnPauseTheGame();

        // This waits at most 200 frames, ten seconds of scene time, for the status text to report
        // the connection.
        for (int i = 0; i < 200 && !scene.Status.text.Contains("connected true"); i++) Run(Frame);

        Print("-- Tooth Castle is loaded");
        game = ToothCastleScene.Build(scene, false, server.AppAddress);
        Run(Frame);
        Print(string.Format("start screen shown {0}, time scale {1}", game.Monster.startScreen.visible, Time.timeScale));
        Print("-- the start screen's button is tapped");
        game.TapStart(true);
        Run(Frame);

        Print("-- the brush is held level, then its button is pushed");
        // The two accelerometer packets differ only in their last argument, the button flag; the
        // identity quaternion then sends the untwisted orientation.
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, false));
        Run(Frame);
        BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, true));
        Run(Frame);
        BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(Quaternion.identity));
        Run(Frame);

        Print("-- the brush turns 90 degrees about its long axis");
        // Nine steps of 10 degrees about the x axis reach 90; each step runs 0.5 s, which is ten
        // frames, and leaves held at the latest angle.
        for (int step = 1; step <= 9; step++)
        {
            BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, true));
            BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(held = Quaternion.AngleAxis(step * 10, Vector3.right)));
            Run(0.5f);
        }
        Print("model rotation " + scene.LiveGrush.transform.localRotation.eulerAngles);

        Print("-- the brush is held on each surface the monster sits on until it moves on");
        streaming = true;
        // Surfaces are indexed 0 to 23, so the loop ends when the index passes the last one or
        // after 600 s of scene time.
        while (game.Monster.currentSurface < 24 && Time.time < 600)
        {
            var surface = game.MonsterSurface();
            int at = game.Monster.currentSurface;
            // The brush enters the monster's surface, frames run until the monster's index
            // changes, and then the brush leaves that same collider.
            Host.Trigger(scene.Brush, surface, true);
            while (game.Monster.currentSurface == at && Time.time < 600) Run(Frame);
            Host.Trigger(scene.Brush, surface, false);
        }
        Print("-- the winning screen's leave button is tapped");
        Run(5);
        game.Leave.SureClick();
        Run(Frame);
        // The last replies come in on the server's thread.
        System.Threading.Thread.Sleep(500);
        ShowSent();
        server.Dispose();
    }

    // What reached the server since last shown: a tooth record as its surface and duration, anything
    // else with its fields.
    static void ShowSent()
    {
        List<AppServer.Request> now;
        // Requests are added on the server's thread, so the list is read under its lock;
        // Skip(sent) keeps only those not yet printed.
        lock (server.Requests) now = server.Requests.Skip(sent).ToList();
        sent += now.Count;
        foreach (var group in now.GroupBy(r => r.Path))
        {
            // Requests are grouped by path; a tooth record shows as its id and duration, anything
            // else as key=value pairs, and only the first six rows print, so nine rows show six
            // and then " | ...".
            var rows = group.Select(r => r.Form.ContainsKey("t_toooth_id") ? r.Form["t_toooth_id"] + " " + r.Form["t_brush_tooth_duration"]
                : string.Join(", ", r.Form.Select(f => f.Key + "=" + f.Value))).ToList();
            Say(string.Format("sent {0} x{1}: {2}", group.Key, rows.Count, string.Join(" | ", rows.Take(6)) + (rows.Count > 6 ? " | ..." : "")));
        }
    }

    static void Run(float seconds)
    {
        // Runs seconds / Frame frames, and the small margin keeps float drift from adding one: for
        // 0.1, t takes 0 and 0.05, then about 0.1, which is not below 0.0999.
        for (float t = 0; t < seconds - 1e-4f; t += Frame)
        {
            // While the game runs the brush keeps sending its motion, twice a second.
            if (streaming && Host.FrameCount % 10 == 0)
            {
                BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, true));
                BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(held));
            }
            Host.Frame(Frame);
            if (SceneManager.GetActiveScene().name == "newMain")
            {
                Say("scene newMain: the game is over");
                return;
            }
            Show();
            ShowSent();
        }
    }

    static void Show()
    {
        string message = "";
        foreach (var m in scene.Messages.theMessages)
            if (m.gameObject.activeSelf) message = m.transform.GetChild(2).GetComponent<Text>().text;
        string now = string.Format("indicator {0} | status \"{1}\" | message \"{2}\" | model {3}",
            scene.Indicator.State, scene.Status.text, message, scene.LiveGrush.transform.localRotation.eulerAngles);
        if (now != shown) Say(now);
        shown = now;
        if (game != null) ShowGame();
    }

    /// <summary>
    /// placed starts at -1 so the first monster, at index 0, prints; clock holds the last printed
    /// ten-second mark.
    /// </summary>
    static int placed = -1, kills, clock = 120;
    static bool half, won, congratulation, summary;
    static string hint = "", score = "0", countdown = "";

    static void Say(string what) { Print(string.Format("{0,6:F2}s  {1}", Time.time, what)); }

    static void ShowGame()
    {
        var mo = game.Monster;
        // Prints when the monster's index changes and is a real surface from 0 to 23; it shows as
        // 1 to 24.
        if (mo.currentSurface != placed && mo.currentSurface >= 0 && mo.currentSurface < 24)
        {
            var surface = mo.SurfaceList[mo.currentSurface];
            Say(string.Format("monster {0} arrives on {1} {2}: {3}", mo.currentSurface + 1, surface.Tooth.Identifier, surface.Identifier, game.MonsterShown()));
        }
        placed = mo.currentSurface;
        // Each kill leaves a splat with a coin; the start numbers them as they come.
        var splat = GameObject.Find("SplatCoin(Clone)");
        if (splat != null)
        {
            splat.name = "SplatCoin " + ++kills;
            Say(string.Format("kill {0}: splat and coin, kill sound {1}", kills, scene.Sound.KillSound1.isPlaying ? "playing" : "silent"));
        }
        if (game.FinalScore.text != score) Say("score " + (score = game.FinalScore.text));
        // A total above the last mark resets the marks to 120.
        if (mo.started && mo.TotalTime > clock) clock = 120;
        // Prints once per ten seconds: with clock 120 and 109.95 left, 109.95 is at most 110, so
        // it prints and clock becomes ceil(10.995) * 10 = 110; the next line waits for 100.
        if (mo.started && mo.TotalTime <= clock - 10) Say(string.Format("clock {0} s left, bar {1:F2}", clock = (int)Math.Ceiling(mo.TotalTime / 10) * 10, game.Clock.cooldown.fillAmount));
        if (game.Logic.hint.text != hint) Say("hint \"" + (hint = game.Logic.hint.text) + "\"");
        // The assignment in the condition updates half on every change but prints only when half
        // turns true; won and summary below work the same way.
        if (game.Clock.half != half && (half = game.Clock.half)) Say("half way: the brush switches to the lower jaw");
        if (mo.WinningScene.activeSelf != won && (won = mo.WinningScene.activeSelf))
            Say(string.Format("winning screen: final score {0}, fireworks {1}, win sound {2}", game.WinningScore.text, mo.Firework.isPlaying, scene.Sound.Winsound.isPlaying));
        if (mo.Congradulation.visible != congratulation) Say("congratulation " + ((congratulation = mo.Congradulation.visible) ? "shown" : "hidden"));
        if (game.Summary.activeSelf != summary && (summary = game.Summary.activeSelf))
            Say(string.Format("summary: score {0}, brushed at \"{1}\", clean score {2}", game.Logic.ScoreText.text, game.Logic.brushtime.text, game.LastSession.CleanSocre_text.text));
        if (summary && game.Logic.TimeText.text != countdown) Say("summary countdown " + (countdown = game.Logic.TimeText.text));
    }
}
