// The start does the engine's part: it builds the brushing scene from the project's own scripts,
// wired as the scene file would wire them, and then lets Host.Frame run it.
using System.Collections.Generic;
using FenraRix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the components Build creates, so the host loop and ToothCastleScene.Build can reach and
/// rewire them after the scene is switched on.
/// </summary>
public class BrushingScene
{
    public GameObject Root;
    public GrushAPIScript Api;
    public LiveGrushScript LiveGrush;
    public BluetoothIndicatorScript Indicator;
    public BlueToothMessageScript Messages;
    public BrushMovementScript Movement;
    public SoundController Sound;
    public PauseTheGameScript Pause;
    public TeethBaseScript TeethBase;
    public FollowTranslationScript Translation;
    public FollowRotationScript Rotation;
    public Text Status, Battery;
    public Collider Brush;

    /// <summary>
    /// Makes an empty named object under parent; every object of both example scenes is made
    /// through this or its generic form, so the hierarchy's names are the ones given here.
    /// </summary>
    public static GameObject Add(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// Returns the new component rather than its object, so callers reach the object through
    /// gameObject or transform, as the wiring below does.
    /// </summary>
    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Add(name, parent).AddComponent<T>();
    }

    public static BrushingScene Build()
    {
        var s = new BrushingScene();
        // The scene is loaded inactive and switched on once wired, so Awake and OnEnable see the
        // inspector fields set.
        s.Root = new GameObject("BrushingScene");
        s.Root.SetActive(false);
        var root = s.Root.transform;
        s.Api = Add<GrushAPIScript>("GrushAPI", root);
        s.Pause = Add<PauseTheGameScript>("Pause", root);

        s.Sound = Add<SoundController>("Sound", root);
        s.Sound.voiceClip = new List<AudioSource>();
        // Forty-eight voice sources, voice0 to voice47, become children of the sound object and
        // sit in voiceClip in that index order.
        for (int i = 0; i < 48; i++) s.Sound.voiceClip.Add(Add<AudioSource>("voice" + i, s.Sound.transform));

        var live = Add("LiveGrush", root);
        s.LiveGrush = live.AddComponent<LiveGrushScript>();
        s.Movement = Add<BrushMovementScript>("BrushModel", live.transform);
        // LiveGrushScript gets both the movement script and that script's own object as its model,
        // so both point at the BrushModel child.
        s.LiveGrush.BrushMovement = s.Movement;
        s.LiveGrush.LiveGrushModel = s.Movement.gameObject;

        var ui = Add("Canvas", root).transform;
        s.Indicator = Add<BluetoothIndicatorScript>("BluetoothIndicator", ui);
        // The three indicator icons are plain children of the indicator object, each with no
        // components of its own.
        s.Indicator.GrayIcon = Add("GrayIcon", s.Indicator.transform);
        s.Indicator.BlueIcon = Add("BlueIcon", s.Indicator.transform);
        s.Indicator.RedIcon = Add("RedIcon", s.Indicator.transform);
        s.LiveGrush.BluetoothIndicator = s.Indicator;
        s.Status = Add<Text>("indicator_b", ui);
        s.LiveGrush.indicator_b = s.Status;
        s.Battery = Add<Text>("BrushBattery", ui);
        s.LiveGrush.BrushBatteryText = s.Battery;

        var push = Add<GrushButtonPush>("GrushButtonPush", ui);
        push.ImageGrushButton = Add("ImageGrushButton", push.transform);
        push.AudioBegin = Add<AudioSource>("AudioBegin", push.transform);
        // The button's object starts inactive and is wired into LiveGrushScript before the scene
        // is switched on.
        push.gameObject.SetActive(false);
        s.LiveGrush.GrushButtonPush = push;

        s.Messages = Add<BlueToothMessageScript>("BluetoothMessage", ui);
        s.Messages.liveGrush = s.LiveGrush;
        s.Messages.soundController = s.Sound;
        s.Messages.yes = Add("yes", s.Messages.transform);
        s.Messages.tit = Add<Text>("title", s.Messages.transform);
        s.Messages.df_text = Add<Text>("score", s.Messages.transform);
        s.Messages.Good_text = Add<Text>("good", s.Messages.transform);
        s.Messages.theMessages = new List<Visibility>();
        // Each message gets children in the order Frame, Icon, Text; Program.Show reads a
        // message's text through GetChild(2), so adding or reordering children here breaks that
        // lookup.
        foreach (var text in new[] { "Searching for the brush", "Hold the brush level and push its button", "Not receiving the brush" })
        {
            var v = Add<Visibility>("Message", s.Messages.transform);
            v.theObject = v.gameObject;
            Add("Frame", v.transform);
            Add("Icon", v.transform);
            Add<Text>("Text", v.transform).text = text;
            s.Messages.theMessages.Add(v);
        }
        s.LiveGrush.bluetoothMessage = s.Messages;

        // The pivot that carries the brush's collider over the teeth: it moves on the arch with the
        // brush's twist, and its child turns with the brush on the upper or lower side.
        var pivot = Add("MainPivot", root);
        pivot.tag = "PelvirioMainPivot";
        s.Translation = pivot.AddComponent<FollowTranslationScript>();
        s.Translation.FollowTransform = s.LiveGrush;
        s.Rotation = Add<FollowRotationScript>("RotationPivot", pivot.transform);
        s.Rotation.FollowTransform = s.LiveGrush;
        // Sets the rotating child one unit above the translating pivot in the pivot's local space;
        // the brush collider sits at that child's origin.
        s.Rotation.transform.localPosition = new Vector3(0, 1, 0);
        var brush = Add<Collider>("ToothBrush", s.Rotation.transform);
        // This collider is kept in Brush, and Program passes it to Host.Trigger against a surface
        // collider.
        brush.tag = "ToothBrush";
        s.Brush = brush;

        s.TeethBase = Add<TeethBaseScript>("TeethBase", root);
        // Two rows of ten teeth with three surfaces each give sixty surface colliders, all under
        // TeethBase.
        for (int r = 0; r < 2; r++)
        {
            var row = Add<TeethRowScript>(r == 0 ? "UpperRow" : "LowerRow", s.TeethBase.transform);
            for (int t = 0; t < 10; t++)
            {
                var tooth = Add<ToothScript>("Tooth", row.transform);
                tooth.Row = r == 0 ? ToothScript.ToothRow.Top : ToothScript.ToothRow.Bottom;
                // Letters run on from the upper to the lower row: the upper row is A to J and the
                // lower K to T, so for r = 1, t = 2 the id is 'K' + 2, which is M.
                tooth.Identifier = ((char)((r == 0 ? 'A' : 'K') + t)).ToString();
                tooth.Renderer = tooth.gameObject.AddComponent<Renderer>();
                foreach (ToothSurfaceScript.Position p in new[] { ToothSurfaceScript.Position.Outside, ToothSurfaceScript.Position.Inside, ToothSurfaceScript.Position.Biting })
                {
                    var surface = Add<ToothSurfaceScript>(p.ToString(), tooth.transform);
                    surface.Identifier = p;
                    // Each surface gets its own collider, which Surface and
                    // ToothCastleScene.MonsterSurface return through GetComponent.
                    surface.gameObject.AddComponent<Collider>();
                }
            }
        }

        s.Root.SetActive(true);
        return s;
    }

    // The surface collider of a tooth, for the host to touch with the brush.
    public Collider Surface(string tooth, ToothSurfaceScript.Position position)
    {
        // A linear search over every surface under TeethBase, matched on the tooth's letter and
        // the position; the first match wins, and an id no tooth carries, such as "U", gives null.
        foreach (var surface in TeethBase.GetComponentsInChildren<ToothSurfaceScript>())
            if (surface.Tooth.Identifier == tooth && surface.Identifier == position) return surface.GetComponent<Collider>();
        return null;
    }
}
