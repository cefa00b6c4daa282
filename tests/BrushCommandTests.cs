using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenraRix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using BLE = BluetoothLEHardwareInterface;
using static BrushingScene;

// Commands to the simulated Grush brush: brushing started with a mode and a time, the keeper of the
// brush link across scenes, the download of the sessions stored on the brush, the firmware update.
public class BrushCommandTests : TestHost
{
    static readonly DateTime Morning = DateTime.Today.AddHours(7.5).AddSeconds(5), Evening = DateTime.Today.AddHours(20.25).AddSeconds(9);
    // The last tooth of each of the brush's ten zones, 1-16 upper and 17-32 lower.
    static readonly int[] Bounds = { 4, 7, 9, 12, 16, 20, 23, 25, 28, 32 };

    public BrushCommandTests() { DontDestroyOnLoad.instance = null; }

    // The commands written to the brush, without their four time bytes.
    static List<byte[]> Commands()
    {
        return BLE.Writes.Where(w => w.Characteristic == BLE.GrushCommands).Select(w => w.Data.Skip(4).ToArray()).ToList();
    }

    // The mode panel as the scene wires it: every mode and time toggle calls change1; closing it
    // shows the chosen mode and time in the texts the brush button reads.
    class ModePanel { public brushModebutton Mode; public GobrushButton Go; public Toggle[] Time, Modes; }

    static ModePanel Panel(BrushingScene scene)
    {
        var go = Add("ModePanel", null);
        go.SetActive(false);
        var p = new ModePanel { Mode = go.AddComponent<brushModebutton>(), Go = go.AddComponent<GobrushButton>() };
        var patterns = go.AddComponent<ChangeBrushPatterns>();
        p.Mode.timetoggle = patterns.timetoggle = p.Time = new[] { "2:00", "2:30" }.Select(n => Add<Toggle>(n, go.transform)).ToArray();
        p.Mode.modetoggle = patterns.modetoggle = p.Modes = new[] { "Clean", "Sensitive", "White", "Polish" }.Select(n => Add<Toggle>(n, go.transform)).ToArray();
        p.Mode.allmodesprite = p.Modes.Select(t => new Sprite()).ToArray();
        p.Mode.mode_ima = Add<Image>("ModeImage", go.transform);
        p.Mode.modestext = p.Go.modeltext = Add<Text>("Mode", go.transform);
        p.Mode.brushTime = p.Go.timetext = Add<Text>("Time", go.transform);
        patterns.LiveGrush = p.Go.LiveGrush = scene.LiveGrush;
        p.Time[0].isOn = p.Modes[0].isOn = true;
        foreach (var t in p.Time.Concat(p.Modes)) t.onValueChanged.AddListener(patterns.change1);
        go.SetActive(true);
        Host.Frame(0.05f);
        return p;
    }

    // The user picks a time and a mode (the group turns the old one off first) and closes the panel.
    static void Choose(ModePanel p, int time, int mode)
    {
        p.Time[1 - time].isOn = false;
        p.Time[time].isOn = true;
        foreach (var t in p.Modes) t.isOn = false;
        p.Modes[mode].isOn = true;
        p.Mode.quitbrushmode();
    }

    [Fact]
    public void TheChosenModeAndTimeAreShownAndSentToTheBrushWithTheTimeOfDay()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var p = Panel(scene);
        Choose(p, 1, 1);
        Assert.Equal(new[] { "Sensitive", "2:30" }, new[] { p.Mode.modestext.text, p.Mode.brushTime.text });
        Assert.Same(p.Mode.allmodesprite[1], p.Mode.mode_ima.sprite);
        p.Go.Gobrushbutton();

        // Each toggle switched on sends mode (Clean 1, Sensitive 2) and time; the brush button sends
        // its own mode code (Sensitive 5) and the time, which is also the round's length.
        Assert.Equal(new[] { new byte[] { 1, 150, 32, 0 }, new byte[] { 2, 150, 32, 0 }, new byte[] { 5, 150, 0, 0 } }, Commands());
        Assert.Equal(150f, p.Go.brushtime);
        var stamp = BLE.Writes.Last().Data;
        double now = (DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
        Assert.InRange(stamp[0] << 24 | stamp[1] << 16 | stamp[2] << 8 | stamp[3], now - 5, now + 1);
    }

    // Chinese labels give the same codes; a time the panel does not offer sends 96 s and leaves the
    // round's length.
    [Fact]
    public void ChineseLabelsSendTheSameModeAndAnUnknownTimeSends96()
    {
        Application.systemLanguage = SystemLanguage.ChineseSimplified;
        BLE.Peripheral brush;
        var p = Panel(Connected(out brush));
        Choose(p, 1, 3);
        Assert.Equal("抛光", p.Mode.modestext.text);
        p.Go.Gobrushbutton();
        p.Go.timetext.text = "3:00";
        p.Go.Gobrushbutton();
        Assert.Equal(new byte[] { 3, 150, 0, 0 }, Commands()[2]);
        Assert.Equal(new byte[] { 3, 96, 0, 0 }, Commands()[3]);
        Assert.Equal(150f, p.Go.brushtime);
    }

    [Fact]
    public void ABrushWithoutTheCommandsCharacteristicGetsNoCommandButTheRoundTakesTheTime()
    {
        var brush = BLE.AddPeripheral(BLE.SimulatedGrush());
        brush.Services[BLE.GrushService].Remove(BLE.GrushCommands);
        var scene = BrushingScene.Build();
        Run(0.1f);
        scene.Pause.UnPauseTheGame();
        Until(() => scene.Status.text.Contains("connected true"));
        var p = Panel(scene);
        Choose(p, 1, 2);
        p.Go.Gobrushbutton();
        Assert.Equal("White", p.Mode.modestext.text);
        Assert.Empty(Commands());
        Assert.Equal(150f, p.Go.brushtime);
    }

    static DontDestroyOnLoad Keeper(GameObject kept, LiveGrushScript live)
    {
        var go = Add("DontDestroy", null);
        go.SetActive(false);
        var keeper = go.AddComponent<DontDestroyOnLoad>();
        keeper.dtload = new List<GameObject> { kept };
        keeper.LiveGrush = live;
        go.SetActive(true);
        return keeper;
    }

    [Fact]
    public void TheKeeperKeepsTheBrushAcrossLoadsACopyDropsItsOwnAndClosingSendsTheCloseCommand()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var keeper = Keeper(scene.Root, scene.LiveGrush);
        var menu = Add("Menu", null);
        SceneManager.LoadScene("Game");
        Host.Frame(0.05f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.True(keeper != null && scene.Root != null && menu == null);
        Assert.True(brush.Connected);

        // The scene that holds the keeper is loaded again: its copy drops the objects it lists.
        var copyOf = Add("LiveGrush", null);
        var copy = Keeper(copyOf, scene.LiveGrush);
        Host.Frame(0.05f);
        Assert.True(copyOf == null && copy != null);
        Assert.Same(keeper, DontDestroyOnLoad.instance);

        UnityEngine.Object.Destroy(keeper.gameObject);
        Host.Frame(0.05f);
        Assert.Equal(new byte[] { 1, 0x78, 0, 0 }, Commands().Single());
    }

    // The download button's object: the brush link, the parent's data, the "receiving" image and
    // the hint shown when the brush has fallen silent.
    static BrushDatatest Download(BrushingScene scene, RecordsScene records)
    {
        var go = Add("BrushData", null);
        go.SetActive(false);
        var d = go.AddComponent<BrushDatatest>();
        d.LiveGrush = scene.LiveGrush;
        d.UserInfoManager = records.Root.GetComponentInChildren<UserInfoManager>();
        d.img = Add("Receiving", go.transform);
        d.ts = Add("Received", go.transform);
        d.img.SetActive(false);
        d.ts.SetActive(false);
        go.SetActive(true);
        return d;
    }

    static int Bite(int tooth) { return tooth <= 4 ? 0 : tooth >= 13 && tooth <= 16 ? 1 : tooth >= 17 && tooth <= 20 ? 2 : tooth >= 29 ? 3 : -1; }

    // The whole seconds of each surface ("8_inside") in the sessions below: zone k's outsides k s,
    // its insides 9 - k s; the back teeth's biting surfaces 0 to 3 s, the others none.
    static int Seconds(string id)
    {
        int tooth = int.Parse(id.Split('_')[0]), zone = Array.FindIndex(Bounds, b => tooth <= b);
        return id.EndsWith("outside") ? zone : id.EndsWith("inside") ? 9 - zone : Math.Max(Bite(tooth), 0);
    }

    // A stored session's four upload packets, times in tenths of a second (half a second over
    // Seconds): start and end, the outside zones; the last outside zones, the inside zones, the biting
    // zones; a packet not read; the last, ending AA 55 when intact.
    static byte[][] Session(DateTime start, int length, bool intact = true)
    {
        var p = Enumerable.Range(0, 4).Select(i => new byte[16]).ToArray();
        int t = (int)(start - new DateTime(1970, 1, 1)).TotalSeconds;
        for (int b = 0; b < 4; b++)
        {
            p[0][b] = (byte)(t >> (24 - 8 * b));
            p[0][4 + b] = (byte)((t + length) >> (24 - 8 * b));
            p[1][12 + b] = (byte)(b * 10 + 5);
        }
        for (int k = 0; k < 10; k++)
        {
            if (k < 8) p[0][8 + k] = (byte)(k * 10 + 5); else p[1][k - 8] = (byte)(k * 10 + 5);
            p[1][2 + k] = (byte)((9 - k) * 10 + 5);
        }
        p[3][14] = 0xAA;
        p[3][15] = (byte)(intact ? 0x55 : 0);
        return p;
    }

    static List<Dictionary<string, string>> Posted(AppServer app, string path)
    {
        lock (app.Requests) return app.Requests.Where(r => r.Path == path).Select(r => r.Form).ToList();
    }

    static List<Color> Colours(BrushRecord record)
    {
        return record.transform.Find("NewTeeth").GetComponentsInChildren<Image>().Select(i => i.color).ToList();
    }

    [Fact]
    public void DownloadedSessionsArePostedAsTheGamesAndShownAlikeAndTheBrushIsStoppedOnceSilent()
    {
        using (var app = AppServer.Start())
        {
            var records = RecordsScene.Build(app);
            BLE.Peripheral brush;
            var scene = Connected(out brush);
            // The evening's session, played in the game with the seconds the brush keeps for the morning.
            records.Brushed(Evening, Seconds, 130);
            var download = Download(scene, records);
            brush.Stored.AddRange(Session(Morning, 130));
            download.brshdatatest();
            Assert.Equal(new byte[] { 1, 150, 128, 0 }, Commands().Single());
            Run(29);
            Assert.True(download.img.activeSelf);
            Assert.Single(Commands());
            Run(2);
            Assert.Equal(new byte[] { 1, 150, 0, 0 }, Commands().Last());
            Assert.True(!download.img.activeSelf && download.ts.activeSelf);
            Run(3.5f);
            Assert.False(download.ts.activeSelf);

            Until(() => Posted(app, "tooth/insertBrushData.do").Count >= 84 + 80);
            var ev = Posted(app, "tooth/insertBrushEvent.do").Last();
            Assert.Equal(new[] { RecordsScene.Child, "130", "130", "1", Morning.ToString("yyyy-M-d@H:m:s", CultureInfo.InvariantCulture), "Adult" },
                new[] { "t_grusher_id", "t_brush_tooth_event_duration", "t_point", "t_brush_tooth_event_time_interval", "t_brush_tooth_event_time", "t_brush_tooth_game_name" }.Select(k => ev[k]));
            var rows = Posted(app, "tooth/insertBrushData.do").Where(f => f["t_data_id"] == ev["t_data_id"]).ToDictionary(f => f["t_toooth_id"], f => f["t_brush_tooth_duration"]);
            var surfaces = Enumerable.Range(1, 32).SelectMany(t => new[] { t + "_outside", t + "_inside" }.Concat(Bite(t) < 0 ? new string[0] : new[] { t + "_up" }));
            Assert.Equal(surfaces.ToDictionary(id => id, id => Seconds(id).ToString()), rows);

            // The day's record shows the morning (downloaded) and the evening (played) alike in
            // every view: the brush keeps no biting time for teeth 5, 12, 21 and 28, the game none here.
            var record = records.Record(records.Root.transform);
            string day = "t_grusher_id|" + RecordsScene.Child + ",t_data_time|" + DateTime.Today.ToString("yyyy-MM-dd");
            records.Server.PostTo_SelectInfo("selectBrushTimeAM", day);
            records.Server.PostTo_SelectInfo("selectBrushTimePM", day);
            Until(() => record.BrushRecordAM.Count > 0 && record.BrushRecordPM.Count > 0);
            for (int view = 0; view < 3; view++)
            {
                record.isAM = true;
                record.showFull(view);
                var morning = Colours(record);
                record.isAM = false;
                record.showFull(view);
                Assert.Equal(morning, Colours(record));
                Assert.True(morning.Distinct().Count() >= 3);
            }
        }
    }

    // Packets come four to a session: a session whose last packet does not end AA 55 is not posted.
    [Fact]
    public void ASessionWhoseLastPacketDoesNotEndAA55IsNotPosted()
    {
        using (var app = AppServer.Start())
        {
            var records = RecordsScene.Build(app);
            BLE.Peripheral brush;
            var download = Download(Connected(out brush), records);
            brush.Stored.AddRange(Session(Morning.AddHours(-1), 100, false).Concat(Session(Morning, 130)));
            download.brshdatatest();
            Until(() => Posted(app, "tooth/insertBrushData.do").Count >= 80);
            Run(1);
            Assert.Equal("130", Posted(app, "tooth/insertBrushEvent.do").Single()["t_point"]);
            Assert.Equal(8, download.AlldataList.Count);
        }
    }

    // A second download in the run waits for the brush to fall silent again before it stops it.
    [Fact]
    public void ASecondDownloadIsStoppedOnlyOnceTheBrushIsSilentAgain()
    {
        using (var app = AppServer.Start())
        {
            BLE.Peripheral brush;
            var download = Download(Connected(out brush), RecordsScene.Build(app));
            brush.Stored.AddRange(Session(Morning, 130));
            download.brshdatatest();
            Run(31);
            download.brshdatatest();
            Run(1);
            Assert.True(download.img.activeSelf);
            Assert.Equal(3, Commands().Count);
        }
    }

    // A session whose last packet comes cut to its last byte fails in the script: as in the engine,
    // the error is logged and the download goes on to the next session.
    [Fact]
    public void ACutLastPacketIsLoggedAndTheNextSessionIsStillPosted()
    {
        Host.Strict = false;
        using (var app = AppServer.Start())
        {
            BLE.Peripheral brush;
            var download = Download(Connected(out brush), RecordsScene.Build(app));
            var cut = Session(Morning.AddHours(-1), 100);
            cut[3] = new byte[] { 0x55 };
            brush.Stored.AddRange(cut.Concat(Session(Morning, 130)));
            download.brshdatatest();
            Until(() => Posted(app, "tooth/insertBrushData.do").Count >= 80);
            Assert.Equal("130", Posted(app, "tooth/insertBrushEvent.do").Single()["t_point"]);
        }
    }

    [Fact]
    public void TheFirmwareIsWrittenInBlocksOfTwentyByteChunksAndTheBrushRebootsWhenAllowed()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var file = Enumerable.Range(0, 500).Select(i => (byte)(i * 7)).ToArray();
        scene.LiveGrush.TestFWFile = new TextAsset(file);
        var progress = new List<float>();
        string done = null, writtenWhenAsked = null;
        scene.LiveGrush.UpdateFirmware(progress.Add, () => { writtenWhenAsked = OtaWrites(); return true; }, msg => done = msg);
        Until(() => done != null);

        // Memory type, GPIO map, 240-byte blocks (the last 21) each confirmed, end, reboot.
        Assert.Equal("", done);
        Assert.Equal("MGL" + new string('D', 24) + "LDDMM", OtaWrites());
        Assert.Equal("MGL" + new string('D', 24) + "LDDM", writtenWhenAsked);
        var ota = BLE.Writes.Where(w => w.Service == BLE.OtaService).ToList();
        Assert.Equal(new[] { "00-00-00-13", "00-03-06-05", "F0-00", "15-00", "00-00-00-FE", "00-00-00-FD" },
            new[] { 0, 1, 2, 27, 30, 31 }.Select(i => BitConverter.ToString(ota[i].Data)));
        var chunks = ota.Where(w => w.Characteristic == BLE.OtaPatchData).Select(w => w.Data).ToList();
        Assert.All(chunks, c => Assert.InRange(c.Length, 1, 20));
        Assert.Equal(file.Concat(new[] { file.Aggregate((a, b) => (byte)(a ^ b)) }), chunks.SelectMany(c => c));
        Assert.Equal(26, progress.Count);
        Assert.Equal(new[] { 3f, 100f }, new[] { progress.First(), progress.Last() });
        Assert.Equal(progress.OrderBy(x => x), progress);
    }

    [Fact]
    public void AFailingStatusEndsTheUpdateWithTheBrushsErrorText()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        scene.LiveGrush.TestFWFile = new TextAsset(new byte[100]);
        brush.OtaFailure = 0x08;
        string done = null;
        scene.LiveGrush.UpdateFirmware(null, () => true, msg => done = msg);
        Until(() => done != null);
        Run(1);
        Assert.Equal("Invalid memory device", done);
        Assert.Equal("M", OtaWrites());
    }

    // The firmware writes in order: M memory device, G GPIO map, L patch length, D patch data.
    static string OtaWrites()
    {
        return string.Concat(BLE.Writes.Where(w => w.Service == BLE.OtaService)
            .Select(w => w.Characteristic == BLE.OtaMemDev ? "M" : w.Characteristic == BLE.OtaPatchLen ? "L" : w.Characteristic == BLE.OtaPatchData ? "D" : "G"));
    }
}
