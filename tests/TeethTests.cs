/*
 * Checks the tooth model: trigger contacts between the brush collider and a surface go to every
 * OnToothUpdate subscriber as "tooth-position-Enter/Exit" strings, rows place their teeth on a 10
 * by 8 ellipse and relabel them when TeethOrder changes, and the pivot follows the simulated
 * brush's orientation. Each test builds a fresh BrushingScene and advances the engine with Run or
 * Host.Frame before it asserts.
 */
using System.Collections.Generic;
using System.Linq;
using FenraRix;
using UnityEngine;
using Xunit;
using BLE = BluetoothLEHardwareInterface;
using Position = FenraRix.ToothSurfaceScript.Position;

// Tooth surfaces, the rows on the arch and the pivot that carries the brush over them.
public class TeethTests : TestHost
{
    [Fact]
    public void TheBrushEnteringAndLeavingASurfaceReachesEverySubscriber()
    {
        var scene = BrushingScene.Build();
        Run(0.1f);
        var first = new List<string>();
        var second = new List<string>();
        // Two handlers on the static event, so the test can show that one contact reaches both.
        GrushAPIScript.ToothUpdateAction a = u => first.Add(u.ToString()), b = u => second.Add(u.ToString());
        GrushAPIScript.OnToothUpdate += a;
        GrushAPIScript.OnToothUpdate += b;
        try
        {
            // A collider that is not the brush: its contact must produce no update, which is why
            // "C-Inside-Enter" appears only once in the expected list.
            var other = BrushingScene.Add<Collider>("Finger", scene.Root.transform);
            Host.Trigger(other, scene.Surface("C", Position.Inside), true);
            Host.Trigger(scene.Brush, scene.Surface("C", Position.Inside), true);
            Host.Trigger(scene.Brush, scene.Surface("C", Position.Inside), false);
            Host.Trigger(scene.Brush, scene.Surface("M", Position.Biting), true);
        }
        finally
        {
            // The event is static, so the handlers are removed in finally; otherwise they would
            // stay attached for the tests that run after this one.
            GrushAPIScript.OnToothUpdate -= a;
            GrushAPIScript.OnToothUpdate -= b;
        }
        Assert.Equal(new[] { "C-Inside-Enter", "C-Inside-Exit", "M-Biting-Enter" }, first);
        Assert.Equal(first, second);
    }

    [Fact]
    public void RowsLayTheirTeethOnTheArchAndAreRelabelledInEitherDirection()
    {
        var scene = BrushingScene.Build();
        Run(0.1f);
        var upper = scene.TeethBase.RowList[0].TeethList;
        var lower = scene.TeethBase.RowList[1].TeethList;
        // i takes 0, 3, 6 and 9, so yaw is 85, 31, -23 and -77; at i = 9 the angle is 167 degrees,
        // giving x ≈ -9.74 and z ≈ 1.80.
        for (int i = 0; i < 10; i += 3)
        {
            // yaw 85, 67, 49 ... and the tooth at 90 - yaw on the 10 by 8 ellipse
            float yaw = 85 - 18 * i, angle = (90 - yaw) * Mathf.Deg2Rad;
            // localEulerAngles reports 0 to 360, so a negative yaw such as -23 is compared as 337.
            Assert.Equal((yaw + 360) % 360, upper[i].transform.localEulerAngles.y, 3);
            Assert.Equal(10 * Mathf.Cos(angle), upper[i].transform.localPosition.x, 4);
            Assert.Equal(8 * Mathf.Sin(angle), upper[i].transform.localPosition.z, 4);
        }

        scene.LiveGrush.TeethOrder = GrushAPIScript.TeethOrder.RightToLeft;
        // The new order shows up only after a frame has run.
        Host.Frame(0.05f);
        Assert.Equal("JIHGFEDCBA", string.Concat(upper.Select(t => t.Identifier)));
        Assert.Equal("KLMNOPQRST", string.Concat(lower.Select(t => t.Identifier)));
        scene.LiveGrush.TeethOrder = GrushAPIScript.TeethOrder.LeftToRight;
        Host.Frame(0.05f);
        Assert.Equal("ABCDEFGHIJ", string.Concat(upper.Select(t => t.Identifier)));
        Assert.Equal("TSRQPONMLK", string.Concat(lower.Select(t => t.Identifier)));
    }

    [Fact]
    public void ThePivotMovesOnTheArchWithTheBrushsTwist()
    {
        BLE.Peripheral brush;
        var scene = LinkTests.Ready(out brush);
        // Level: in front, at 90 degrees on the arch.
        Assert.Equal(0f, scene.Translation.transform.localPosition.x, 3);
        Assert.Equal(8f, scene.Translation.transform.localPosition.z, 3);
        // The brush's z is the model's up: a twist of 30 degrees puts the pivot at 60 on the arch.
        LinkTests.Turn(brush, Quaternion.AngleAxis(30, Vector3.forward));
        // At 60 degrees the pivot sits at x = 5 and z ≈ 6.93.
        Assert.Equal(10 * Mathf.Cos(60 * Mathf.Deg2Rad), scene.Translation.transform.localPosition.x, 3);
        Assert.Equal(8 * Mathf.Sin(60 * Mathf.Deg2Rad), scene.Translation.transform.localPosition.z, 3);
    }

    [Fact]
    public void ThePivotTurnsWithTheBrushOnTheSideLiveGrushSays()
    {
        BLE.Peripheral brush;
        var scene = LinkTests.Ready(out brush);
        var pivot = scene.Rotation.transform;
        LinkTests.Turn(brush, Quaternion.AngleAxis(20, Vector3.right));
        // A tilt about the brush's x axis shows up on the pivot's z angle.
        Assert.Equal(20f, pivot.rotation.eulerAngles.z, 3);
        // The pivot sits one unit up for the upper jaw and moves to -1 when IsLower is set.
        Assert.Equal(1f, pivot.localPosition.y);

        scene.LiveGrush.IsLower = true;
        Host.Frame(0.05f);
        Assert.Equal(-1f, pivot.localPosition.y);
        scene.LiveGrush.IsLower = false;
        Host.Frame(0.05f);
        Assert.Equal(1f, pivot.localPosition.y);
    }
}
