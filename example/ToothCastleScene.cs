// The game scene, loaded once the brushing scene is connected: Tooth Castle's monster, its clock
// and countdown, the data centre, the adult game's screen (GameLogic) with its summary, the child's
// account, the shop and the server client, wired as the scene file would wire them. Tooth Castle
// plays on the brushing scene's letter teeth; the adult game on its own teeth numbered 1 to 32.
using System.Collections.Generic;
using FenraRix;
using UnityEngine;
using UnityEngine.UI;
using static BrushingScene;

/// <summary>
/// Holds the game scene's components after Build, for Program to drive and read; the brushing scene
/// it was built on is kept in Brushing.
/// </summary>
public class ToothCastleScene
{
    /// <summary>
    /// Build matches these against the 0-based jaw index i: i = 1 is listed and adds "2_up", while
    /// i = 0 adds no biting image.
    /// </summary>
    public static readonly int[] Molars = { 1, 2, 3, 4, 11, 12, 13, 14, 17, 18, 19, 20, 27, 28, 29, 30 };

    public BrushingScene Brushing;
    public GameObject Root, Splat, Summary;
    public BackServer Server;
    public SceneInfoSync Info;
    public ShopItem Shop;
    public EventController Events;
    public MonsterObject Monster;
    public CountDown Countdown;
    public DataCenterScript Data;
    public time Clock;
    public LifeBarMonsterScript LifeBar;
    public GobrushButton Go;
    public GameLogic Logic;
    public Gamebutton Leave;
    public ColorLastSession LastSession;
    public TeethBaseScript Teeth;
    public Text FinalScore, WinningScore;


    // A Visibility that shows or hides its own object, hidden at the start unless visible.
    static Visibility Shown(string name, Transform parent, bool visible)
    {
        var v = Add<Visibility>(name, parent);
        v.theObject = v.gameObject;
        v.visible = visible;
        return v;
    }

    /// <summary>
    /// Makes one source per name as children of parent, in the names' order; Build takes them back
    /// by index.
    /// </summary>
    static AudioSource[] Sounds(Transform parent, params string[] names)
    {
        var list = new AudioSource[names.Length];
        for (int i = 0; i < names.Length; i++) list[i] = Add<AudioSource>(names[i], parent);
        return list;
    }

    public static ToothCastleScene Build(BrushingScene s, bool adult, string serverAddress)
    {
        var g = new ToothCastleScene { Brushing = s };
        g.Root = new GameObject(adult ? "AdultGame" : "ToothCastle");
        // The root stays inactive until every field is set, as in BrushingScene.Build.
        g.Root.SetActive(false);
        var root = g.Root.transform;

        g.Server = Add<BackServer>("BackServer", root);
        g.Server.serverAddress = serverAddress;
        g.Info = Add<SceneInfoSync>("SceneInfoSync", root);
        // The child's id "7" is given both to the scene info and to the shop.
        g.Info.GrusherId = "7";
        g.Info.grusherName = "Mia";
        g.Info.totalScore = 40;
        g.Shop = Add<ShopItem>("ShopItem", root);
        g.Shop.t_GrushId = "7";
        g.Shop.t_UserGold = "15";
        g.Shop.t_Toothbrush = "2";
        g.Shop.t_Avatar = "1";
        g.Events = Add<EventController>("EventController", root);

        var sound = s.Sound.transform;
        // The order of names fixes the indices below: a[5] to a[7] become the three attack sounds,
        // and a[8] and a[9] the two backtracks.
        var a = Sounds(sound, "Gold", "Kill", "Laughter", "Boxing", "Win", "Attack0", "Attack1", "Attack2", "Backtrack", "Backtrack2");
        s.Sound.GoldSound = a[0]; s.Sound.KillSound1 = a[1]; s.Sound.MonsterLaughter = a[2]; s.Sound.BoxingSound1 = a[3];
        s.Sound.Winsound = a[4]; s.Sound.AttackingSounds = new List<AudioSource> { a[5], a[6], a[7] };
        s.Sound.Backtrack = a[8]; s.Sound.Backtrack2 = a[9];

        if (adult)
        {
            // The adult game's jaw: 16 numbered teeth on each row, three surfaces each.
            g.Teeth = Add<TeethBaseScript>("NumberedTeeth", root);
            // Only the numbered jaw is given GrushAPI here.
            g.Teeth.GrushAPI = s.Api;
            for (int r = 0; r < 2; r++)
            {
                var row = Add<TeethRowScript>(r == 0 ? "Upper" : "Lower", g.Teeth.transform);
                for (int t = 1; t <= 16; t++)
                {
                    var tooth = Add<ToothScript>("Tooth", row.transform);
                    tooth.Row = r == 0 ? ToothScript.ToothRow.Top : ToothScript.ToothRow.Bottom;
                    // Numbers run on across rows, upper 1 to 16 and lower 17 to 32, so r = 1, t =
                    // 3 gives 19.
                    tooth.Identifier = (r * 16 + t).ToString();
                    foreach (ToothSurfaceScript.Position p in new[] { ToothSurfaceScript.Position.Outside, ToothSurfaceScript.Position.Inside, ToothSurfaceScript.Position.Biting })
                    {
                        var surface = Add<ToothSurfaceScript>(p.ToString(), tooth.transform);
                        surface.Identifier = p;
                        surface.gameObject.AddComponent<Collider>();
                    }
                }
            }
        }
        else g.Teeth = s.TeethBase;

        // The monster with its look, animation, effects and life bar.
        var mo = g.Monster = Add<MonsterObject>("Monster", root);
        var m = mo.transform;
        mo.liveGrush = s.LiveGrush;
        mo.pauseGame = s.Pause;
        mo.teethBase = g.Teeth;
        mo.SoundController = s.Sound;
        // The pivot's translation script, whose monster ids the inspector leaves empty.
        mo.Translation = s.Translation;
        // The empty field gets a zero-length array, not null.
        s.Translation.monsterIDs = new int[0];
        // The Animator sits on a Model child of the MonsterAnimator's object.
        Add<Animator>("Model", Add<MonsterAnimator>("Animator", m).transform);
        mo.monsterTypeList = new List<Visibility>();
        // All three looks start hidden; MonsterShown returns the name of whichever one is visible.
        foreach (var type in new[] { "Blob", "Horn", "Spike" }) mo.monsterTypeList.Add(Shown(type, m, false));
        mo.stars = Add<ParticleSystem>("Stars", m);
        mo.lightning = Add<ParticleSystem>("Lightning", m);
        mo.twoX = Add<ParticleSystem>("TwoX", m);
        mo.AppearEffect = Add<ParticleSystem>("Appear", m);
        mo.Firework = Add<ParticleSystem>("Firework", root);
        mo.Firework1 = Add<ParticleSystem>("Firework1", root);
        mo.Firework2 = Add<ParticleSystem>("Firework2", root);
        mo.Firework3 = Add<ParticleSystem>("Firework3", root);
        // Program counts kills by finding objects named "SplatCoin(Clone)", the name Unity gives
        // an instance of this prefab.
        g.Splat = Host.Prefab("SplatCoin");
        mo.monsterSplatCoinPrefab = g.Splat;
        mo.increaseMonsterKill = Add<IncreaseWhenMonsterKill>("KillCounter", root);
        mo.eventController = g.Events;

        var ui = Add("Canvas", root).transform;
        g.LifeBar = mo.lifeBarMonster = Add<LifeBarMonsterScript>("LifeBar", ui);
        g.LifeBar.lifeBars = new Image[3];
        // Three bar images, Bar0 to Bar2, fill lifeBars in index order.
        for (int i = 0; i < 3; i++) g.LifeBar.lifeBars[i] = Add<Image>("Bar" + i, g.LifeBar.transform);
        // One time component serves as both the scene's Clock and the monster's TimerSetting, and
        // it points back at the monster.
        g.Clock = mo.TimerSetting = Add<time>("Clock", ui);
        g.Clock.cooldown = Add<Image>("Cooldown", g.Clock.transform);
        g.Clock.monster = mo;

        // The surface countdown: 7 seconds per surface.
        var cd = g.Countdown = Add<CountDown>("CountDown", ui);
        cd.theMonster = mo;
        cd.eventController = g.Events;
        cd.ClockOver = g.Clock;
        cd.soundcontroller = s.Sound;
        cd.AppearEffect = mo.AppearEffect;
        // Seconds and tenths are two NumberFields, each showing through an Image on its own
        // object.
        cd.seconds = Add<NumberField>("Seconds", cd.transform);
        cd.tenthsSeconds = Add<NumberField>("Tenths", cd.transform);
        foreach (var field in new[] { cd.seconds, cd.tenthsSeconds }) field.thisImage = field.gameObject.AddComponent<Image>();
        cd.image = Add("Image", cd.transform);
        cd.bg = Add("Background", cd.transform);

        // The score: each reported factor counts in GrushFactorCount, shown as the final score.
        g.Data = mo.dataCenter = Add<DataCenterScript>("DataCenter", root);
        g.Data.grushFactorCount = Add<GrushFactorCount>("Score", ui);
        // One Text is the score counter's text, the monster's FinalScore and the scene's
        // FinalScore; it starts at "0", the value Program starts from, so only a change is
        // printed.
        g.FinalScore = mo.FinalScore = g.Data.grushFactorCount.thisText = g.Data.grushFactorCount.gameObject.AddComponent<Text>();
        g.FinalScore.text = "0";

        mo.startScreen = Shown("StartScreen", ui, false);
        mo.startDemoScreen = Shown("StartDemoScreen", ui, false);
        mo.winningBox = Shown("WinningBox", ui, false);
        mo.Congradulation = Shown("Congratulation", ui, false);
        // The winning screen shows the final score on its 8th child's 3rd child's 5th child.
        mo.WinningScene = Add("WinningScene", ui);
        var w = mo.WinningScene.transform;
        // For 8, 3 and 5 in turn, this adds that many children to the current level and steps into
        // the last one, so the text lands on Part7/Part2/Part4.
        foreach (int count in new[] { 8, 3, 5 })
        {
            Transform part = null;
            for (int i = 0; i < count; i++) part = Add("Part" + i, w).transform;
            w = part;
        }
        g.WinningScore = w.gameObject.AddComponent<Text>();
        // The leave button Program taps is a direct child of the winning screen, not one of the
        // Part levels.
        g.Leave = Add<Gamebutton>("Leave", mo.WinningScene.transform);
        // The winning screen is hidden after building, so it starts hidden when the scene is
        // switched on; Program prints when it becomes active.
        mo.WinningScene.SetActive(false);
        mo.degreecam = Add<Camera>("DegreeCamera", root);
        mo.Horizontal = Add("Horizontal", ui);
        // Two brush objects, an empty choice array and an empty remove list mean these fields are
        // set rather than null.
        mo.Brushs = new[] { Add("Brush0", root), Add("Brush1", root) };
        mo.BrushChoices = new GameObject[0];
        mo.removeList = new List<ToothSurfaceScript>();
        mo.music = Add("Music", root);

        g.Go = mo.gobrush = Add<GobrushButton>("GoBrush", ui);
        g.Go.timetext = Add<Text>("Time", g.Go.transform);
        g.Go.timetext.text = "2:00";
        g.Go.modeltext = Add<Text>("Mode", g.Go.transform);
        g.Go.modeltext.text = "Clean";
        g.Go.LiveGrush = s.LiveGrush;
        g.Go.mo = mo;

        // The adult game's screen: the jaw chart, the hint, and the summary panel with the score,
        // the countdown and the last-session chart.
        var gl = g.Logic = mo.gamelogic = Add<GameLogic>("GameLogic", ui);
        gl.mo = mo;
        gl.ProgressBar = Add<ProgressBar>("ProgressBar", gl.transform);
        gl.hint = Add<Text>("Hint", gl.transform);
        var jaw = Add("Jaw", gl.transform).transform;
        // Each of the 32 jaw teeth gets an outside and an inside image named like "12_outside",
        // the same key form GameDataManager keeps per surface.
        for (int i = 0; i < 32; i++)
        {
            gl.toothObjs[i] = Add<Image>((i + 1) + "_outside", jaw);
            gl.toothObjinside[i] = Add<Image>((i + 1) + "_inside", jaw);
            if (System.Array.IndexOf(Molars, i) >= 0) gl.toothObjBi[i] = Add<Image>((i + 1) + "_up", jaw);
        }
        // The summary panel is both the scene's Summary and GameLogic's Overforthebrush; it is
        // hidden below, and Program prints its texts once it turns active.
        g.Summary = gl.Overforthebrush = Add("Overforthebrush", ui);
        var sum = g.Summary.transform;
        gl.TimeText = Add<Text>("Countdown", sum);
        // The countdown text starts at "10 s"; Program prints it whenever it changes while the
        // summary is shown.
        gl.TimeText.text = "10 s";
        gl.ScoreText = Add<Text>("Score", sum);
        gl.brushtime = Add<Text>("BrushTime", sum);
        gl.gamebutton = Add<Gamebutton>("Leave", sum);
        var last = g.LastSession = gl.lastSession = Add<ColorLastSession>("LastSession", sum);
        last.dropdown = Add<Dropdown>("Surfaces", last.transform);
        last.year_text = Add<Text>("Year", last.transform);
        last.CleanSocre_text = Add<Text>("CleanScore", last.transform);
        // The last-session chart nests Background, then Teeth, then Upper and Lower rows of images
        // named 1_tooth to 16_tooth and 17_tooth to 32_tooth.
        var chart = Add("Teeth", Add("Background", last.transform).transform).transform;
        for (int r = 0; r < 2; r++)
        {
            var row = Add(r == 0 ? "Upper" : "Lower", chart).transform;
            for (int t = 1; t <= 16; t++) Add<Image>((r * 16 + t) + "_tooth", row);
        }
        g.Summary.SetActive(false);

        g.Root.SetActive(true);
        return g;
    }

    // The start screen's button: the game resumes and, in Tooth Castle, the first monster comes.
    public void TapStart(bool firstMonster)
    {
        // The steps run in this order: hide the start screen, press the go button, resume, then,
        // if asked, bring the first monster; Program passes true.
        Monster.startScreen.MakeInvisible();
        Go.Gobrushbutton();
        Brushing.Pause.UnPauseTheGame();
        if (firstMonster) Monster.StartWithFirstMonster();
    }

    // The surface the monster sits on.
    public Collider MonsterSurface()
    {
        // currentSurface indexes SurfaceList directly; Program calls this only while it is below
        // 24.
        return Monster.SurfaceList[Monster.currentSurface].GetComponent<Collider>();
    }

    // A surface of one of this scene's teeth.
    public Collider Surface(string tooth, ToothSurfaceScript.Position position)
    {
        // Matches like BrushingScene.Surface, but on this scene's Teeth: letters in Tooth Castle
        // and "1" to "32" in the adult game, with null when nothing matches.
        foreach (var surface in Teeth.GetComponentsInChildren<ToothSurfaceScript>())
            if (surface.Tooth.Identifier == tooth && surface.Identifier == position) return surface.GetComponent<Collider>();
        return null;
    }

    // The monster shown now, by its look's name.
    public string MonsterShown()
    {
        // The first visible look's object name, or "" when none is visible.
        foreach (var type in Monster.monsterTypeList) if (type.visible) return type.name;
        return "";
    }
}
