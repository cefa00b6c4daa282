// The app around the games: localization from the CSV, the settings page and brush-head days, and
// the small scripts, each on objects wired as its scene would wire it.
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleHealthBar_SpaceshipExample;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BrushingScene;

/// <summary>
/// Each test sets Application.systemLanguage before the script under test is added, then runs a
/// frame so the script's start code reads that language and the CSV.
/// </summary>
public class LocalizationTests : TestHost
{
    // Row 0 is a title; row 1 names the language columns.
    const string Csv = "Strings,,\nKey,English,ChineseSimplified\nStart,Start,开始\nBack,Back,返回\n";

    // A nested panel's texts: two with keys (in other case and padding), one without.
    static Text[] Texts(Transform root)
    {
        var panel = Add("Panel", root).transform;
        // Back sits under Bar, one level deeper than the others, so the translation must reach
        // grandchildren of the panel.
        var t = new[] { Add<Text>("Title", panel), Add<Text>("Back", Add("Bar", panel).transform), Add<Text>("Name", panel) };
        t[0].text = " start "; t[1].text = "BACK"; t[2].text = "Grusher";
        return t;
    }

    [Theory]
    [InlineData(SystemLanguage.ChineseSimplified, "开始", "返回")]
    [InlineData(SystemLanguage.German, " start ", "BACK")]
    public void TextExtractorTranslatesTheTextsUnderRootFromTheLanguagesColumn(SystemLanguage language, string title, string back)
    {
        Application.systemLanguage = language;
        var t = Texts(new GameObject("Root").transform);
        // The extractor gets only the CSV, not a reference to Root, yet the texts it changes are
        // those under the object named Root.
        Add<TextExtractor>("Localizer", null).textFile = new TextAsset(Csv);
        Run(0.05f);
        // A language with a column gets its cells, matched despite the keys' padding and case.
        // German has no column, so the texts keep their own text, padding and case, and the
        // keyless name is never touched.
        Assert.Equal(new[] { title, back, "Grusher" }, t.Select(x => x.text));
        // Every text found gets a TextComponentReplacer, including the ones left unchanged.
        Assert.All(t, x => Assert.NotNull(x.GetComponent<TextComponentReplacer>()));
    }

    [Fact]
    public void TextExtractorAdultTranslatesTheTextsUnderItsTransform()
    {
        var x = Add<TextExtractor_Adult>("Localizer", null);
        // The adult variant looks under its trm field instead of under Root.
        x.trm = Add("AdultCanvas", null).transform;
        x.textFile = new TextAsset(Csv);
        var t = Texts(x.trm);
        Run(0.05f);
        // With no language set in this test, the English column is used.
        Assert.Equal(new[] { "Start", "Back", "Grusher" }, t.Select(y => y.text));
    }

    [Fact]
    public void SetLanguageGivesFungusTheSystemLanguage()
    {
        Application.systemLanguage = SystemLanguage.Japanese;
        var go = new GameObject("Flowchart");
        // The object is inactive while both components are added, so the Localization is already
        // present when SetLanguage wakes on activation.
        go.SetActive(false);
        var fungus = go.AddComponent<Fungus.Localization>();
        go.AddComponent<SetLanguage>();
        go.SetActive(true);
        // The language is passed as the enum value's name.
        Assert.Equal("Japanese", fungus.ActiveLanguage);
    }

    [Theory]
    [InlineData(SystemLanguage.Chinese, "设置", "返回")]
    [InlineData(SystemLanguage.English, "Settings", "Back")]
    [InlineData(SystemLanguage.French, "", "")]
    public void SettingsPageTextsFollowTheLanguage(SystemLanguage language, string title, string back)
    {
        Application.systemLanguage = language;
        var s = Add<Settinglanguage>("Settings", null);
        s.Set_Title = Add<Text>("Title", s.transform);
        s.Set_back = Add<Text>("Back", s.transform);
        Run(0.05f);
        // Chinese and English get their own strings, while a language with none, French here,
        // clears both texts.
        Assert.Equal(new[] { title, back }, new[] { s.Set_Title.text, s.Set_back.text });
    }

    [Theory]
    [InlineData(SystemLanguage.English, 2, true)]
    [InlineData(SystemLanguage.ChineseSimplified, 1, false)]
    [InlineData(SystemLanguage.German, 5, false)]
    [InlineData(SystemLanguage.French, 0, true)]
    public void VilableShowsItsObjectOnlyForEnglish(SystemLanguage language, int number, bool shown)
    {
        Application.systemLanguage = language;
        var v = Add<vilable>("EnglishOnly", null);
        v.theObject = Add("Banner", v.transform);
        // One frame lets the script pick its number for the system language and show or hide
        // theObject.
        Run(0.05f);
        // The numbers are English 2, ChineseSimplified 1, German 5 and French 0; the object shows
        // for English and French and hides for the others.
        Assert.Equal(number, v.language);
        Assert.Equal(shown, v.theObject.activeSelf);
    }

    [Theory]
    [InlineData(SystemLanguage.Chinese, "", "得分:", "拥有健康牙齿，笑容更美丽。")]
    [InlineData(SystemLanguage.English, "Grush", "Score:", "Healthy teeth")]
    public void BrushingSceneTitleScoreAndSloganAreChineseOnAChineseSystem(SystemLanguage language, string title, string score, string good)
    {
        Application.systemLanguage = language;
        // Build wires the brushing scene, and its texts get English values before the frame so
        // that a change can be seen.
        var m = BrushingScene.Build().Messages;
        m.tit.text = "Grush"; m.df_text.text = "Score:"; m.Good_text.text = "Healthy teeth";
        Run(0.05f);
        // A Chinese system replaces the score label and slogan and clears the title; an English
        // one keeps them.
        Assert.Equal(new[] { title, score, good }, new[] { m.tit.text, m.df_text.text, m.Good_text.text });
    }

    [Theory]
    [InlineData(SystemLanguage.ChineseSimplified, "点击购买", "https://shop.example/goods")]
    [InlineData(SystemLanguage.English, "Buy Now", "https://store.example/product")]
    [InlineData(SystemLanguage.Japanese, "購入", "https://store.example/product")]
    [InlineData(SystemLanguage.German, "Buy", null)]
    public void BuyButtonShowsItsTextAndOpensTheLanguagesStore(SystemLanguage language, string text, string url)
    {
        Application.systemLanguage = language;
        // URLs opened by earlier tests are cleared so that only this click is checked.
        Application.OpenedURLs.Clear();
        var buy = Add<dg>("Buy", null);
        buy.thisText = Add<Text>("Text", buy.transform);
        buy.thisText.text = "Buy";
        // _dg sets the label for the language and opens that language's store, with Japanese
        // sharing the English one; German leaves the label as Buy and opens nothing.
        buy._dg();
        Assert.Equal(text, buy.thisText.text);
        Assert.Equal(url == null ? new string[0] : new[] { url }, Application.OpenedURLs);
    }
}

/// <summary>
/// Based on GameHost so a test can load the game and see the settings take effect.
/// </summary>
public class SettingsTests : GameHost
{
    static SettingOage Settings()
    {
        var s = Add<SettingOage>("Settings", null);
        s.degreeToggle = Add<Toggle>("Degree", s.transform);
        s.HorizontalToggle = Add<Toggle>("Horizontal", s.transform);
        s.hint1 = Add("Hint1", s.transform);
        s.hint2 = Add("Hint2", s.transform);
        // The hints start hidden so that HintDisplay's effect can be seen.
        s.hint1.SetActive(false);
        s.hint2.SetActive(false);
        return s;
    }

    [Fact]
    public void TogglesAreStoredAndTheGameShowsTheChosenIndicators()
    {
        // Stored before the page starts, so its toggles read it: degree is on, and horizontal is
        // off because no key is stored.
        PlayerPrefs.SetInt("DegreeOn", 1);
        var s = Settings();
        Run(0.05f);
        Assert.True(s.degreeToggle.isOn);
        Assert.False(s.HorizontalToggle.isOn);
        s.degreeToggle.isOn = false;
        s.HorizontalToggle.isOn = true;
        // A frame after the toggles are flipped, their values are in PlayerPrefs as 0 and 1.
        Run(0.05f);
        Assert.Equal(new[] { 0, 1 }, new[] { PlayerPrefs.GetInt("DegreeOn"), PlayerPrefs.GetInt("HorizontalOn") });
        Load(false);
        // The game's monster reads the same keys: the degree camera is hidden and the horizontal
        // indicator is shown.
        Assert.False(Game.Monster.degreecam.gameObject.activeSelf);
        Assert.True(Game.Monster.Horizontal.activeSelf);
    }

    [Fact]
    public void HintsShowAndHide()
    {
        var s = Settings();
        s.HintDisplay(2);
        // HintDisplay(2) shows only the second hint, and HintRemove(2) hides it again.
        Assert.Equal(new[] { false, true }, new[] { s.hint1.activeSelf, s.hint2.activeSelf });
        s.HintRemove(2);
        Assert.False(s.hint2.activeSelf);
    }

    static ResetBrushheadday BrushHead()
    {
        var r = Add<ResetBrushheadday>("BrushHead", null);
        r.Wday = Add<Text>("Wday", r.transform);
        r.Rday = Add<Text>("Rday", r.transform);
        // The frame runs the start code, which reads CountDownTime and fills the day texts.
        Run(0.05f);
        return r;
    }

    [Fact]
    public void BrushHeadDaysStartAt90OnFirstRunCountDownAndReset()
    {
        // With no date stored, 90 days are shown and today plus 90 is stored.
        Assert.Equal("90", BrushHead().Wday.text);
        Assert.Equal(DateTime.Today.AddDays(90), Convert.ToDateTime(PlayerPrefs.GetString("CountDownTime")));
        PlayerPrefs.SetString("CountDownTime", DateTime.Today.AddDays(30).ToString());
        var r = BrushHead();
        // A stored date 30 days ahead shows 30 in both texts.
        Assert.Equal(new[] { "30", "30" }, new[] { r.Wday.text, r.Rday.text });
        r.Resetday();
        // Resetday shows 90 again and stores today plus 90.
        Assert.Equal(new[] { "90", "90" }, new[] { r.Wday.text, r.Rday.text });
        Assert.Equal(DateTime.Today.AddDays(90), Convert.ToDateTime(PlayerPrefs.GetString("CountDownTime")));
    }
}

/// <summary>
/// Exercises the app's small scripts, each on objects laid out where the script looks for them.
/// </summary>
public class OtherScriptsTests : TestHost
{
    // Makes the child path (creating the siblings before each index) and returns its end.
    static Transform Path(Transform t, params int[] path)
    {
        // Each index is made to exist by adding "Item" children, and is then taken: Path(t, 2, 2)
        // gives t three children and the third of them three more, and returns that last one.
        foreach (int i in path) { while (t.childCount <= i) Add("Item", t); t = t.GetChild(i); }
        return t;
    }

    [Fact]
    public void AnimatorScriptPlaysTheNamedAnimation()
    {
        var anim = Add<Animator>("Panel", null);
        // The Animator is in place before AnimatorScript is added, and a frame passes before
        // PlayAnimation is called.
        var a = anim.gameObject.AddComponent<AnimatorScript>();
        Run(0.05f);
        a.PlayAnimation("Open");
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
    }

    [Fact]
    public void ChildRowShowsTheChildsAvatarAndName()
    {
        var ui = Add<UIManager>("UIManager", null);
        ui.AvatarChoose = new[] { new Sprite(), new Sprite() };
        var child = Add<Childs>("Child", null);
        child.grusherHeadIndex = 1;
        child.grusherName = "Mia";
        // The avatar image sits at child 2 of child 2 of the row.
        var avatar = Path(child.transform, 2, 2).gameObject.AddComponent<Image>();
        var photo = child.gameObject.AddComponent<ChangePhoto>();
        photo.nameField = Add<Text>("Name", child.transform);
        Run(0.05f);
        // Index 1 picks the second sprite in the UIManager's list, and the name goes to
        // ChangePhoto's field.
        Assert.Same(ui.AvatarChoose[1], avatar.sprite);
        Assert.Equal("Mia", photo.nameField.text);
    }

    [Fact]
    public void ChildCountStacksTheChildRowsOneRowHeightApart()
    {
        var ui = Add<UIManager>("UIManager", null);
        var centre = Add("Centre", null).transform;
        ui.rects = new[] { Add("Main", null), Path(centre, 0).gameObject };
        // The two lists sit at Main's child 13, 1, 0 and at Centre's child 23, 0; each gets three
        // rows 40 high.
        var lists = new[] { Path(ui.rects[0].transform, 13, 1, 0), Path(centre, 23, 0) };
        foreach (var list in lists)
            for (int i = 0; i < 3; i++)
            {
                var row = new GameObject("Row", typeof(RectTransform));
                ((RectTransform)row.transform).rect = new Rect(0, 0, 100, 40);
                row.transform.parent = list;
            }
        var count = Add<ChildCount>("Count", null);
        count.curChildCount = 3;
        // The coroutine is started by hand. After 0.6 s the rows in both lists are renamed child1
        // to child3 and moved to y = -40 * index, giving 0, -40 and -80.
        count.StartCoroutine(count.DestroyContuine());
        Run(0.6f);
        foreach (var list in lists)
        {
            Assert.Equal(new[] { 0f, -40f, -80f }, Enumerable.Range(0, 3).Select(i => list.GetChild(i).localPosition.y));
            Assert.Equal(new[] { "child1", "child2", "child3" }, Enumerable.Range(0, 3).Select(i => list.GetChild(i).name));
        }
    }

    [Fact]
    public void DropDownListStartsHiddenAndTogglesOnItsButton()
    {
        var d = Add<DropDownList>("DropDown", null);
        d.panel = Add("Options", d.transform);
        Run(0.05f);
        // The panel starts hidden, and each HideOrShow flips it.
        Assert.False(d.panel.activeSelf);
        d.HideOrShow();
        Assert.True(d.panel.activeSelf);
        d.HideOrShow();
        Assert.False(d.panel.activeSelf);
    }

    [Fact]
    public void EditorOnlyButtonHidesItsCanvasOutsideTheEditor()
    {
        var canvas = Add("DebugCanvas", null);
        Add<EditorOnlyButton>("Deinitialize", canvas.transform).ParentCanvas = canvas;
        Run(0.05f);
        // The host does not run as the editor, so the canvas is hidden.
        Assert.False(canvas.activeSelf);
    }

    [Fact]
    public void FadeinRaisesTheLogosAlphaToHalfOver7Point5Seconds()
    {
        var logo = Add<Image>("Logo", null);
        logo.color = new Color(1, 1, 1, 0);
        logo.gameObject.AddComponent<Fadein>();
        Run(3f);
        // Alpha rises by 1/15 per second, reaching 0.2 after 3 s; after 9 s it has stopped at 0.5,
        // which it reached at 7.5 s.
        Assert.InRange(logo.color.a, 0.199f, 0.201f);
        Run(6f);
        Assert.InRange(logo.color.a, 0.5f, 0.504f);
    }

    [Fact]
    public void ScreencompensationSquashesTheGameScreenOnA4To3Screen()
    {
        // On a 1536 × 2048 portrait screen the game screen gets vertical offsets of -448 and 448
        // and a y scale of 0.75, equal to 1536 / 2048. The finally block puts back the 1080 × 1920
        // screen for later tests.
        Screen.width = 1536; Screen.height = 2048;
        try
        {
            var c = Add<Screencompensation>("Compensation", null);
            c.GrushScreen = new GameObject("GrushScreen", typeof(RectTransform));
            Run(0.05f);
            var rt = (RectTransform)c.GrushScreen.transform;
            Assert.Equal(new[] { -448f, 448f }, new[] { rt.offsetMin.y, rt.offsetMax.y });
            Assert.Equal(0.75f, rt.localScale.y);
        }
        finally { Screen.width = 1080; Screen.height = 1920; }
    }

    [Fact]
    public void SetNameDateScriptShowsTodaysDate()
    {
        var s = Add<SetNameDateScript>("Date", null);
        s.theText = Add<Text>("Text", s.transform);
        Run(0.05f);
        // The date is the current day in MM/dd/yyyy.
        Assert.Equal(DateTime.Now.ToString("MM/dd/yyyy"), s.theText.text);
    }

    [Fact]
    public void SpaceSetsTheMaterialsAlphaKeepingItsColour()
    {
        var r = Add<Renderer>("Cube", null);
        r.material.color = new Color(0.2f, 0.4f, 0.6f, 1f);
        r.gameObject.AddComponent<tmpOpacity>().a = 0.3f;
        Run(0.05f);
        // Nothing changes until Space is pressed; then alpha becomes a, while red, green and blue
        // stay as they were.
        Assert.Equal(1f, r.material.color.a);
        Input.Press(KeyCode.Space);
        Run(0.05f);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.3f), r.material.color);
    }

    [Fact]
    public void PlayerSelectionStartsTheGameForTheGrusherAndClosesTheWindow()
    {
        GrusherData started = null;
        EventController.StartGameAction onStart = g => started = g;
        // The handler is on a static event, so it is removed in finally whatever the outcome, or
        // it would outlive the test.
        EventController.OnStartGame += onStart;
        try
        {
            var w = Add<PlayerSelectionWindowScript>("PlayerSelection", null);
            w.eventController = Add<EventController>("Events", null);
            w.thisWindow = Add<Visibility>("Window", w.transform);
            // Visibility's theObject is the window itself, so closing it hides the window.
            w.thisWindow.theObject = w.thisWindow.gameObject;
            Run(0.05f);
            var mia = new GrusherData { grusherName = "Mia" };
            w.StartGame(mia);
            // StartGame raises the event with the very GrusherData passed in, and it hides the
            // window.
            Assert.Same(mia, started);
            Assert.False(w.thisWindow.gameObject.activeSelf);
        }
        finally { EventController.OnStartGame -= onStart; }
    }
}

public class SpaceshipGameTests : TestHost
{
    /// <summary>
    /// Builds a prefab through Host.Prefab with a component T added to it.
    /// </summary>
    static GameObject Prefab<T>(string name) where T : Component
    {
        var p = Host.Prefab(name);
        p.AddComponent<T>();
        return p;
    }

    // The spaceship example's scene: camera, manager with its prefabs, score and death screen.
    static GameManager Game()
    {
        var root = new GameObject("Game");
        // The root is inactive while the manager is wired, so its start code sees every prefab and
        // text already set.
        root.SetActive(false);
        Add<Camera>("Main Camera", root.transform);
        var gm = Add<GameManager>("GameManager", root.transform);
        gm.astroidPrefab = Prefab<AsteroidController>("Asteroid");
        gm.debrisPrefab = Prefab<AsteroidController>("Debris");
        gm.healthPickupPrefab = Prefab<HealthPickupController>("Pickup");
        gm.explosionPrefab = Host.Prefab("Explosion");
        gm.scoreText = Add<Text>("Score", root.transform);
        gm.gameOverScreen = Add<Image>("GameOver", root.transform);
        gm.gameOverText = Add<Text>("GameOverText", gm.gameOverScreen.transform);
        gm.finalScoreText = Add<Text>("FinalScore", gm.gameOverScreen.transform);
        gm.gameOverScreen.gameObject.SetActive(false);
        // One-second spawn intervals make spawning predictable within a test.
        gm.spawnTimeMin = gm.spawnTimeMax = gm.healthSpawnTimeMin = gm.healthSpawnTimeMax = 1f;
        root.SetActive(true);
        return gm;
    }

    // The clones of a prefab now in the scene (each renamed once counted).
    static List<GameObject> Clones(string prefab)
    {
        var found = new List<GameObject>();
        // Find returns one object at a time, so each clone found is renamed "Counted" and the next
        // call finds another until none is left; a later call therefore finds only new clones.
        for (GameObject g; (g = GameObject.Find(prefab + "(Clone)")) != null; g.name = "Counted") found.Add(g);
        return found;
    }

    // On the camera's edge (5 × 0.5625 × 1.3 across, 5 × 1.2 deep) and pushed to the centre at 1000.
    static void OnEdgeTowardCentre(Vector3 pos, Vector3 force)
    {
        Assert.True(Mathf.Abs(Mathf.Abs(pos.x) - 3.65625f) < 1e-3f || Mathf.Abs(Mathf.Abs(pos.z) - 6f) < 1e-3f, pos.ToString());
        // The force is opposite to the position's unit vector and has length 1000, so it points at
        // the origin.
        Assert.True((force + pos.normalized * 1000f).magnitude < 0.1f);
    }

    [Fact]
    public void AsteroidsAndHealthPickupsSpawnOnTheCameraEdgePushedToTheCentre()
    {
        Game();
        Run(0.6f);
        var rocks = Clones("Asteroid").Select(g => g.GetComponent<AsteroidController>()).ToList();
        // After 0.6 s two asteroids exist, each with health and maxHealth 100; after another 0.6 s
        // there is one pickup.
        Assert.Equal(2, rocks.Count);
        foreach (var a in rocks)
        {
            OnEdgeTowardCentre(a.transform.position, a.force);
            Assert.Equal(new[] { 100, 100 }, new[] { a.health, a.maxHealth });
        }
        Run(0.6f);
        var pickup = Clones("Pickup").Single();
        OnEdgeTowardCentre(pickup.transform.position, pickup.GetComponent<HealthPickupController>().force);
    }

    [Fact]
    public void DebrisSpreadsAroundTheBreakAndExplosionsLastASecond()
    {
        var gm = Game();
        gm.SpawnDebris(new Vector3(1, 0, 2));
        var debris = Clones("Debris").Select(g => g.GetComponent<AsteroidController>()).ToList();
        Assert.InRange(debris.Count, 3, 5);
        // There are 3 to 5 debris pieces, each with health 20 and a force of magnitude 750.
        Assert.All(debris, d => Assert.Equal(new[] { 20f, 750f }, new[] { d.health, (float)Math.Round(d.force.magnitude, 2) }));
        gm.SpawnExplosion(Vector3.zero);
        var boom = Clones("Explosion").Single();
        Run(0.95f);
        // Comparing with null uses Unity's overload, so it turns true once the explosion is
        // destroyed, between 0.95 s and 1.05 s.
        Assert.True(boom != null);
        Run(0.1f);
        Assert.True(boom == null);
    }

    [Fact]
    public void ScoreCountsUntilDeathAndTheDeathScreenFadesInWithTheFinalScore()
    {
        var gm = Game();
        Run(0.05f);
        Assert.Equal("0", gm.scoreText.text);
        gm.ModifyScore("Asteroid");
        gm.ModifyScore("Debris");
        gm.ModifyScore();
        // An asteroid, a debris piece and a call with no name add up to 65.
        Assert.Equal("65", gm.scoreText.text);
        gm.ShowDeathScreen();
        gm.ModifyScore("Asteroid");
        // After ShowDeathScreen, scoring stops.
        Assert.Equal("65", gm.scoreText.text);
        Assert.True(gm.gameOverScreen.gameObject.activeSelf);
        Run(1f);
        Assert.Equal("Final Score\n65", gm.finalScoreText.text);
        // After a second the death screen reaches alpha 0.75 and its texts full alpha, and the
        // final text shows the score on a second line.
        Assert.Equal(new[] { 0.75f, 1f, 1f }, new[] { gm.gameOverScreen.color.a, gm.gameOverText.color.a, gm.finalScoreText.color.a });
    }
}
