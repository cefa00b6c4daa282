/*
 * Tests the adult brushing game through GameHost: Play starts a round whose second argument
 * becomes the posted session length, Touch presses the collider that Tooth returns for a tooth
 * surface, and Run advances game time. Game.Logic keeps seconds per tooth in TeethNumber
 * (outside), TeethNumberin (inside) and TeethNumberBi (biting), indexed by tooth number minus one,
 * and colours and blinks toothObjs by them. The tests follow those counts into the surface
 * colours, the rows posted to the server, the session record and the score on the summary.
 */
using System;
using System.Linq;
using FenraRix;
using GrushDataManage;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AdultGameTests : GameHost
{
    /// <summary>
    /// Finds the collider of one surface of a tooth, the target that Touch presses.
    /// </summary>
    Collider Tooth(string tooth, ToothSurfaceScript.Position position) { return Game.Surface(tooth, position); }

    [Fact]
    public void EachBrushedToothCountsOnItsSurfacesTurningYellowThenGreenAndBlinks()
    {
        // At the start only the upper jaw is asked for, so tooth 21 (index 20) is dimmed to alpha
        // 0.3 while tooth 3 (index 2) stays opaque.
        Play(true, 20);
        var gl = Game.Logic;
        Assert.Equal("Brush Upper First", gl.hint.text);
        Assert.Equal(0.3f, gl.toothObjs[20].color.a, 3);
        Assert.Equal(1f, gl.toothObjs[2].color.a, 3);

        // Tooth 3 outside counts on the outer surfaces 2 and 3 and blinks them together.
        Touch(Tooth("3", ToothSurfaceScript.Position.Outside), true);
        // Touching switches both surface objects off at once; after a second of blinking they are
        // on again.
        Assert.False(gl.toothObjs[2].gameObject.activeSelf || gl.toothObjs[3].gameObject.activeSelf);
        Run(1.05f);
        Assert.True(gl.toothObjs[2].gameObject.activeSelf && gl.toothObjs[3].gameObject.activeSelf);
        // After 1.05 s the touched pair is yellow and tooth 3 holds 1.05 s, while tooth 5 stays
        // white and the inside count is untouched; one more second, 2.05 s in all, turns it green.
        Assert.Equal(1.05f, gl.TeethNumber[2], 3);
        Assert.Equal(Color.yellow, gl.toothObjs[3].color);
        Assert.Equal(Color.white, gl.toothObjs[4].color);
        Assert.Equal(0f, gl.TeethNumberin[2]);
        Run(1);
        Assert.Equal(Color.green, gl.toothObjs[2].color);

        // A lower tooth counts nothing while the upper jaw is asked for.
        Touch(Tooth("20", ToothSurfaceScript.Position.Outside), true);
        Run(0.5f);
        Assert.Equal(0f, gl.TeethNumber[19]);
        // Tooth 3 stopped counting when the touch moved away, so it keeps 2.05 s.
        Assert.Equal(2.05f, gl.TeethNumber[2], 3);

        // Tooth 9 blinks its outer surface 8 with 9, as it counts them.
        Touch(Tooth("9", ToothSurfaceScript.Position.Outside), true);
        Assert.False(gl.toothObjs[8].gameObject.activeSelf || gl.toothObjs[9].gameObject.activeSelf);
        // The surface at index 7 is not switched off by this touch.
        Assert.True(gl.toothObjs[7].gameObject.activeSelf);
        Run(1.05f);
        Assert.True(gl.toothObjs[7].gameObject.activeSelf && gl.toothObjs[8].gameObject.activeSelf && gl.toothObjs[9].gameObject.activeSelf);
    }

    [Fact]
    public void EachJawIsUploadedWhenDoneAndTheSessionIsPostedAndKept()
    {
        Play(true, 20);
        var gl = Game.Logic;
        Touch(Tooth("3", ToothSurfaceScript.Position.Outside), true);
        // That is 2.5 s on tooth 3 outside, then 7.5 s on tooth 5 inside, ten seconds in all,
        // after which the monster reports islow and the upper jaw's rows are posted.
        Run(2.5f);
        Touch(Tooth("5", ToothSurfaceScript.Position.Inside), true);
        Run(7.5f);
        Assert.True(Game.Monster.islow);
        var upper = Sent("tooth/insertBrushData.do", 42).ToDictionary(r => r["t_toooth_id"], r => r["t_brush_tooth_duration"]);
        Assert.Equal(42, upper.Count);
        // Durations are posted as whole seconds: 2.5 s gives "2" on 3_outside and its partner
        // 4_outside, 7.5 s gives "7" on 6_inside, and untouched surfaces get "0"; the local copy
        // keeps 7 under 5_inside.
        Assert.Equal(new[] { "2", "2", "7", "0", "0" }, new[] { upper["3_outside"], upper["4_outside"], upper["6_inside"], upper["1_outside"], upper["2_up"] });
        Assert.Equal(7, GameDataManager.GetBrushDataLArray().BrushDataArray.Single(d => d.t_toooth_id == "5_inside").t_brush_tooth_duration);

        Touch(Tooth("20", ToothSurfaceScript.Position.Outside), true);
        Run(10.1f);
        // The lower jaw adds another 42 rows once the round's 20 s are up, and the session event
        // then carries the same t_data_id as the first row.
        var all = Sent("tooth/insertBrushData.do", 84);
        Assert.Equal(84, all.Count);
        Assert.Equal("9", all.Single(r => r["t_toooth_id"] == "21_outside")["t_brush_tooth_duration"]);
        var session = Sent("tooth/insertBrushEvent.do", 1).Single();
        Assert.Equal("Adult", session["t_brush_tooth_game_name"]);
        Assert.Equal("20", session["t_brush_tooth_event_duration"]);
        // t_point is the sum of every surface's seconds, truncated to an int.
        int points = (int)(gl.TeethNumber.Sum() + gl.TeethNumberin.Sum() + gl.TeethNumberBi.Sum());
        Assert.Equal(points.ToString(), session["t_point"]);
        Assert.Equal(all[0]["t_data_id"], session["t_data_id"]);
        // The session time is kept locally at minute precision.
        Assert.Equal(gl.curTime.ToString("yyyy-MM-dd HH:mm"), GameDataManager.GetString("BrushdataTime"));
    }

    [Fact]
    public void TheSummaryShowsTheScoreAndThisSessionThenCountsDownToTheMainScene()
    {
        Play(true, 6);
        var gl = Game.Logic;
        Touch(Tooth("3", ToothSurfaceScript.Position.Outside), true);
        Run(3);
        Touch(Tooth("20", ToothSurfaceScript.Position.Outside), true);
        Run(3.1f);
        // Four outer surfaces of 2 s or more: 4 * 100 / 72.
        Assert.True(Game.Summary.activeSelf);
        // 4 * 100 / 72 is about 5.56, which is shown and stored truncated as "5".
        Assert.Equal("5", gl.ScoreText.text);
        Assert.Equal("5", GameDataManager.GetString("BrushdataScore"));
        Assert.Equal(gl.curTime.ToString("yyyy-MM-dd HH:mm"), gl.brushtime.text);
        Assert.Equal("5", Game.LastSession.CleanSocre_text.text);
        var chart = Game.LastSession.transform.Find("Background").Find("Teeth");
        Color32 green = new Color32(0, 255, 44, 200), red = new Color32(255, 0, 0, 200);
        // In the last-session chart, child 0 holds the upper teeth and child 1 the lower; brushed
        // teeth are green, and tooth 1, never touched, is red.
        Assert.Equal((Color)green, chart.GetChild(0).Find("3_tooth").GetComponent<Image>().color);
        Assert.Equal((Color)red, chart.GetChild(0).Find("1_tooth").GetComponent<Image>().color);
        Assert.Equal((Color)green, chart.GetChild(1).Find("20_tooth").GetComponent<Image>().color);

        Run(1.05f);
        // The summary counts down, and about ten seconds later it is gone and the main scene is
        // active.
        Assert.Equal("9 s", gl.TimeText.text);
        Run(9.5f);
        Assert.Equal("10 s", gl.TimeText.text);
        Assert.False(Game.Summary.activeSelf);
        Assert.Equal("newMain", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheScoreWeighsTwoSecondsFullOneSecondSixTenthsLessThreeTenthsAndStopsAt100()
    {
        Play(true);
        var gl = Game.Logic;
        // The end teeth 1, 16, 17 and 32 never count.
        gl.TeethNumber[0] = gl.TeethNumber[15] = 5;
        for (int i = 1; i <= 14; i++) { gl.TeethNumber[i] = 2; gl.TeethNumberin[i] = 1.5f; gl.TeethNumberBi[i] = 0.5f; }
        // Scorenum works from the arrays as set here, without a round being played.
        gl.Scorenum();
        // 14 * 100 / 72 = 19, and 19 * (1 + 0.6 + 0.3) = 36.1.
        Assert.Equal("36", gl.ScoreText.text);
        foreach (var surfaces in new[] { gl.TeethNumber, gl.TeethNumberin, gl.TeethNumberBi })
            for (int i = 0; i < 32; i++) surfaces[i] = 3;
        gl.Scorenum();
        Assert.Equal("100", gl.ScoreText.text);
    }
}
