/*
 * Plays a game into DataCenterScript so that one factor is saved per touch surface. Then it builds
 * the last-session screen and the Rotate view on fresh objects and checks what they read back.
 * That covers the saved date in each language and each tooth's colour for factors 1, 2 and 3. It
 * also covers the jaw turns between the outside, inside and biting views, with BrushRecord
 * colouring the teeth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenraRix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BrushingScene;

// The last session: DataCenterScript saves the factors a game reports, the last-session screen
// (TMPreadTheLastSession, ChangeColorOnTeethScript) and Rotate read that file back.
public class LastSessionTests : TestHost
{
    /// <summary>
    /// The colours the teeth take, as the tests show: Red for factor 1, Yellow for 2, Green for 3;
    /// Base is what a biting surface without a factor returns to.
    /// </summary>
    static readonly Color Red = new Color32(255, 0, 0, 255), Yellow = new Color32(0xFA, 0xFE, 0x04, 255),
        Green = new Color32(0, 0xB0, 0x50, 255), Base = new Color32(0xCC, 0xBF, 0x96, 255);


    // The game's data centre, fed with MonsterObject_Touch's 24 surfaces, saves when the last
    // monster is gone.
    static void PlayAndSave(Func<string, int> factor)
    {
        // The root stays inactive while references are assigned, so the components' Awake runs
        // only when it is activated, after they are wired.
        var root = new GameObject("Game");
        root.SetActive(false);
        var events = Add<EventController>("Events", root.transform);
        var data = Add<DataCenterScript>("DataCenter", root.transform);
        data.grushFactorCount = Add<GrushFactorCount>("Score", root.transform);
        data.grushFactorCount.thisText = Add<Text>("ScoreText", root.transform);
        root.SetActive(true);
        // One frame lets the components start before any data arrives.
        Host.Frame(0.05f);
        // Every surface in OtherGamesTests.TouchOrder gets the value the caller's function picks
        // for its id.
        foreach (var id in OtherGamesTests.TouchOrder) data.AddGrushSessionData(id, factor(id));
        events.LastMonsterGone();
        // Object.Destroy takes effect at the end of a frame, so the next frame clears this game
        // before a test builds a screen.
        UnityEngine.Object.Destroy(root);
        Host.Frame(0.05f);
    }

    class LastSessionScreen
    {
        public TMPreadTheLastSession Reader;
        public ChangeColorOnTeethScript Colour;
        /// <summary>
        /// Keyed by the single-letter identifier, A to T, given to each tooth below.
        /// </summary>
        public Dictionary<string, ToothScript> Teeth = new Dictionary<string, ToothScript>();
    }

    /// <summary>
    /// Builds the screen the same way, inactive while wired, then runs 0.1 s so the reader can load
    /// the saved session and colour the teeth.
    /// </summary>
    static LastSessionScreen Screen()
    {
        var s = new LastSessionScreen();
        var root = new GameObject("LastSession");
        root.SetActive(false);
        s.Reader = Add<TMPreadTheLastSession>("Reader", root.transform);
        s.Reader.dataPlace = Add<Text>("Date", root.transform);
        s.Reader.dataPlaceC = Add<Text>("DateC", root.transform);
        s.Reader.dataPlaceJ = Add<Text>("DateJ", root.transform);
        s.Colour = s.Reader.changeColor = Add<ChangeColorOnTeethScript>("Teeth", root.transform);
        // Twenty teeth, A to T, each a child of the colouring component's object with its own
        // Renderer.
        for (char c = 'A'; c <= 'T'; c++)
        {
            var tooth = Add<ToothScript>("Tooth" + c, s.Colour.transform);
            tooth.Identifier = c.ToString();
            tooth.Renderer = tooth.gameObject.AddComponent<Renderer>();
            s.Teeth[tooth.Identifier] = tooth;
        }
        root.SetActive(true);
        Run(0.1f);
        return s;
    }

    [Fact]
    public void LastSessionScreenShowsTheSavedDateAndColoursTheOuterTeeth()
    {
        // Surface Eo gets factor 1, Co gets 2 and every other surface 3.
        PlayAndSave(id => id == "Eo" ? 1 : id == "Co" ? 2 : 3);
        var screen = Screen();
        // The default language gives the full month name, then a newline, then the time as
        // two-digit hours and minutes.
        Assert.StartsWith(DateTime.Now.ToString("MMMM dd, yyyy") + "\n", screen.Reader.dataPlace.text);
        Assert.Matches(@"\n\d\d:\d\d$", screen.Reader.dataPlace.text);
        // All three date fields carry the same text.
        Assert.Equal(screen.Reader.dataPlace.text, screen.Reader.dataPlaceC.text);
        Assert.Equal(screen.Reader.dataPlace.text, screen.Reader.dataPlaceJ.text);
        // E and its pair F red, C and D yellow, the rest green.
        foreach (var tooth in screen.Teeth)
            Assert.Equal("EF".Contains(tooth.Key) ? Red : "CD".Contains(tooth.Key) ? Yellow : Green, tooth.Value.ToothColor);
    }

    [Fact]
    public void InnerAndBitingSetsColourByTheirOwnFactors()
    {
        var screen = Screen();
        // With these values tooth A turns red, B yellow and C green, while D, which gets no value,
        // stays white.
        var session = new TMPLastGrushSession { Ai = 1, Bi = 2, Ci = 3, Ab = 3, Bb = 1, Cb = 2 };
        screen.Colour.SetGrushFactorColor2(session);
        Assert.Equal(new[] { Red, Yellow, Green, Color.white }, "ABCD".Select(t => screen.Teeth[t.ToString()].ToothColor));
        // On the biting set a surface without a factor goes back to the tooth's base colour.
        screen.Colour.SetGrushFactorColor3(session);
        // The biting call applies 3, 1, 2 through the same colour rule: A green, B red, C yellow,
        // with D back at Base.
        Assert.Equal(new[] { Green, Red, Yellow, Base }, "ABCD".Select(t => screen.Teeth[t.ToString()].ToothColor));
    }

    [Fact]
    public void SavedDateFollowsTheSystemLanguageAndNoSessionLeavesTheScreen()
    {
        // With no session saved yet the date stays empty and the teeth stay white.
        var empty = Screen();
        Assert.Equal("", empty.Reader.dataPlace.text);
        Assert.Equal(Color.white, empty.Teeth["A"].ToothColor);

        // On a Chinese system the date is saved in year-month-day form, ahead of the newline.
        Application.systemLanguage = SystemLanguage.ChineseSimplified;
        PlayAndSave(id => 3);
        Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Screen().Reader.dataPlace.text.Split('\n')[0]);
        // Languages without a date format leave the saved date empty.
        Application.systemLanguage = SystemLanguage.French;
        PlayAndSave(id => 3);
        // Null here, unlike the empty string shown when there is no session at all.
        Assert.Null(Screen().Reader.dataPlace.text);
    }

    [Fact]
    public void RotateTurnsTheJawOpensTheBiteAndAsksBrushRecordForTheView()
    {
        // A session is saved first so the view has data to read.
        PlayAndSave(id => 3);
        new GameObject("BackServer").AddComponent<BackServer>();
        var root = new GameObject("LastSession");
        root.SetActive(false);
        var rotate = Add<Rotate>("Rotate", root.transform);
        rotate.toothbase = BrushingScene.Add("ToothBase", root.transform);
        rotate.upper = BrushingScene.Add("Upper", root.transform);
        rotate.lower = BrushingScene.Add("Lower", root.transform);
        rotate.Position1 = Add<Text>("Outside", root.transform);
        rotate.Position2 = Add<Text>("Inside", root.transform);
        rotate.Position3 = Add<Text>("Biting", root.transform);
        var record = rotate.br = Add<BrushRecord>("BrushRecord", root.transform);
        record.dropdown = Add<Dropdown>("Dropdown", record.transform);
        Add<Text>("Label", record.dropdown.transform);
        record.ts = BrushingScene.Add("NoDataHint", record.transform);
        var newTeeth = BrushingScene.Add("NewTeeth", record.transform).transform;
        var upperRow = BrushingScene.Add("Upper", newTeeth).transform;
        var lowerRow = BrushingScene.Add("Lower", newTeeth).transform;
        var t3 = Add<Image>("3_tooth", upperRow);
        var t6 = Add<Image>("6_tooth", upperRow);
        Add<Image>("19_tooth", lowerRow);
        Add<Image>("22_tooth", lowerRow);
        // Tooth 3 has 1.5 s on its inside surface and 2.5 s on its chewing surface, while tooth 6
        // has no records.
        record.BrushRecordAM["3_inside"] = 1.5;
        record.BrushRecordAM["3_up"] = 2.5;
        rotate._datahas = true;
        root.SetActive(true);
        Run(0.1f);
        // Load reports true, and only the outside label is shown.
        Assert.True(rotate.Load());
        Assert.Equal(new[] { true, false, false }, new[] { rotate.Position1, rotate.Position2, rotate.Position3 }.Select(p => p.gameObject.activeSelf));

        // Rotating turns the tooth base half a turn about y, giving the inside view.
        rotate.Rotating();
        Run(0.05f);
        Assert.Equal(180f, rotate.toothbase.transform.localEulerAngles.y, 2);
        Assert.Equal(new[] { false, true, false }, new[] { rotate.Position1, rotate.Position2, rotate.Position3 }.Select(p => p.gameObject.activeSelf));
        // The inside view: 1.5 s yellow, an upper tooth without a record red.
        Assert.Equal((Color)new Color32(220, 255, 0, 94), t3.color);
        // Both inside colours share alpha 94.
        Assert.Equal((Color)new Color32(255, 0, 0, 94), t6.color);

        // Open turns the base back and tilts the upper jaw to 315°, that is -45°, and the lower to
        // 45°, opening the bite by 90° in all.
        rotate.Open();
        Run(0.05f);
        // A |w| of 1 means the base is back at identity, whichever sign the quaternion has.
        Assert.Equal(1f, Mathf.Abs(rotate.toothbase.transform.localRotation.w), 4);
        Assert.Equal(315f, rotate.upper.transform.localEulerAngles.x, 2);
        Assert.Equal(45f, rotate.lower.transform.localEulerAngles.x, 2);
        Assert.Equal(new[] { false, false, true }, new[] { rotate.Position1, rotate.Position2, rotate.Position3 }.Select(p => p.gameObject.activeSelf));
        // The biting view: tooth 3's chewing surface 2.5 s green, tooth 6 has none.
        Assert.Equal((Color)new Color32(0, 255, 44, 94), t3.color);
        // Tooth 6, with no chewing-surface record, gets a pale colour at alpha 149, not the red it
        // showed in the inside view.
        Assert.Equal((Color)new Color32(255, 255, 244, 149), t6.color);
    }
}
