/*
 * Checks the helpers that turn raw brush bytes into motion values. These are fixed-point
 * quaternions, the accelerometer's averaged change and the twist of a rotation about an axis. It
 * also checks HelperClass.Axis, which places that twist on an elliptical arch and carries its
 * state from call to call through ref arguments.
 */
using FenraRix;
using UnityEngine;
using Xunit;

public class DecodingTests : TestHost
{
    [Fact]
    public void QuaternionBytesAreBigEndianFixedPointWith30FractionBits()
    {
        // 0.5, -0.5, 0.25, 1.0
        var bytes = new byte[] { 0x20, 0, 0, 0, 0xE0, 0, 0, 0, 0x10, 0, 0, 0, 0x40, 0, 0, 0 };
        // Each component takes four bytes, in the x, y, z, w order the assertion reads them back.
        var q = new GrushQuaternion(bytes).Quaternion;
        Assert.Equal(new[] { 0.5f, -0.5f, 0.25f, 1f }, new[] { q.x, q.y, q.z, q.w });

        double a, b, c, d;
        // A 15-byte buffer is one byte short of the 16 the four components need; the call is
        // expected not to throw, and its outputs to sum to zero.
        HelperClass.BytesToQuaternionDoubles(new byte[15], out a, out b, out c, out d);
        Assert.Equal(0.0, a + b + c + d);
    }

    [Fact]
    public void AccelerometerReportsTheAverageChangeEveryThirdOfASecond()
    {
        // Starts at -1 so a value set by the callback can be told apart from none at all.
        double dy = -1;
        int calls = 0;
        var accel = new GrushAccelerometer((x, y, z) => { dy = y; calls++; });
        Host.Frame(0.1f);
        // y samples 1.0, 1.5, 1.0 with 16 fraction bits: two changes of 0.5 over three samples
        foreach (byte fraction in new byte[] { 0x00, 0x80, 0x00 })
        {
            // No report may come before the third sample.
            Assert.Equal(0, calls);
            accel.AddAccelerometerData(new byte[] { 0, 0, 0, 0, 0, 1, fraction, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
        }
        Assert.Equal(1, calls);
        // The value is the sum of the change sizes over the sample count: (0.5 + 0.5) / 3 =
        // 0.333…, checked to six decimals.
        Assert.Equal(1.0 / 3, dy, 6);
    }

    [Fact]
    public void TwistIsTheSignedAngleAboutTheAxis()
    {
        // 57.29578 is degrees per radian, so FindQuaternionTwist returns radians, and the sign of
        // the angle is kept, as the -50 case shows.
        Assert.Equal(30f, HelperClass.FindQuaternionTwist(Quaternion.AngleAxis(30, Vector3.up), Vector3.up) * 57.29578f, 3);
        Assert.Equal(-50f, HelperClass.FindQuaternionTwist(Quaternion.AngleAxis(-50, Vector3.up), Vector3.up) * 57.29578f, 3);
        // A tilt about another axis adds no twist.
        Assert.Equal(0f, HelperClass.FindQuaternionTwist(Quaternion.AngleAxis(40, Vector3.right), Vector3.up), 3);
    }

    [Fact]
    public void AxisPlacesTheTwistOnTheArchAndHoldsAFlipAtTheEdge()
    {
        // Axis reads and updates these ref arguments, so one set of variables carries its state
        // through all three calls below.
        double x = 0, y = 0, z = 0, w = 0;
        float counter = 0.5f, stickAngle = 0, lastAngle = 0;
        bool bigJump = false, stick = false;
        var q = Quaternion.AngleAxis(30, Vector3.up);
        // twist 30 degrees gives 90 - 30 = 60 degrees on the arch
        var v = HelperClass.Axis(q, q, ref x, ref y, ref z, ref w, ref counter, 10, 8, ref bigJump, ref stick, ref stickAngle, ref lastAngle);
        // 10 and 8 are the arch's radii along x and z: (10 cos 60°, 8 sin 60°) = (5, 6.93).
        Assert.Equal(10 * Mathf.Cos(60 * Mathf.Deg2Rad), v.x, 3);
        Assert.Equal(8 * Mathf.Sin(60 * Mathf.Deg2Rad), v.z, 3);

        // Settle, then a small step that swings the folded angle by more than 100 degrees: held at the edge.
        bigJump = false;
        q = Quaternion.AngleAxis(80, Vector3.up);
        // Settles the carried state at an 80-degree twist before the step to 100.
        HelperClass.Axis(q, q, ref x, ref y, ref z, ref w, ref counter, 10, 8, ref bigJump, ref stick, ref stickAngle, ref lastAngle);
        bigJump = false;
        q = Quaternion.AngleAxis(100, Vector3.up);
        v = HelperClass.Axis(q, q, ref x, ref y, ref z, ref w, ref counter, 10, 8, ref bigJump, ref stick, ref stickAngle, ref lastAngle);
        // stick records that the flip was held, and stickAngle gives the edge angle used in place
        // of the flipped one, 0.01 degrees.
        Assert.True(stick);
        Assert.Equal(0.01f, stickAngle);
        // The point stays at the edge of the arch: x is 10 cos 0.01°, almost the full radius.
        Assert.Equal(10 * Mathf.Cos(0.01f * Mathf.Deg2Rad), v.x, 3);
    }
}
