/*
 * Runs xUnit tests for the other brushing games, the collected coin, the digit and wave UI, the
 * score counter and the winning screens. Game tests start from a scene with a connected brush and
 * wire the game under an inactive root with TouchGame or Spawner. They then drive it with brush
 * contacts through Host.Trigger, Space presses and Run between steps. Handlers added to the static
 * EventController events are removed in finally blocks so they can't fire in later tests. Score
 * and Winning build a counter and the result screens around it, and the winning tests read the day
 * files left under Application.persistentDataPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenraRix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using BLE = BluetoothLEHardwareInterface;
using static BrushingScene;

// The other games (MonsterObject_Touch, MonsterObjectWithoutMonsterScript, SpaceShipObject) on the
// brushing scene, the coin, the UI pieces and the winning screens.
public class OtherGamesTests : TestHost
{
    /// <summary>
    /// The 24 surfaces in the order the touch game must place its monster, each written as Id
    /// writes it: tooth letter plus o, b or i; the touch test expects the jaw switch at index 12,
    /// "Ni".
    /// </summary>
    public static readonly string[] TouchOrder = { "Eo", "Co", "Ao", "Ab", "Bi", "Di", "Fi", "Go", "Io", "Ib", "Ji", "Hi", "Ni", "Li", "Kb", "Ko", "Mo", "Oo", "Qo", "So", "Tb", "Ti", "Qi", "Oi" };


    /// <summary>
    /// A Visibility that shows or hides its own object, starting in the given state.
    /// </summary>
    public static Visibility Shown(string name, Transform parent, bool visible)
    {
        var v = Add<Visibility>(name, parent);
        v.theObject = v.gameObject;
        v.visible = visible;
        return v;
    }

    static string Id(ToothSurfaceScript s)
    {
        // Suffix b for Biting, i for Inside and o for any other position, so tooth E's outside
        // surface gives "Eo".
        return s.Tooth.Identifier + (s.Identifier == ToothSurfaceScript.Position.Biting ? "b" : s.Identifier == ToothSurfaceScript.Position.Inside ? "i" : "o");
    }

    static void AddSounds(SoundController sound)
    {
        // Both game builders call this on the scene's SoundController, giving it kill, laughter
        // and gold sources and three attack sources.
        sound.KillSound1 = Add<AudioSource>("Kill", sound.transform);
        sound.MonsterLaughter = Add<AudioSource>("Laughter", sound.transform);
        sound.GoldSound = Add<AudioSource>("Gold", sound.transform);
        sound.AttackingSounds = new List<AudioSource>();
        for (int i = 0; i < 3; i++) sound.AttackingSounds.Add(Add<AudioSource>("Attack" + i, sound.transform));
    }

    // The touch game's scene objects, wired as the scene file would wire them.
    static MonsterObject_Touch TouchGame(BrushingScene scene)
    {
        var root = new GameObject("TouchGame");
        // Wired while inactive and activated at the end, so the game's startup code sees all its
        // references.
        root.SetActive(false);
        var t = root.transform;
        AddSounds(scene.Sound);
        var m = Add<MonsterObject_Touch>("Monster", t);
        m.demo = false;
        m.liveGrush = scene.LiveGrush;
        m.pauseGame = scene.Pause;
        m.teethBase = scene.TeethBase;
        m.SoundController = scene.Sound;
        m.eventController = Add<EventController>("Events", t);
        m.startScreen = Shown("StartScreen", t, false);
        m.winningBox = Shown("WinningBox", t, false);
        m.monsterTypeList = new List<Visibility>();
        m.lifeBarMonster = Add<LifeBarMonsterScript>("LifeBar", t);
        m.lifeBarMonster.lifeBars = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            m.monsterTypeList.Add(Shown("Type" + i, m.transform, false));
            m.lifeBarMonster.lifeBars[i] = Add<Image>("Bar" + i, m.lifeBarMonster.transform);
        }
        Add<MonsterAnimator>("Look", m.transform).gameObject.AddComponent<Animator>();
        m.stars = Add<ParticleSystem>("Stars", m.transform);
        m.lightning = Add<ParticleSystem>("Lightning", m.transform);
        // Each splat coin made from this prefab carries CoinSoundUponStart.
        var splat = Host.Prefab("SplatCoin");
        splat.AddComponent<CoinSoundUponStart>();
        m.monsterSplatCoinPrefab = splat;
        m.dataCenter = Add<DataCenterScript>("DataCenter", t);
        // The counter whose text the touch test reads for the final score.
        m.dataCenter.grushFactorCount = Add<GrushFactorCount>("Score", t);
        m.dataCenter.grushFactorCount.thisText = Add<Text>("ScoreText", m.dataCenter.grushFactorCount.transform);
        root.SetActive(true);
        return m;
    }

    static void Brush(BrushingScene scene, ToothSurfaceScript surface, float seconds)
    {
        // Starts the brush's contact with the surface's collider, lets the given time pass, then
        // ends the contact.
        Host.Trigger(scene.Brush, surface.GetComponent<Collider>(), true);
        Run(seconds);
        Host.Trigger(scene.Brush, surface.GetComponent<Collider>(), false);
    }

    [Fact]
    public void TouchGamePlacesTheMonsterSurfaceAfterSurfaceAndEndsWithTheWinningBoxAndTheSavedMouth()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var game = TouchGame(scene);
        // Before unpausing, the start screen is up and Time.timeScale is 0.
        Run(0.1f);
        Assert.True(game.startScreen.visible);
        Assert.Equal(0, Time.timeScale);

        var placed = new List<ToothSurfaceScript>();
        int switchAt = -1;
        EventController.NewMonsterPlacementAction onPlaced = s =>
        {
            // switchAt keeps the index of the first placement made while SwitchUpperLower is
            // already true; the check comes before the add, so it is that placement's own index.
            if (switchAt < 0 && scene.LiveGrush.SwitchUpperLower) switchAt = placed.Count;
            placed.Add(s);
        };
        EventController.OnNewMonsterPlacement += onPlaced;
        try
        {
            scene.Pause.UnPauseTheGame();
            // One accelerometer packet from the connected brush, then 0.1 s, must yield exactly
            // one placement.
            BLE.Notify(brush.Address, BLE.GrushAccel, BLE.AccelPacket(0, 0, 1, true));
            Run(0.1f);
            Assert.Single(placed);
            // The clock replaces the first monster unbrushed (factor 1), the second after 0.2 s (2).
            game.eventController.MonsterReplace();
            Brush(scene, placed[1], 0.2f);
            game.eventController.MonsterReplace();
            // Surfaces 2 to 23 are each brushed 4.1 s in one contact; 2 s into the first of them,
            // the stars play and the one active life bar is about half full, compared to one
            // decimal.
            for (int i = 2; i < 24; i++)
            {
                Host.Trigger(scene.Brush, placed[i].GetComponent<Collider>(), true);
                Run(2);
                if (i == 2)
                {
                    Assert.True(game.stars.isPlaying);
                    Assert.Equal(0.5f, game.lifeBarMonster.lifeBars.Single(b => b.gameObject.activeSelf).fillAmount, 1);
                }
                Run(2.1f);
                Host.Trigger(scene.Brush, placed[i].GetComponent<Collider>(), false);
            }
        }
        finally
        {
            EventController.OnNewMonsterPlacement -= onPlaced;
        }

        Assert.Equal(TouchOrder, placed.Select(Id));
        Assert.Equal(12, switchAt);
        // Only the 22 loop surfaces end in a kill and a gold sound; the two replaced monsters make
        // neither.
        Assert.Equal(22, scene.Sound.KillSound1.playCount);
        Assert.Equal(22, scene.Sound.GoldSound.playCount);
        // Voice clips 1 to 11 each play exactly once.
        Assert.All(Enumerable.Range(1, 11), v => Assert.Equal(1, scene.Sound.voiceClip[v].playCount));
        // 22 factor-3 surfaces at 4 points each make 88, the factor-2 surface adds 2 and the
        // factor-1 surface adds 0, giving "90".
        Assert.Equal("90", game.dataCenter.grushFactorCount.thisText.text);
        Assert.True(game.winningBox.visible);
        Assert.All(game.monsterTypeList, v => Assert.False(v.visible));
        // The game ends paused with time stopped.
        Assert.True(scene.Pause.paused);
        Assert.Equal(0, Time.timeScale);

        // Each brushed surface and, by its pair, the same surface of the neighbouring tooth.
        var saved = XDocument.Load(Path.Combine(Application.persistentDataPath, "lastGrushSession.dat")).Root;
        // The values are factors: Eo, replaced unbrushed, holds 1; Co, brushed 0.2 s, holds 2;
        // surfaces brushed in the loop and their pairs hold 3; Cb was never a target and holds 0.
        var expected = new Dictionary<string, string> { { "Eo", "1" }, { "Fo", "1" }, { "Co", "2" }, { "Do", "2" }, { "Bb", "3" }, { "Ki", "3" }, { "Lb", "3" }, { "Pi", "3" }, { "To", "3" }, { "Cb", "0" } };
        Assert.All(expected, e => Assert.Equal(e.Value, saved.Element(e.Key).Value));
    }

    // The game that spawns a monster on each surface, wired as the scene file would wire it; returns the prefab's script.
    static MonsterScript Spawner(BrushingScene scene)
    {
        AddSounds(scene.Sound);
        var root = new GameObject("Game");
        root.SetActive(false);
        var game = Add<MonsterObjectWithoutMonsterScript>("Spawner", root.transform);
        game.liveGrush = scene.LiveGrush;
        game.pauseGame = scene.Pause;
        game.teethBase = scene.TeethBase;
        game.SoundController = scene.Sound;
        game.eventController = Add<EventController>("Events", root.transform);
        game.startScreen = Shown("StartScreen", root.transform, false);
        game.winningBox = Shown("WinningBox", root.transform, false);
        var prefab = Host.Prefab("Monster");
        var monsterScript = prefab.AddComponent<MonsterScript>();
        monsterScript.monsterTypeList = new List<Visibility>();
        for (int i = 0; i < 3; i++) monsterScript.monsterTypeList.Add(Shown("Type" + i, prefab.transform, false));
        Add<MonsterAnimator>("Look", prefab.transform).gameObject.AddComponent<Animator>();
        monsterScript.monsterSplatCoinPrefab = Host.Prefab("Splat");
        game.monsterPrefab = prefab;
        root.SetActive(true);
        // Runs 0.1 s so the first monster has spawned before tests look for it.
        Run(0.1f);
        return monsterScript;
    }

    [Fact]
    public void WithoutMonsterScriptSpawnsAMonsterOnEachSurfaceAndKillsItAfterBrushing()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var monsterScript = Spawner(scene);

        var co = scene.Surface("C", ToothSurfaceScript.Position.Outside);
        var first = UnityEngine.Object.FindObjectOfType<MonsterScript>();
        // The first clone sits on C's outside surface with exactly one of its looks shown.
        Assert.True(first.transform.position == co.transform.position);
        Assert.Single(first.monsterTypeList, v => v.visible);
        // The clone's looks are its own: the prefab's stay hidden.
        Assert.DoesNotContain(monsterScript.monsterTypeList, v => v.visible);
        Assert.True(first.monsterType.visible);
        // It starts in its "Arriving" animation state.
        Assert.True(first.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Arriving"));

        scene.Pause.UnPauseTheGame();
        Host.Trigger(scene.Brush, co, true);
        // The monster survives 0.3 s of brushing and is gone by 0.5 s, leaving a splat clone where
        // it stood, and the next monster appears on B's outside surface.
        Run(0.3f);
        Assert.True(first != null);
        Run(0.2f);
        Assert.True(first == null);
        Assert.True(GameObject.Find("Splat(Clone)").transform.position == co.transform.position);
        var second = UnityEngine.Object.FindObjectOfType<MonsterScript>();
        Assert.True(second.transform.position == scene.Surface("B", ToothSurfaceScript.Position.Outside).transform.position);
        Assert.Equal(1, scene.Sound.KillSound1.playCount);
    }

    [Fact]
    public void WithoutMonsterScriptAKilledMonsterLeavesTheScene()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        Spawner(scene);
        var first = UnityEngine.Object.FindObjectOfType<MonsterScript>().gameObject;
        scene.Pause.UnPauseTheGame();
        // Same kill, checked through its GameObject after 0.5 s of contact.
        Host.Trigger(scene.Brush, scene.Surface("C", ToothSurfaceScript.Position.Outside), true);
        Run(0.5f);
        Assert.True(first == null);
    }

    [Fact]
    public void WithoutMonsterScriptSwitchesToTheLowerJawAtTheThirteenthSurface()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        Spawner(scene);
        // Starting on the first surface, eleven Space presses keep the upper jaw; the twelfth
        // reaches the thirteenth surface and sets SwitchUpperLower.
        for (int i = 0; i < 11; i++) { Input.Press(KeyCode.Space); Run(0.05f); }
        Assert.False(scene.LiveGrush.SwitchUpperLower);
        Input.Press(KeyCode.Space);
        Run(0.05f);
        Assert.True(scene.LiveGrush.SwitchUpperLower);
    }

    [Fact]
    public void WithoutMonsterScriptKillsTheLastMonsterOnce()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        Spawner(scene);
        var game = UnityEngine.Object.FindObjectOfType<MonsterObjectWithoutMonsterScript>();
        game.demo = false;
        // Twenty-three presses reach the 24th and last surface, O's inside, which is then brushed
        // 2.5 s until the winning box shows.
        for (int i = 0; i < 23; i++) { Input.Press(KeyCode.Space); Run(0.05f); }
        scene.Pause.UnPauseTheGame();
        var oi = scene.Surface("O", ToothSurfaceScript.Position.Inside);
        Host.Trigger(scene.Brush, oi, true);
        Run(2.5f);
        Assert.True(game.winningBox.visible);
        // Releasing and brushing the same surface again for 1 s adds no second kill sound.
        Host.Trigger(scene.Brush, oi, false);
        Host.Trigger(scene.Brush, oi, true);
        Run(1);
        Assert.Equal(1, scene.Sound.KillSound1.playCount);
    }

    [Fact]
    public void TouchGameTakesNoHitBeforeTheFirstMonster()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var game = TouchGame(scene);
        Run(0.1f);
        scene.Pause.UnPauseTheGame();
        // Brushing E's outside surface right after unpausing, before any monster is placed, starts
        // no stars.
        Host.Trigger(scene.Brush, scene.Surface("E", ToothSurfaceScript.Position.Outside), true);
        Run(0.1f);
        Assert.False(game.stars.isPlaying);
    }

    [Fact]
    public void TouchGameInDemoStartsAsWithoutDemo()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var game = TouchGame(scene);
        game.demo = true;
        Run(0.1f);
        Assert.True(game.startScreen.visible);
        Assert.False(game.winningBox.visible);
        // With demo on, the game still starts at the start screen; StartWithFirstMonster moves it
        // onto E's outside surface, the first entry of TouchOrder.
        game.StartWithFirstMonster();
        Assert.True(game.transform.position == scene.Surface("E", ToothSurfaceScript.Position.Outside).transform.position);
    }

    [Fact]
    public void SpaceShipMovesToASurfaceAndHitsItWhileBrushed()
    {
        BLE.Peripheral brush;
        var scene = Connected(out brush);
        var root = new GameObject("Game");
        root.SetActive(false);
        var ship = Add<SpaceShipObject>("Ship", root.transform);
        ship.teethBase = scene.TeethBase;
        ship.eventController = Add<EventController>("Events", root.transform);
        root.SetActive(true);
        int hits = 0;
        EventController.MonsterHitAction onHit = () => hits++;
        EventController.OnMonsterHit += onHit;
        try
        {
            Run(0.1f);
            // The ship starts on the first of 60 listed surfaces; 0.5 s of contact counts 10 hits,
            // and another 0.5 s without contact adds none.
            var target = ship.SurfaceList[0];
            Assert.Equal(60, ship.SurfaceList.Count);
            Assert.True(ship.transform.position == target.transform.position);
            Brush(scene, target, 0.5f);
            Assert.Equal(10, hits);
            Run(0.5f);
            Assert.Equal(10, hits);
        }
        finally
        {
            EventController.OnMonsterHit -= onHit;
        }
    }

    [Fact]
    public void CollectedCoinFliesToItsTargetAndSounds()
    {
        var go = new GameObject("Coin");
        var coin = go.AddComponent<CoinCollected>();
        var gold = Add<AudioSource>("Gold", go.transform);
        // The coin starts at the origin, sqrt(100 + 900) = sqrt(1000), about 31.62, from (-10, 0,
        // 30); at speed 20 it is 20 closer after 1 s, about 11.62.
        coin.speed = 20;
        Run(0.1f);
        Host.Trigger(go.AddComponent<Collider>(), new GameObject("Collector").AddComponent<Collider>(), true);
        Run(1);
        Assert.Equal(Mathf.Sqrt(1000) - 20, (go.transform.position - new Vector3(-10, 0, 30)).magnitude, 3);
        // The gold sound waits until the second second, when the coin object is destroyed.
        Assert.Equal(0, gold.playCount);
        Run(1);
        Assert.Equal(1, gold.playCount);
        Assert.True(go == null);
        // The sound, taken off the coin, plays to its end.
        Assert.True(gold != null && gold.isPlaying);
        Run(1);
        Assert.True(gold == null);
    }

    [Fact]
    public void NumberFieldShowsADigitSprite()
    {
        var go = new GameObject("Seconds");
        go.SetActive(false);
        var field = go.AddComponent<NumberField>();
        field.thisImage = go.AddComponent<Image>();
        field.nbBlank = new Sprite();
        var digits = Enumerable.Range(0, 10).Select(i => new Sprite()).ToArray();
        // The digit sprites are separate fields nb0 to nb9, so they're set by name through
        // reflection; the object is activated only afterwards, and then it shows nbBlank.
        for (int i = 0; i < 10; i++) typeof(NumberField).GetField("nb" + i).SetValue(field, digits[i]);
        go.SetActive(true);
        Assert.Same(field.nbBlank, field.thisImage.sprite);
        field.SetNumber(7);
        Assert.Same(digits[7], field.thisImage.sprite);
        field.SetBlank();
        Assert.Same(field.nbBlank, field.thisImage.sprite);
    }

    [Fact]
    public void WaveUIShowsTheWaveAndTheBrushingGuide()
    {
        var wave = new GameObject("WaveUI").AddComponent<WaveUIController>();
        wave.waveText = Add<Text>("Wave", wave.transform);
        wave.brushGuidTxt = Add<Text>("Guide", wave.transform);
        // Wave 3 shows as "Wave3"; guide 1 is the upper biting surface and guide 6 is "Spit".
        wave.SetWaveText(3);
        wave.SetBrushGuidText(1);
        Assert.Equal("Wave3", wave.waveText.text);
        Assert.Equal("Brush Upper Biting Surface", wave.brushGuidTxt.text);
        wave.SetBrushGuidText(6);
        Assert.Equal("Spit", wave.brushGuidTxt.text);
    }

    static GrushFactorCount Score()
    {
        var score = new GameObject("Score").AddComponent<GrushFactorCount>();
        score.thisText = score.gameObject.AddComponent<Text>();
        // One 0.05 s frame runs before the counter is used.
        Host.Frame(0.05f);
        return score;
    }

    // Points reached as the games report factors: 3 adds 4, 2 adds 2.
    static void Report(GrushFactorCount score, int points)
    {
        // Each factor 3 adds 4 points and a remainder of 2 adds one factor 2, while a remainder of
        // 1 or 3 is dropped; Report(70) makes 17 factor-3 calls for 68, then one factor 2.
        for (; points >= 4; points -= 4) score.AddFactor(3);
        if (points == 2) score.AddFactor(2);
    }

    [Fact]
    public void ScoreAddsTwoPerFactorStepAndEndsAt100()
    {
        var score = Score();
        // Factor 1 adds nothing; factor 2 then gives 2, and Report(92) brings it to 94.
        score.AddFactor(1);
        Assert.Equal("0", score.thisText.text);
        score.AddFactor(2);
        Report(score, 92);
        Assert.Equal("94", score.thisText.text);
        // The next factor 2 lands on 100 rather than 96, and a later factor 3 leaves the total at
        // 100.
        score.AddFactor(2);
        Assert.Equal("100", score.thisText.text);
        score.AddFactor(3);
        Assert.Equal(100, score.totalFactor);
    }

    /// <summary>
    /// Both result screens share the one counter held here.
    /// </summary>
    class Result
    {
        public GrushFactorCount Score;
        public CalculatingWinningScene One;
        public CalculatingWinningScene2 Two;
    }

    // The winning box with both result screens, shown when the game ends with the given score.
    static Result Winning(int points)
    {
        // Points are reported while the box is still inactive, then activation and 0.15 s let both
        // screens read the counter.
        var r = new Result { Score = Score() };
        Report(r.Score, points);
        var box = new GameObject("WinningBox");
        box.SetActive(false);
        r.One = Add<CalculatingWinningScene>("Result", box.transform);
        r.Two = Add<CalculatingWinningScene2>("Result2", box.transform);
        r.One.grushFactorCount = r.Two.grushFactorCount = r.Score;
        r.One.thisText = Add<Text>("Text", r.One.transform);
        r.Two.thisText = Add<Text>("Text", r.Two.transform);
        r.One.star1 = Shown("Star1", r.One.transform, false);
        r.One.star2 = Shown("Star2", r.One.transform, false);
        r.One.star3 = Shown("Star3", r.One.transform, false);
        r.Two.star1 = Shown("Star1", r.Two.transform, false);
        r.Two.star2 = Shown("Star2", r.Two.transform, false);
        r.Two.star3 = Shown("Star3", r.Two.transform, false);
        box.SetActive(true);
        Run(0.15f);
        return r;
    }

    /// <summary>
    /// Reads a day file from the persistent data folder as lines.
    /// </summary>
    static string[] Lines(string name) { return File.ReadAllLines(Path.Combine(Application.persistentDataPath, name)); }

    [Fact]
    public void WinningScreenShowsTheScoreAndStarsAndStoresTheDay()
    {
        // 60 points show two of three stars and write today's date, the score and a session count
        // of 1.
        var r = Winning(60);
        Assert.Equal("Score: 60", r.One.thisText.text);
        Assert.Equal(new[] { true, true, false }, new[] { r.One.star1.visible, r.One.star2.visible, r.One.star3.visible });
        Assert.Equal(new[] { DateTime.Now.ToString("yyyy-MM-dd") }, Lines("Times.txt"));
        Assert.Equal(new[] { "60" }, Lines("Factor.txt"));
        Assert.Equal(new[] { "1" }, Lines("Counts.txt"));
    }

    [Fact]
    public void DailyFilesStartANewLineOnANewDayAndAverageTheSessionsOfTheDay()
    {
        string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), today = DateTime.Now.ToString("yyyy-MM-dd");
        // Seeds the files with one day from yesterday: score 50 from 4 sessions.
        File.WriteAllLines(Path.Combine(Application.persistentDataPath, "Times.txt"), new[] { yesterday });
        File.WriteAllLines(Path.Combine(Application.persistentDataPath, "Factor.txt"), new[] { "50" });
        File.WriteAllLines(Path.Combine(Application.persistentDataPath, "Counts.txt"), new[] { "4" });
        // A new day appends a line to each file and leaves yesterday's line as it was.
        Winning(70);
        Assert.Equal(new[] { yesterday, today }, Lines("Times.txt"));
        Assert.Equal(new[] { "50", "70" }, Lines("Factor.txt"));
        Assert.Equal(new[] { "4", "1" }, Lines("Counts.txt"));
        // (1 * 70 + 44) / 2 = 57; then (2 * 57 + 42) / 3 = 52, truncated.
        Winning(44);
        Winning(42);
        // Yesterday's 50 and 4 stay as they are while today's count grows to 3.
        Assert.Equal(new[] { yesterday, today }, Lines("Times.txt"));
        Assert.Equal(new[] { "50", "52" }, Lines("Factor.txt"));
        Assert.Equal(new[] { "4", "3" }, Lines("Counts.txt"));
    }

    [Fact]
    public void WinningScreen2StarsComeAboveTwentyFiftyAndEighty()
    {
        var r = Winning(20);
        var stars = new[] { r.Two.star1, r.Two.star2, r.Two.star3 };
        // Starting at 20, the steps give totals 20, 22, 50, 52, 80 and 82, one check either side
        // of each threshold; a star needs strictly more than 20, 50 or 80.
        foreach (var step in new[] { 0, 2, 28, 2, 28, 2 })
        {
            Report(r.Score, step);
            // A frame runs so the screen refreshes its stars after each report.
            Host.Frame(0.05f);
            int total = r.Score.totalFactor;
            Assert.Equal(new[] { total > 20, total > 50, total > 80 }, stars.Select(s => s.visible));
        }
        Assert.Equal("Score: 82", r.Two.thisText.text);
        Assert.True(r.Two.star3.visible);
    }

    [Fact]
    public void ScoreTextFollowsTheSystemLanguage()
    {
        var r = Winning(60);
        var cases = new[]
        {
            Tuple.Create(SystemLanguage.ChineseSimplified, "分数: 60", "分数: 60"),
            Tuple.Create(SystemLanguage.Japanese, "ハイスコア: 60", "ハイスコア: 60"),
            Tuple.Create(SystemLanguage.Spanish, "Puntuación: 60", "ハイスコア: 60"),
            Tuple.Create(SystemLanguage.German, "Punkte: 60", "ハイスコア: 60"),
            Tuple.Create(SystemLanguage.French, "Punkte: 60", "ハイスコア: 60"),
            Tuple.Create(SystemLanguage.Chinese, "分数: 60", "分数: 60"),
        };
        foreach (var c in cases)
        {
            // After each language switch a 0.05 s frame lets both screens rewrite their text; the
            // two screens are checked against separate expected strings.
            Application.systemLanguage = c.Item1;
            Host.Frame(0.05f);
            Assert.Equal(c.Item2, r.One.thisText.text);
            Assert.Equal(c.Item3, r.Two.thisText.text);
        }
    }
}
