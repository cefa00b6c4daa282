/*
 * Plays the tooth castle game against a local server that stands in for the real one. The game
 * scene is built over a connected brushing scene, the round is started from the start screen and
 * the brush's button, and the tests then step time with Run and the space key. They check the
 * monster, sounds, scores and the forms the game posts. GameHost gathers these steps; Sent reads
 * the server's request list, which other threads fill, under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FenraRix;
using UnityEngine;
using Xunit;
using BLE = BluetoothLEHardwareInterface;

// The game scene loaded over the connected brushing scene, posting to the server stand-in.
public abstract class GameHost : TestHost, IDisposable
{
    /// <summary>
    /// xUnit creates one instance per test, so each test gets its own server, and Dispose stops it.
    /// </summary>
    protected readonly AppServer Server = AppServer.Start();
    protected BLE.Peripheral Brush;
    protected BrushingScene Scene;
    protected ToothCastleScene Game;

    protected void Load(bool adult)
    {
        Scene = Connected(out Brush);
        Game = ToothCastleScene.Build(Scene, adult, Server.AppAddress);
        Run(0.05f);
    }

    // The start screen is tapped and the brush's button pushed; a round of the given seconds (the
    // inspector's brushing time, kept for a time text other than "2:00" and "2:30").
    protected void Play(bool adult, float seconds = 120)
    {
        Load(adult);
        Game.Go.timetext.text = "";
        Game.Go.brushtime = seconds;
        Game.TapStart(!adult);
        PushButton();
    }

    protected void PushButton()
    {
        // An accelerometer packet with z = 1 and the button flag set stands for a press of the
        // brush's button.
        BLE.Notify(Brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, true));
        Run(0.05f);
    }

    protected void Touch(Collider surface, bool enter) { Host.Trigger(Scene.Brush, surface, enter); }

    // The forms posted to path (those that pass where, if given), once at least count have come in.
    protected List<Dictionary<string, string>> Sent(string path, int count, Func<Dictionary<string, string>, bool> where = null)
    {
        // Polls up to 251 times at 20 ms, about five seconds, and then returns whatever has
        // arrived. A shortfall therefore shows up as a failed count assertion rather than a hang.
        for (int i = 0; ; i++)
        {
            lock (Server.Requests)
            {
                // With no filter given, every form posted to the path passes.
                var forms = Server.Requests.Where(r => r.Path == path).Select(r => r.Form).Where(where ?? (f => true)).ToList();
                if (forms.Count >= count || i == 250) return forms;
            }
            Thread.Sleep(20);
        }
    }

    public void Dispose() { Server.Dispose(); }
}

public class ToothCastleTests : GameHost
{
    [Fact]
    public void TheStartScreenPausesAndTheBrushButtonStartsTheRoundWithTheChosenTime()
    {
        Load(false);
        Game.Go.timetext.text = "2:30";
        Assert.True(Game.Monster.startScreen.visible);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Scene.LiveGrush.GameIsReady);
        PushButton();
        // A press before the start screen has been tapped does not start the round.
        Assert.False(Game.Monster.started);

        Game.TapStart(true);
        Assert.Equal(1f, Time.timeScale);
        // The chosen time and mode (Clean: 2) go to the brush.
        var command = BLE.Writes.Last(w => w.Characteristic == BLE.GrushCommands).Data;
        // Bytes 4 and 5 of the last command carry the mode and the length in seconds.
        Assert.Equal(new byte[] { 2, 150 }, command.Skip(4).Take(2));
        PushButton();
        Assert.True(Game.Monster.started);
        Assert.Equal(150f, Game.Monster.TotalTime2);
        Run(1);
        float left = Game.Monster.TotalTime;
        // One second in, about 149 are left, and the clock shows 149/150 ≈ 0.993.
        Assert.InRange(left, 148.9f, 149.1f);
        Assert.Equal(left / 150, Game.Clock.cooldown.fillAmount, 4);

        Scene.Pause.PauseTheGame();
        Run(1);
        // While paused the remaining time stays frozen; it starts counting again after
        // UnPauseTheGame.
        Assert.Equal(left, Game.Monster.TotalTime);
        Scene.Pause.UnPauseTheGame();
        Run(1);
        Assert.InRange(Game.Monster.TotalTime, left - 1.01f, left - 0.99f);
    }

    [Fact]
    public void TheMonsterUnderTheBrushIsAttackedAndDiesAfterFourSecondsLeavingTwoToothRecords()
    {
        Play(false);
        var mo = Game.Monster;
        var first = Game.MonsterSurface();
        Assert.Equal("E", first.GetComponent<ToothSurfaceScript>().Tooth.Identifier);
        Assert.Equal(first.transform.position, mo.transform.position);
        int type = mo.monsterTypeList.FindIndex(t => t.visible);
        Assert.True(Game.LifeBar.lifeBars[type].gameObject.activeSelf);
        Assert.True(mo.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Arriving"));
        Assert.Equal(1, Scene.Sound.MonsterLaughter.playCount);

        Touch(first, true);
        // After one second of brushing, the life bar has lost a quarter, so four seconds kill the
        // monster.
        Run(1);
        Assert.True(mo.stars.isPlaying);
        Assert.Equal(1, Scene.Sound.AttackingSounds.Sum(s => s.playCount));
        Assert.InRange(Game.LifeBar.lifeBars[type].fillAmount, 0.74f, 0.76f);
        Run(3.1f);
        Assert.Equal(1, mo.currentSurface);
        Assert.NotNull(GameObject.Find("SplatCoin(Clone)"));
        Assert.Equal(1, Scene.Sound.KillSound1.playCount);
        Assert.Equal("4", Game.FinalScore.text);
        // A monster killed under the brush gives 4 points, a factor of 3 for "Eo" and two records
        // of 3 seconds each, sent under grusher id 7.
        Assert.Equal(3, Game.Data.currentGrushSessionData.grushfactor["Eo"]);
        var records = Sent("tooth/insertBrushData.do", 2);
        Assert.Equal(new[] { "E_outside", "F_outside" }, records.Select(r => r["t_toooth_id"]).OrderBy(id => id));
        Assert.All(records, r => Assert.Equal("3", r["t_brush_tooth_duration"]));
        Assert.All(records, r => Assert.Equal("7", r["t_grusher_id"]));
    }

    [Fact]
    public void AMonsterBrushedElsewhereOrTooBrieflyMovesOnAfterSevenSecondsWithALowerFactor()
    {
        Play(false);
        var mo = Game.Monster;
        var first = Game.MonsterSurface();
        // Brushing a different surface does not attack the monster.
        Touch(Game.Surface("A", ToothSurfaceScript.Position.Outside), true);
        Run(0.5f);
        Assert.False(mo.stars.isPlaying);
        // A quarter second on the monster, then the brush leaves: the attack stops.
        Touch(first, true);
        Run(0.25f);
        Touch(first, false);
        Run(0.05f);
        Assert.False(mo.stars.isPlaying);
        // 0.5 + 0.25 + 0.05 + 6 = 6.8 seconds have passed, so the monster is still on surface 0;
        // 0.6 more takes it past seven seconds and it moves on.
        Run(6);
        Assert.Equal(0, mo.currentSurface);
        Run(0.6f);
        Assert.Equal(1, mo.currentSurface);
        Assert.Null(GameObject.Find("SplatCoin(Clone)"));
        // One laugh for each monster that arrives, here the first and the second.
        Assert.Equal(2, Scene.Sound.MonsterLaughter.playCount);
        // When the monster escapes, the score is 2 rather than 4, and the factor and both record
        // durations are 2 as well.
        Assert.Equal("2", Game.FinalScore.text);
        Assert.Equal(2, Game.Data.currentGrushSessionData.grushfactor["Eo"]);
        Assert.All(Sent("tooth/insertBrushData.do", 2), r => Assert.Equal("2", r["t_brush_tooth_duration"]));
    }

    [Fact]
    public void AtTheThirteenthSurfaceTheBrushSwitchesJawAndAtHalfTimeTheLowerJawIsAskedFor()
    {
        Application.systemLanguage = SystemLanguage.ChineseSimplified;
        // A 20-second round, so the jaw switch comes due about ten seconds in.
        Play(false, 20);
        var gl = Game.Logic;
        Assert.Equal("开始刷上牙部分", gl.hint.text);
        // The space key moves the monster on, as in the editor.
        for (int i = 0; i < 12; i++) { Input.Press(KeyCode.Space); Run(0.05f); }
        Assert.Equal(12, Game.Monster.currentSurface);
        Assert.True(Scene.LiveGrush.SwitchUpperLower);
        // Twelve surfaces mark the switch and half time on the clock, but IsLower waits until the
        // 9.5 seconds that follow have run.
        Assert.True(Game.Clock.half);
        Assert.False(Scene.LiveGrush.IsLower);

        Run(9.5f);
        Assert.True(Scene.LiveGrush.IsLower);
        Assert.Equal("请刷下牙部分", gl.hint.text);
        // Upper-jaw tooth images are dimmed to 0.3 and lower-jaw ones stay fully opaque.
        Assert.Equal(0.3f, gl.toothObjs[0].color.a, 3);
        Assert.Equal(1f, gl.toothObjs[16].color.a, 3);
        // The upper jaw's 16 outer, 16 inner and 10 biting surfaces, beside the monsters' records.
        var upper = Sent("tooth/insertBrushData.do", 42, r => char.IsDigit(r["t_toooth_id"][0])).Select(r => r["t_toooth_id"]).ToList();
        Assert.Equal(42, upper.Count);
        Assert.Contains("16_inside", upper);
        Assert.DoesNotContain("17_outside", upper);
    }

    [Fact]
    public void TheVoiceNamesTheSurfaceTheMonsterMovesTo()
    {
        Play(false);
        for (int i = 0; i < 3; i++) { Input.Press(KeyCode.Space); Run(0.05f); }
        // A_up, the upper biting surface: English clip 1.
        Assert.Equal(1, Scene.Sound.voiceClip[1].playCount);
    }

    [Fact]
    public void AfterTheLastMonsterTheSessionScoreAndCoinsArePostedAndTheWinningScreenShows()
    {
        Play(false);
        var mo = Game.Monster;
        // 23 presses bring the monster to the last surface, where it is brushed to death, so the
        // run ends at 24.
        for (int i = 0; i < 23; i++) { Input.Press(KeyCode.Space); Run(0.05f); }
        Touch(Game.MonsterSurface(), true);
        Run(4.1f);
        Assert.Equal(24, mo.currentSurface);
        Assert.True(mo.Congradulation.visible);
        Assert.True(mo.WinningScene.activeSelf);
        // Only the last monster was killed, so the winning score is 4.
        Assert.Equal("4", Game.WinningScore.text);
        Assert.True(mo.Firework.isPlaying && mo.Firework3.isPlaying);
        Assert.Equal(1, Scene.Sound.Winsound.playCount);
        Assert.Equal("", Game.MonsterShown());
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "lastGrushSession.dat")));

        var session = Sent("tooth/insertBrushEvent.do", 1).Single();
        Assert.Equal("4", session["t_point"]);
        Assert.Equal("牙城堡", session["t_brush_tooth_game_name"]);
        Assert.Equal(((int)mo.Gameduration).ToString(), session["t_brush_tooth_event_duration"]);
        // The posted total matches the value stored under the grusher's key in PlayerPrefs.
        Assert.Equal("44", Sent("grusher/updateTotalPoint.do", 1).Single()["t_total_point"]);
        Assert.Equal(44, PlayerPrefs.GetInt("7TotalScore"));
        var shop = Sent("grusher/updategold.do", 1).Single();
        Assert.Equal(new[] { "7", "19", "2", "1" }, new[] { shop["t_grusher_id"], shop["grusher_gold"], shop["t_toothbrush"], shop["t_gameavatar"] });

        // About four seconds later the congratulation is hidden again.
        Run(4.1f);
        Assert.False(mo.Congradulation.visible);
    }

    [Fact]
    public void TheSessionsEventAndAllItsToothRecordsShareOneIdJoinedFromTheTime()
    {
        Play(false);
        // Both objects build the id from curTime, so both are set to the same time.
        Game.Monster.curTime = Game.Logic.curTime = new DateTime(2025, 11, 10, 10, 20, 30);
        for (int i = 0; i < 24; i++) { Input.Press(KeyCode.Space); Run(0.05f); }
        // Called directly so that the upper jaw's records are posted without waiting for the
        // clock.
        Game.Logic.upperUpdaload();
        Assert.Equal("72025111010:20:30", Sent("tooth/insertBrushEvent.do", 1).Single()["t_data_id"]);
        // The monsters' 48 records and the upper jaw's 42.
        Assert.All(Sent("tooth/insertBrushData.do", 90), r => Assert.Equal("72025111010:20:30", r["t_data_id"]));
    }

    [Fact]
    public void AfterTheWinTheButtonStillPushedStartsNoNewRound()
    {
        // A 4-second round, run past its end with the button still held down from the start.
        Play(false, 4);
        for (int i = 0; i < 24; i++) { Input.Press(KeyCode.Space); Run(0.05f); }
        Run(4.5f);
        Assert.True(Scene.LiveGrush.ButtonPushed);
        Assert.False(Game.Summary.activeSelf);
        // The finished round shows no summary and leaves the clock empty.
        Assert.Equal(0f, Game.Clock.cooldown.fillAmount);
    }
}
