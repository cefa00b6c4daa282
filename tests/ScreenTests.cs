/*
 * Drives scene components through the test host and checks what they put on screen: Text labels,
 * IMGUI text captured in GUI.TextAreaShown, tooth colours, active flags, renderer colours, arrow
 * offsets, voice play counts and camera transforms. Each test builds a brushing scene with the
 * helpers below and adds the component under test beneath the scene root. It then feeds in tooth
 * trigger events, BLE notifications or input values and advances time with Run or Host.Frame.
 * Tests that change process-wide values (input axes, touches, mouse position, a static event
 * field) put them back in finally blocks, so later tests start from defaults.
 */
using System.Reflection;
using FenraRix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using BLE = BluetoothLEHardwareInterface;
using Position = FenraRix.ToothSurfaceScript.Position;

// What the screen shows from the tooth updates and the brush's pose: labels, debug overlays and views.
public class ScreenTests : TestHost
{
    /// <summary>
    /// Advances 0.1 s after building, so the new components have run before a test touches them.
    /// </summary>
    static BrushingScene Scene()
    {
        var scene = BrushingScene.Build();
        Run(0.1f);
        return scene;
    }

    /// <summary>
    /// Fires the brush's trigger on one surface of a named tooth: enter true is a trigger enter,
    /// false an exit.
    /// </summary>
    static void Brush(BrushingScene scene, string tooth, Position surface, bool enter)
    {
        Host.Trigger(scene.Brush, scene.Surface(tooth, surface), enter);
    }

    /// <summary>
    /// Reads the colour through the ToothScript above the tooth's outside surface; every
    /// tooth-colour assertion goes through here.
    /// </summary>
    static Color ColorOf(BrushingScene scene, string tooth)
    {
        return scene.Surface(tooth, Position.Outside).GetComponentInParent<ToothScript>().ToothColor;
    }

    [Fact]
    public void TheBrushPositionLabelShowsToothAndSurface()
    {
        var scene = Scene();
        var label = BrushingScene.Add<BrushPlacement>("BrushPosition", scene.Root.transform);
        label.theText = label.gameObject.AddComponent<Text>();
        // Until the first tooth update arrives, the label keeps its default text.
        Run(0.1f);
        Assert.Equal("Brush position", label.theText.text);
        // The label gives the tooth name, a space, then the surface name.
        Brush(scene, "C", Position.Inside, true);
        Assert.Equal("C Inside", label.theText.text);
    }

    [Fact]
    public void TheExampleOverlayShowsTheLastUpdatesAndBrightensTheTooth()
    {
        var scene = Scene();
        BrushingScene.Add<GameExampleScript>("GameExample", scene.Root.transform);
        // Clears the captured text, so the assertion sees only what the overlay draws after these
        // three updates.
        GUI.TextAreaShown = null;
        Brush(scene, "C", Position.Outside, true);
        Brush(scene, "C", Position.Outside, false);
        Brush(scene, "D", Position.Biting, true);
        Host.Frame(0.05f);
        // Each update is one CRLF-terminated line, tooth-surface-Enter or Exit, in the order it
        // arrived.
        Assert.Equal("C-Outside-Enter\r\nC-Outside-Exit\r\nD-Biting-Enter\r\n", GUI.TextAreaShown);
        // C had two updates (enter and exit), each scaling red by 1.05, giving 1.1025. D's single
        // enter scaled green once, to 1.05.
        Assert.Equal(1.05f * 1.05f, ColorOf(scene, "C").r, 5);
        Assert.Equal(1.05f, ColorOf(scene, "D").g, 5);
    }

    [Fact]
    public void TheSdkOverlayShowsThePivotsJumpAndBrightensTheTooth()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var sdk = BrushingScene.Add<testsdk>("testsdk", scene.Root.transform);
        // The overlay reads the live brush's pose and moves the Translation object.
        sdk.translation = scene.LiveGrush;
        sdk.follow = scene.Translation;
        try
        {
            // x jumps by 0.5, and the jump is held for half a second.
            BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(Quaternion.AngleAxis(60, Vector3.right)));
            Host.Frame(0.05f);
            BLE.Notify(brush.Address, BLE.GrushQuat, BLE.QuatPacket(Quaternion.identity));
            Host.Frame(0.05f);
            // 0.45 is the 0.5 s hold less one 0.05 s frame; the trailing lines are empty.
            Assert.Equal("JumpMode= TrueTimeCOunter 0.45\nX = 0 Y = 0\n\n\n", GUI.TextAreaShown);
            Brush(scene, "E", Position.Outside, true);
            // An outside entry on E scales its blue by 1.05.
            Assert.Equal(1.05f, ColorOf(scene, "E").b, 5);
            // Once destroyed, the overlay brightens no tooth.
            Object.Destroy(sdk.gameObject);
            Host.Frame(0.05f);
            Brush(scene, "E", Position.Outside, false);
            // Blue is still 1.05 after the exit, so the destroyed overlay's handler did not run.
            Assert.Equal(1.05f, ColorOf(scene, "E").b, 5);
        }
        finally
        {
            // A failed step may leave testsdk subscribed: drop it so that later tests' teeth are left alone.
            typeof(GrushAPIScript).GetField("OnToothUpdate", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }

    [Fact]
    public void TeethGoSeeThroughWhileTheMonsterOrTheBrushIsOnAnOutsideSurface()
    {
        var scene = Scene();
        var events = BrushingScene.Add<EventController>("Events", scene.Root.transform);
        // The see-through behaviour sits on the teeth base; Run lets it start before the monster
        // moves.
        scene.TeethBase.gameObject.AddComponent<TransparentTeeth>();
        Run(0.1f);

        // A monster on C's outside surface lowers A's alpha to 0.65 and raises C's red to 1.4.
        events.NewMonsterPlacement(scene.Surface("C", Position.Outside).GetComponent<ToothSurfaceScript>());
        Assert.Equal(0.65f, ColorOf(scene, "A").a);
        Assert.Equal(1.4f, ColorOf(scene, "C").r, 5);
        // The brush inside another tooth marks it blue; the monster keeps the teeth see-through.
        Brush(scene, "D", Position.Inside, true);
        Assert.Equal(1.2f, ColorOf(scene, "D").b, 5);
        Assert.Equal(0.65f, ColorOf(scene, "A").a);

        // Moving the monster to E's biting surface puts C back to red 1 and marks E. A turns
        // opaque again because a biting surface is not outside.
        events.NewMonsterPlacement(scene.Surface("E", Position.Biting).GetComponent<ToothSurfaceScript>());
        Assert.Equal(1f, ColorOf(scene, "C").r, 5);
        Assert.Equal(1.4f, ColorOf(scene, "E").r, 5);
        Assert.Equal(1f, ColorOf(scene, "A").a);
        // The brush alone on an outside surface makes the teeth see-through; its exit restores
        // alpha and takes F's blue back to 1.
        Brush(scene, "F", Position.Outside, true);
        Assert.Equal(0.65f, ColorOf(scene, "A").a);
        Brush(scene, "F", Position.Outside, false);
        Assert.Equal(1f, ColorOf(scene, "A").a);
        Assert.Equal(1f, ColorOf(scene, "F").b, 5);
    }

    [Fact]
    public void ThePlacementIndicatorFollowsTheMonstersSurface()
    {
        var scene = Scene();
        var events = BrushingScene.Add<EventController>("Events", scene.Root.transform);
        var top = BrushingScene.Add<TopOutInVisibility>("TopOutIn", scene.Root.transform);
        // The indicator's three placements, each hiding or showing its own GameObject.
        top.thePlacements = new Visibility[3];
        for (int i = 0; i < 3; i++)
        {
            top.thePlacements[i] = BrushingScene.Add<Visibility>("Placement" + i, top.transform);
            top.thePlacements[i].theObject = top.thePlacements[i].gameObject;
        }
        Run(0.1f);
        foreach (var surface in new[] { Position.Biting, Position.Inside, Position.Outside })
        {
            events.NewMonsterPlacement(scene.Surface("C", surface).GetComponent<ToothSurfaceScript>());
            // Biting shows placement 1, inside shows 2 and outside shows 0; the inner loop checks
            // that only that one is active.
            int shown = surface == Position.Biting ? 1 : surface == Position.Inside ? 2 : 0;
            for (int i = 0; i < 3; i++) Assert.Equal(i == shown, top.thePlacements[i].gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheAngleCubeIsGreenInsideTheGoodBrushingAngle()
    {
        BLE.Peripheral brush;
        var scene = LinkTests.Ready(out brush);
        var angle = BrushingScene.Add<AngleBrush>("AngleBrush", scene.Root.transform);
        angle.Follow = scene.LiveGrush;
        // The untyped Add returns a GameObject for the brush-angle child.
        angle.Brush = BrushingScene.Add("BrushAngle", angle.transform);
        angle.Cube = BrushingScene.Add<Renderer>("Cube", angle.transform).gameObject;
        // The brush's -y is the model's x: tilted 30 degrees.
        LinkTests.Turn(brush, Quaternion.AngleAxis(-30, Vector3.up));
        // Tilted 30 degrees, the cube is green. Upright (identity) it is red, outside the good
        // angle.
        Assert.Equal(Color.green, angle.Cube.GetComponent<Renderer>().material.color);
        LinkTests.Turn(brush, Quaternion.identity);
        Assert.Equal(Color.red, angle.Cube.GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void TheArrowShowsTheSideTiltAndWarnsInChineseAndEnglish()
    {
        BLE.Peripheral brush;
        var scene = LinkTests.Ready(out brush);
        // voiceClip must already hold 48 clips, so that these two land at indexes 48 and 49, the
        // ones the assertions read.
        for (int i = 48; i < 50; i++) scene.Sound.voiceClip.Add(BrushingScene.Add<AudioSource>("voice" + i, scene.Sound.transform));
        var arrows = new ArrowonTarget[2];
        foreach (var language in new[] { SystemLanguage.Chinese, SystemLanguage.English })
        {
            // Each arrow is created and run for one frame with its own language set. The loop
            // leaves English set.
            Application.systemLanguage = language;
            var arrow = BrushingScene.Add<ArrowonTarget>("Arrow" + language, scene.Root.transform);
            arrow.Livebrush = scene.LiveGrush;
            arrow.sd = scene.Sound;
            arrow.Arraw = BrushingScene.Add("Arrow", arrow.transform).transform;
            arrows[language == SystemLanguage.Chinese ? 0 : 1] = arrow;
            Host.Frame(0.05f);
        }
        // The brush's x is the model's roll.
        LinkTests.Turn(brush, Quaternion.AngleAxis(20, Vector3.right));
        // The arrow moves 0.0048 along z per degree of roll: 20 degrees gives 0.096, and neither
        // warning voice plays.
        Assert.Equal(20 * 0.0048f, arrows[1].Arraw.localPosition.z, 4);
        Assert.Equal(0, scene.Sound.voiceClip[48].playCount + scene.Sound.voiceClip[49].playCount);
        LinkTests.Turn(brush, Quaternion.AngleAxis(70, Vector3.right));
        // 70 degrees gives 0.336, and each of the two warning clips has played exactly once.
        Assert.Equal(70 * 0.0048f, arrows[0].Arraw.localPosition.z, 4);
        Assert.Equal(1, scene.Sound.voiceClip[48].playCount);
        Assert.Equal(1, scene.Sound.voiceClip[49].playCount);
    }

    [Fact]
    public void AOneFingerDragTurnsTheView()
    {
        var scene = Scene();
        var view = BrushingScene.Add<PlayerController>("Camera", scene.Root.transform);
        view.FollowTransform = scene.LiveGrush;
        view.transform.position = new Vector3(0, 0, -10);
        // Mouse X stays at 10 for both frames; only the touch count differs.
        Input.axes["Mouse X"] = 10;
        try
        {
            // With two moving touches the view does not turn.
            Input.touches = new[] { new Touch { phase = TouchPhase.Moved }, new Touch { phase = TouchPhase.Moved } };
            Host.Frame(0.05f);
            Assert.Equal(0f, view.transform.eulerAngles.y);
            // One moving touch turns the view by the Mouse X amount.
            Input.touches = new[] { new Touch { phase = TouchPhase.Moved } };
            Host.Frame(0.05f);
        }
        finally
        {
            Input.touches = new Touch[0];
            Input.axes.Clear();
        }
        // Turned 10 degrees about the origin, against the drag.
        Assert.Equal(350f, view.transform.eulerAngles.y, 3);
        // The view orbits 10 units from the origin, so x is 10·sin(10°), about 1.736.
        Assert.Equal(10 * Mathf.Sin(10 * Mathf.Deg2Rad), view.transform.position.x, 3);
    }

    [Fact]
    public void TheViewLeansTowardThePointer()
    {
        var scene = Scene();
        var view = BrushingScene.Add<PanTestScript>("Camera", scene.Root.transform);
        try
        {
            // Pointer at the right edge and mid-height: after 3 s the yaw settles at 5 degrees.
            Input.mousePosition = new Vector3(Screen.width, Screen.height / 2, 0);
            Run(3);
            Assert.Equal(5f, view.transform.eulerAngles.y, 2);
            // Pointer at the top and centre: pitch settles at 357 (−3 degrees) and yaw returns to
            // 0.
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height, 0);
            Run(3);
        }
        finally { Input.mousePosition = Vector3.zero; }
        Assert.Equal(357f, view.transform.eulerAngles.x, 2);
        Assert.Equal(0f, view.transform.eulerAngles.y, 2);
    }
}
