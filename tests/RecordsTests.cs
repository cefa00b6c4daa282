/*
 * Tests the brushing-record views (the calendar, the day's record, the last session, the
 * statistics, the month, week and temperature charts and the data tabs) against sessions saved
 * through the test server before each view is built. Each test starts a fresh AppServer and
 * RecordsScene, because xUnit builds a new instance per test and calls Dispose after it. Most
 * tests save sessions with the AM and PM surface tables, then wait with TestHost.Until for the
 * view's server replies. After that they compare label texts, chart lists and tooth colours with
 * values worked out from those tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrushDataManage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The brushing records: the calendar, the morning and evening record, the last session, the
// statistics, the month and temperature charts and the data tabs, on sessions the game saved to the
// server stand-in.
public class RecordsTests : TestHost, IDisposable
{
    /// <summary>
    /// The expected colours of the views, compared by value with Image and Text colours; Red,
    /// Yellow and Green are the time bands ByTime picks.
    /// </summary>
    static readonly Color Red = new Color32(255, 0, 0, 94), Yellow = new Color32(220, 255, 0, 94), Green = new Color32(0, 255, 44, 94),
        Blue = new Color32(20, 179, 216, 255), Pale = new Color32(255, 255, 244, 149), DayBrushed = new Color32(92, 221, 255, 255);
    /// <summary>
    /// Weekday labels indexed by DayOfWeek, so index 0 is Sunday, as the charts' x labels are.
    /// </summary>
    static readonly string[] Week = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
    /// <summary>
    /// Today at 07:30:05 and 20:15:09 (7.5 h and 20.25 h after midnight); the odd seconds make the
    /// calendar's "HH:mm:ss" texts show a match down to the second.
    /// </summary>
    static readonly DateTime Morning = DateTime.Today.AddHours(7.5).AddSeconds(5), Evening = DateTime.Today.AddHours(20.25).AddSeconds(9);
    /// <summary>
    /// The tooth numbers that stay Green in the biting view (showFull(2)); every other tooth is
    /// expected Pale there.
    /// </summary>
    static readonly int[] Molars = { 2, 3, 4, 5, 12, 13, 14, 15, 18, 19, 20, 21, 28, 29, 30, 31 };

    /// <summary>
    /// Each test's own server, disposed in Dispose; one test disposes it early to make every
    /// request fail.
    /// </summary>
    readonly AppServer app = AppServer.Start();
    readonly RecordsScene s;

    public RecordsTests() { s = RecordsScene.Build(app); }
    public void Dispose() { app.Dispose(); }

    // Morning: 3 s everywhere but tooth 3's outer side (0 s) and tooth 4's (1 s), score 283, 100 s
    // long. Evening: tooth 5's outer side 0 s, score 285, 150 s long.
    static int AM(string id) { return id == "3_outside" ? 0 : id == "4_outside" ? 1 : 3; }
    /// <summary>
    /// Seconds per surface id (such as "5_outside") for the evening session; the morning's table is
    /// AM above.
    /// </summary>
    static int PM(string id) { return id == "5_outside" ? 0 : 3; }

    /// <summary>
    /// Saves today's two sessions: 100 s and 150 s long, so 125 s on average, with scores 283 and
    /// 285, so 284 on average and 285 at best.
    /// </summary>
    void BrushedToday()
    {
        s.Brushed(Morning, AM, 100);
        s.Brushed(Evening, PM, 150);
    }

    /// <summary>
    /// The band a surface's seconds fall in: 0.99 is Red, 1 and 1.99 are Yellow, 2 and up are
    /// Green.
    /// </summary>
    static Color ByTime(double seconds) { return seconds < 1 ? Red : seconds < 2 ? Yellow : Green; }
    /// <summary>
    /// Replaces only the alpha, taking a byte: 200 becomes 200/255 ≈ 0.784.
    /// </summary>
    static Color Alpha(Color c, byte a) { return new Color(c.r, c.g, c.b, a / 255f); }

    // The chart's teeth by number, from its two rows.
    static Dictionary<int, Image> Teeth(Transform chart)
    {
        // Both row children are searched and keyed by the number before the first underscore, so
        // an image named "14_outside" becomes key 14; two images with the same number would make
        // ToDictionary throw.
        return chart.GetChild(0).GetComponentsInChildren<Image>().Concat(chart.GetChild(1).GetComponentsInChildren<Image>())
            .ToDictionary(i => int.Parse(i.name.Split('_')[0]));
    }

    // The month's days that can be clicked (the other cells are hidden).
    static IEnumerable<GameObject> Clickable(List<GameObject> cells)
    {
        // A cell counts only if it is both active and interactable, so hidden cells of other
        // months and unbrushed days are both left out.
        return cells.Where(c => c.activeSelf && c.GetComponent<Button>().interactable);
    }

    [Fact]
    public void TheParentalCenterClearsTheCalendarAndBackToDateReturnsToAnEmptyDay()
    {
        BrushedToday();
        // A ChangeScene with 18 plain slots is built by hand. The calendar is then moved under
        // slot 15 and set as its calenderscene, so the panel switches act on the calendar the test
        // reads.
        var change = BrushingScene.Add<Ricimi.ChangeScene>("ChangeScene", s.Root.transform);
        change.rects = Enumerable.Range(0, 18).Select(i => BrushingScene.Add("slot" + i, s.Root.transform)).ToArray();
        // The calendar is child 3 of slot 15, the tracking view's AM and PM times children 6 and 7 of slot 16.
        for (int i = 0; i < 9; i++) BrushingScene.Add("part", change.rects[i < 3 ? 15 : 16].transform);
        var calendar = s.Calendar(change.rects[16].transform);
        calendar.transform.parent = change.rects[15].transform;
        change.calenderscene = change.rects[15];
        // The Rotate object starts with _datahas true, so the test can check that backToDate
        // resets it.
        var rotate = BrushingScene.Add("Rotate", null);
        rotate.SetActive(false);
        (change._rotate = rotate.AddComponent<Rotate>())._datahas = true;
        // Waits for the calendar's month reply, so the clearing below acts on a calendar that has
        // coloured cells.
        TestHost.Until(() => Clickable(calendar._dateItems).Any());

        change.OpenParentalCenter();
        Assert.Empty(Clickable(calendar._dateItems));
        Assert.All(calendar._dateItems, c => Assert.Equal(Color.white, c.GetComponent<Image>().color));
        // Opening the parental center hides slots 15 and 0 and shows slot 2.
        Assert.Equal(new[] { false, false, true }, new[] { 15, 0, 2 }.Select(i => change.rects[i].activeSelf));

        calendar.OnDateItemClick(DateTime.Today.Day.ToString());
        // A day is open in the tracking view before it is left, so backToDate has a selection and
        // texts to reset.
        TestHost.Until(() => calendar.Am_text.text.EndsWith("285"));
        change.OpenTracking();
        change.backToDate();
        Assert.Equal("", calendar.selectedday);
        Assert.False(change._rotate._datahas);
        Assert.Equal(new[] { "Time", "Time" }, new[] { calendar.Am_text.text, calendar.Pm_text.text });
        // Back to the date: tracking slots 16 and 17 hidden, the calendar's slot 15 shown again
        // with slots 0 and 2.
        Assert.Equal(new[] { false, false, true, true, true }, new[] { 16, 17, 15, 0, 2 }.Select(i => change.rects[i].activeSelf));
    }

    [Fact]
    public void CalendarColoursTheBrushedDaysOfTheMonthAndShowsAClickedDaysTimesAndBestScore()
    {
        BrushedToday();
        DateTime last = DateTime.Today.AddMonths(-1);
        // A single morning session on the 10th of last month, so MonthPrev below has exactly one
        // clickable day.
        s.Brushed(new DateTime(last.Year, last.Month, 10, 8, 0, 0), AM);
        var calendar = s.Calendar(s.Root.transform);
        var cells = calendar._dateItems;
        TestHost.Until(() => Clickable(cells).Any());

        // The first of this month, found by going back Day − 1 days.
        DateTime first = DateTime.Today.AddDays(1 - DateTime.Today.Day);
        Assert.Equal(DateTime.Today.ToString("yyyy"), calendar._yearNumText.text);
        Assert.Equal(DateTime.Today.ToString("MM"), calendar._monthNumText.text);
        // The grid always has 42 cells (six rows of seven), and only as many are active as the
        // month has days.
        Assert.Equal(42, cells.Count);
        Assert.Equal(DateTime.DaysInMonth(first.Year, first.Month), cells.Count(c => c.activeSelf));
        // Day 1 sits at the first's weekday index: a month starting on a Wednesday puts "1" in
        // cell 3.
        Assert.Equal("1", cells[(int)first.DayOfWeek].GetComponentInChildren<Text>().text);
        // Only today is brushed.
        var today = cells[(int)first.DayOfWeek + DateTime.Today.Day - 1];
        Assert.Equal(new[] { today }, Clickable(cells));
        Assert.Equal(DayBrushed, today.GetComponent<Image>().color);

        calendar.OnDateItemClick(DateTime.Today.Day.ToString());
        // The wait also needs the AM text to stop reading "Time", the placeholder it shows before
        // the reply.
        TestHost.Until(() => calendar.Am_text.text.EndsWith("285") && calendar.Pm_text.text.EndsWith("285") && !calendar.Am_text.text.StartsWith("Time"));
        // Each half-day text is the session's time, two spaces and the day's best score, 285, even
        // beside the morning's own 283.
        Assert.Equal(Morning.ToString("yyyy-MM-dd HH:mm:ss") + "  285", calendar.Am_text.text);
        Assert.Equal(Evening.ToString("yyyy-MM-dd HH:mm:ss") + "  285", calendar.Pm_text.text);
        Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), calendar.selectedday);

        calendar.MonthPrev();
        TestHost.Until(() => Clickable(cells).Any());
        Assert.Equal(last.ToString("MM"), calendar._monthNumText.text);
        Assert.Equal("10", Clickable(cells).Single().GetComponentInChildren<Text>().text);
        // YearNext is checked on the year label only, one year past last month's year.
        calendar.YearNext();
        Assert.Equal(last.AddYears(1).ToString("yyyy"), calendar._yearNumText.text);
        calendar.ClearData();
        Assert.All(cells, c => Assert.Equal(Color.white, c.GetComponent<Image>().color));
    }

    [Fact]
    public void ADaysRecordOpensColouredByEachSurfacesSecondsInTheOuterInnerAndBitingViews()
    {
        BrushedToday();
        var tracking = BrushingScene.Add("Tracking", s.Root.transform);
        tracking.SetActive(false);
        var record = s.Record(tracking.transform);
        var calendar = s.Calendar(tracking.transform);
        // One frame lets the record and the calendar run their start-up before the click.
        Host.Frame(0.05f);
        // The day's click opens the tracking view (ChangeScene.OpenTracking).
        calendar.OnDateItemClick(DateTime.Today.Day.ToString());
        tracking.SetActive(true);
        // Waits for both the morning and the evening reply, since each fills its own dictionary.
        TestHost.Until(() => record.BrushRecordAM.Count > 0 && record.BrushRecordPM.Count > 0);

        Assert.Equal(0, record.BrushRecordAM["3_outside"]);
        Assert.Equal(0, record.BrushRecordPM["5_outside"]);
        // The chart shows the session whose reply came last.
        Func<string, int> shown = record.isAM ? (Func<string, int>)AM : PM;
        var teeth = Teeth(record.transform.Find("NewTeeth"));
        Assert.All(teeth, t => Assert.Equal(ByTime(shown(t.Key + "_outside")), t.Value.color));
        Assert.False(record.ts.activeSelf);
        // The dropdown offers the outer, inner and biting views, in that order.
        Assert.Equal(new[] { "Outside", "Inside", "Bitting" }, record.dropdown.options);

        record.showFull(1);
        // Every inner surface had 3 s in both sessions, so the inner view is all Green.
        Assert.All(teeth, t => Assert.Equal(Green, t.Value.color));
        record.showFull(2);
        Assert.All(teeth, t => Assert.Equal(Molars.Contains(t.Key) ? Green : Pale, t.Value.color));

        record.closeTracking();
        Assert.Empty(record.dropdown.options);
        // Closing resets the teeth to Pale, empties the dropdown and hides the UI's slot 6 and
        // ZZ_image.
        Assert.All(teeth, t => Assert.Equal(Pale, t.Value.color));
        Assert.False(s.UI.rects[6].activeSelf);
        Assert.False(s.UI.ZZ_image.gameObject.activeSelf);
    }

    [Fact]
    public void LastSessionViewOpenedForAChildColoursItsLastSessionAndChartsTheWeek()
    {
        BrushedToday();
        // The last session view shows the score stored under this key, not one worked out from the
        // sessions.
        GameDataManager.SetString("BrushdataScore", "85");
        var view = s.LastSession();
        Host.Frame(0.05f);
        // The week's points are asked for the current user's id; the wait then needs both the
        // session record and the week chart.
        view.callSelectWeekPoints(UserInfoManager.GetInstance().Grush_ID);
        TestHost.Until(() => view.BrushRecord.Count > 0 && view.GraphDemo.weekChart._dataList.Count > 0);

        // The evening session is the last one.
        var teeth = Teeth(view.transform.Find("Background").Find("Teeth"));
        // The last-session view uses the same bands at alpha 200, here from the evening table,
        // since that session came last.
        Assert.All(teeth, t => Assert.Equal(Alpha(ByTime(PM(t.Key + "_outside")), 200), t.Value.color));
        Assert.Equal("85", view.CleanSocre_text.text);
        Assert.Equal(DateTime.Today.Year.ToString(), view.year_text.text);
        // Today's average score, labelled by its weekday.
        Assert.Equal(new[] { 284f }, view.GraphDemo.weekChart._dataList);
        Assert.Equal(new[] { Week[(int)DateTime.Today.DayOfWeek] }, view.GraphDemo.weekChart._xdataList);

        view.showFull(2);
        // The biting view keeps Pale unchanged and applies alpha 200 only to the Green molars.
        Assert.All(teeth, t => Assert.Equal(Molars.Contains(t.Key) ? Alpha(Green, 200) : Pale, t.Value.color));
    }

    [Fact]
    public void StatisticsCountTheSessionsAndAverageTheTimeOfTheDayWeekAndMonth()
    {
        BrushedToday();
        var stats = s.Statistics();
        Host.Frame(0.05f);
        stats.Getday();
        var labels = new[] { stats.dayMtoN, stats.WeekMtoN, stats.MonthMtoN, stats.Monthscoreavg, stats.daybrushtimemin, stats.Weekbrushtimes, stats.Monthbrushtimes };
        // The labels fill in as their replies arrive, so the test waits until none is empty.
        TestHost.Until(() => labels.All(l => l.text != ""));

        // Two sessions today, one day with both this week and month, 125 s on average.
        Assert.Equal(new[] { "2", "2", "1", "1" }, new[] { stats.dayMtoN, stats.dayMtoN2, stats.WeekMtoN, stats.MonthMtoN }.Select(t => t.text));
        // The month average spreads today's 284 over every day of the month: in a 30-day month 284
        // / 30 ≈ 9.47, formatted with the default double ToString.
        Assert.Equal((284.0 / DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month)).ToString(), stats.Monthscoreavg.text);
        // Each period's time is split into minutes and seconds: the 125 s average gives "2" and
        // "5".
        foreach (var minSec in new[] { new[] { stats.daybrushtimemin, stats.daybrushtimes }, new[] { stats.Weekbrushtimemin, stats.Weekbrushtimes }, new[] { stats.Monthbrushtimemin, stats.Monthbrushtimes } })
            Assert.Equal(new[] { "2", "5" }, minSec.Select(t => t.text));
        Assert.Equal(DateTime.Today.Year.ToString(), stats.Year_Info.text);
        // The week's chart: every day from Sunday, today's average score 284.
        var week = stats.GraphDemo.weekChart;
        // All seven days are listed from Sunday, with 0 for days without sessions.
        Assert.Equal(Enumerable.Range(0, 7).Select(d => d == (int)DateTime.Today.DayOfWeek ? 284f : 0f), week._dataList);
        Assert.Equal(Week, week._xdataList);
    }

    [Fact]
    public void MonthGraphChartsEachDaysAverageScoreAndDrawsABarForEach()
    {
        BrushedToday();
        var graph = s.MonthGraph();
        var chart = graph.GraphDemo.monthChart;
        TestHost.Until(() => chart._dataList.Count > 0);

        int days = DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month);
        // One point per day of the month, 1 to DaysInMonth, and 0 where nothing was brushed.
        Assert.Equal(Enumerable.Range(1, days).Select(d => d == DateTime.Today.Day ? 284f : 0f), chart._dataList);
        Assert.Equal(Enumerable.Range(1, days).Select(d => d.ToString()), chart._xdataList);
        // The axis top rises to a multiple of its 5 segments.
        Assert.Equal(285f, chart._yEnd);
        // GL.vertexCount is compared before and after one frame, so only that frame's drawing is
        // counted.
        int before = GL.vertexCount;
        Host.Frame(0.05f);
        // Each of the three charts draws its 2 axes and 4 grid lines, the month chart a bar (4
        // vertices) for every day.
        Assert.Equal(3 * 12 + 4 * days, GL.vertexCount - before);
    }

    // Ten y labels on a 200-pixel axis: ten grid steps, and a bar of the top value (10) reaches the top.
    [Fact]
    public void AYLabelListSetsTheChartsGridStepsAndBarHeights()
    {
        var chart = BrushingScene.Add<BarChart_GPC>("Chart", null);
        // A 300 px area with a 50 px margin leaves the 200 px axis the test's comment speaks of.
        chart._areaHeight = 300;
        chart._xyMargin = 50;
        chart._ydataList = Enumerable.Range(1, 10).Select(i => i.ToString()).ToList();
        chart._dataList.Add(10);
        // The first frame sets the chart up; only the second frame's vertices are counted.
        Host.Frame(0.05f);
        int before = GL.vertexCount;
        Host.Frame(0.05f);
        // 2 axes, 9 grid lines (the top one is skipped) and the bar.
        Assert.Equal(4 + 18 + 4, GL.vertexCount - before);
        // The private _lineInfo list is read by reflection; its first point lies at the 50 px
        // margin.
        var points = (List<Vector3>)typeof(BarChart_GPC).GetField("_lineInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(chart);
        Assert.Equal(50f, points[0].y, 3);
    }

    [Fact]
    public void TemperatureChartShowsTheWeeksTemperaturesTheGameKept()
    {
        // Only a morning session with a kept temperature; no other day has one.
        s.Brushed(Morning, AM, temp: 36.5f);
        var temp = s.Temperature();
        Host.Frame(0.05f);

        var chart = temp.GraphDemo.tempChart;
        Assert.Equal(Enumerable.Range(0, 7).Select(d => d == (int)DateTime.Today.DayOfWeek ? 36.5f : 0f), chart._dataList);
        Assert.Equal(Week, chart._xdataList);
        int before = GL.vertexCount;
        Host.Frame(0.05f);
        // The same 12 vertices per chart as in the month test, plus a 4-vertex bar for each of the
        // 7 days.
        Assert.Equal(3 * 12 + 4 * 7, GL.vertexCount - before);
    }

    [Fact]
    public void DataTabsShowTheMonthAndSwitchToTheChosenTab()
    {
        var tabs = s.Tabs();
        Host.Frame(0.05f);
        // Both texts use DateTime.Now, as the tabs do; the day count is the number of days in this
        // month.
        Assert.Equal(DateTime.Now.ToString("yyyy-MM"), tabs.Monthtit_text.text);
        Assert.Equal(DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month).ToString(), tabs.Monthday_text.text);

        // Choosing the week tab shows only the week page and marks only its button: child 1 shown,
        // font size 90 against 70, and its own text colour.
        tabs.weekbutt();
        var buttons = new[] { tabs.daybutton, tabs.weekbutton, tabs.monthbutton, tabs.tempbutton };
        Assert.Equal(new[] { false, true, false, false }, new[] { tabs.daydata, tabs.weekdata, tabs.monthdata, tabs.tempdata }.Select(p => p.activeSelf));
        Assert.Equal(new[] { false, true, false, false }, buttons.Select(b => b.transform.GetChild(1).gameObject.activeSelf));
        Assert.Equal(new[] { 70, 90, 70, 70 }, buttons.Select(b => b.GetComponentInChildren<Text>().fontSize));
        Assert.Equal(new Color[] { new Color32(98, 98, 98, 255), new Color32(80, 190, 221, 255), new Color32(98, 98, 98, 255), new Color32(98, 98, 98, 255) },
            buttons.Select(b => b.GetComponentInChildren<Text>().color));
        tabs.tempbutt();
        Assert.Equal(new[] { false, false, false, true }, new[] { tabs.daydata, tabs.weekdata, tabs.monthdata, tabs.tempdata }.Select(p => p.activeSelf));
    }

    // The colour rules: under 1 s red, 1 s up to 2 s yellow, 2 s and over green, in the record
    // (a surface without seconds green) and in the last session (the same bands, more opaque).
    [Fact]
    public void SurfacesAreRedUnderOneSecondYellowUnderTwoAndGreenFromTwo()
    {
        // Values right on each side of the 1 s and 2 s bounds; teeth 1 to 4 get them and the other
        // teeth get no data.
        var seconds = new Dictionary<int, float> { { 1, 0.99f }, { 2, 1f }, { 3, 1.99f }, { 4, 2f } };
        var data = seconds.Select(kv => new BrushData { t_toooth_id = kv.Key + "_outside", t_brush_tooth_duration = kv.Value }).ToList();
        var record = s.Record(s.Root.transform);
        // The callbacks are called directly with prepared data, without the server, so the colours
        // come only from these four entries.
        record.GetEventBrushRecordCallBackAM(new BrushDataAM { amBrushDataArray = data });
        var view = s.LastSession();
        view.GetLastSessionCallBack(new BrushDataLast { BrushDataArray = data });

        var recordTeeth = Teeth(record.transform.Find("NewTeeth"));
        var viewTeeth = Teeth(view.transform.Find("Background").Find("Teeth"));
        foreach (int t in recordTeeth.Keys)
        {
            // The record shows teeth without seconds as Green, and the last-session view as Green
            // at alpha 200.
            Color expected = seconds.ContainsKey(t) ? ByTime(seconds[t]) : Green;
            Assert.Equal(new[] { expected, Alpha(expected, 200) }, new[] { recordTeeth[t].color, viewTeeth[t].color });
        }
        Assert.Equal(new[] { Red, Yellow, Yellow, Green }, seconds.Keys.Select(t => recordTeeth[t].color));
    }

    // Today clicked in the calendar of a tracking view, once both half-day replies are in.
    BrushRecord TodaysRecord()
    {
        // The tracking parent starts inactive and is activated after the click, the same order
        // used in the day's record test above.
        var tracking = BrushingScene.Add("Tracking", s.Root.transform);
        tracking.SetActive(false);
        var record = s.Record(tracking.transform);
        var calendar = s.Calendar(tracking.transform);
        // Counts the two half-day replies on the server's events; waiting on the dictionaries
        // would hang when one half has no data.
        int replies = 0;
        s.Server.OnSelectEventDataAM += _ => replies++;
        s.Server.OnSelectEventDataPM += _ => replies++;
        Host.Frame(0.05f);
        calendar.OnDateItemClick(DateTime.Today.Day.ToString());
        tracking.SetActive(true);
        TestHost.Until(() => replies == 2);
        return record;
    }

    // A day brushed only in the morning: the evening's reply holds no array and leaves the morning shown.
    [Fact]
    public void AMorningOnlyDayKeepsTheMorningsRecordShown()
    {
        s.Brushed(Morning, AM, 100);
        // The evening reply holds no array, so the record keeps isAM true and the morning's
        // colours.
        var record = TodaysRecord();

        Assert.True(record.isAM);
        Assert.All(Teeth(record.transform.Find("NewTeeth")), t => Assert.Equal(ByTime(AM(t.Key + "_outside")), t.Value.color));
        Assert.False(record.ts.activeSelf);
    }

    // A day whose session kept no seconds: the chart all blue and the hint shown for 5 s.
    [Fact]
    public void ARecordWithoutDataShowsTheBlueChartAndTheHintForFiveSeconds()
    {
        // Every surface gets 0 s, which is the case the record treats as a session without data.
        s.Brushed(Morning, id => 0, 100);
        var record = TodaysRecord();

        Assert.All(Teeth(record.transform.Find("NewTeeth")).Values, t => Assert.Equal(Blue, t.color));
        Assert.True(record.ts.activeSelf);
        // The hint is still up after 4 s and is gone after 5.5 s, so it hides at about 5 s.
        Host.Run(4f);
        Assert.True(record.ts.activeSelf);
        Host.Run(1.5f);
        Assert.False(record.ts.activeSelf);
    }

    // Without sessions: nothing coloured in the calendar, no chart of the last session, the
    // statistics at zero.
    [Fact]
    public void WithoutSessionsTheViewsShowNoBrushing()
    {
        // Counts the calendar, last-session and week-points replies, which leave no label to wait
        // on when empty.
        int replies = 0;
        s.Server.OnSelectEventAll += _ => replies++;
        s.Server.OnSelectLastSessionData += _ => replies++;
        s.Server.OnSelectPointWeek += _ => replies++;
        var calendar = s.Calendar(s.Root.transform);
        var view = s.LastSession();
        var stats = s.Statistics();
        Host.Frame(0.05f);
        view.callSelectWeekPoints(RecordsScene.Child);
        stats.Getday();
        var labels = new[] { stats.dayMtoN, stats.WeekMtoN, stats.MonthMtoN, stats.daybrushtimemin, stats.Weekbrushtimemin, stats.Monthbrushtimemin };
        TestHost.Until(() => replies == 3 && labels.All(l => l.text != ""));

        Assert.Empty(Clickable(calendar._dateItems));
        Assert.Empty(view.BrushRecord);
        Assert.All(Teeth(view.transform.Find("Background").Find("Teeth")).Values, t => Assert.Equal(Color.white, t.color));
        Assert.Empty(view.GraphDemo.weekChart._dataList);
        // Every count and average reads "0", and the statistics week chart still lists seven zero
        // days.
        Assert.Equal(new[] { "0", "0", "0", "0", "0" }, new[] { stats.dayMtoN, stats.WeekMtoN, stats.MonthMtoN, stats.Monthscoreavg, stats.Monthbrushtimemin }.Select(t => t.text));
        Assert.Equal(new float[7], stats.GraphDemo.weekChart._dataList);
    }

    // The server unreachable: the requests fail and the views keep what they showed.
    [Fact]
    public void WhenTheServerIsDownTheViewsKeepWhatTheyShowed()
    {
        // The server is disposed before any view asks, so every request fails.
        app.Dispose();
        var calendar = s.Calendar(s.Root.transform);
        var stats = s.Statistics();
        Host.Frame(0.05f);
        stats.Getday();
        calendar.OnDateItemClick("1");
        // Twenty frames with 20 ms sleeps give the failed requests time to come back before
        // anything is checked.
        for (int i = 0; i < 20; i++) { Host.Frame(0.05f); System.Threading.Thread.Sleep(20); }

        // The statistics labels stay empty, the half-day texts keep "Time", and no day becomes
        // clickable.
        Assert.Equal(new[] { "", "", "" }, new[] { stats.dayMtoN, stats.Monthscoreavg, stats.Monthbrushtimemin }.Select(t => t.text));
        Assert.Equal(new[] { "Time", "Time" }, new[] { calendar.Am_text.text, calendar.Pm_text.text });
        Assert.Empty(Clickable(calendar._dateItems));
    }
}
