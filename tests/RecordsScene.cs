// The brushing records' views for the records tests: the project's scripts on objects laid out as
// their child paths expect, wired as the scene file would wire them, BackServer and the statistics
// host pointed at the server stand-in, the child chosen. Sessions are saved by the game's own code.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using static BrushingScene;

public class RecordsScene
{
    public const string Child = "child-1";
    public AppServer App;
    public GameObject Root;
    public BackServer Server;
    public UIManager UI;


    public static RecordsScene Build(AppServer app)
    {
        var s = new RecordsScene { App = app, Root = new GameObject("main") };
        s.Root.SetActive(false);
        s.Server = Add<BackServer>("BackServer", s.Root.transform);
        s.Server.serverAddress = app.AppAddress;
        Add<SceneInfoSync>("SceneInfoSync", s.Root.transform).grusherId = Child;
        Add<UserInfoManager>("UserInfo", s.Root.transform);
        s.UI = Add<UIManager>("UIManager", s.Root.transform);
        s.UI.rects = Enumerable.Range(0, 8).Select(i => Add("panel" + i, s.Root.transform)).ToArray();
        s.UI.ZZ_image = Add<Image>("ZZ", s.Root.transform);
        s.Root.SetActive(true);
        return s;
    }

    int inserts;

    // A session ending at the given time, saved as GameLogic saves it: the event (its score is the
    // seconds of all surfaces, its brushing time 'duration'), every surface's seconds, the
    // temperature of the day on the device.
    public void Brushed(DateTime at, Func<string, int> seconds, int duration = 120, float temp = 36f)
    {
        var game = new GameObject("Game");
        game.SetActive(false);
        var gl = game.AddComponent<GameLogic>();
        gl.mo = game.AddComponent<FenraRix.MonsterObject>();
        gl.mo.liveGrush = game.AddComponent<FenraRix.LiveGrushScript>();
        gl.mo.TotalTime = 0;
        gl.mo.TotalTime2 = duration;
        gl.mo.liveGrush.LastTemp = temp;
        gl.curTime = at;
        for (int i = 0; i < 32; i++)
        {
            gl.TeethNumber[i] = seconds((i + 1) + "_outside");
            gl.TeethNumberin[i] = seconds((i + 1) + "_inside");
            gl.TeethNumberBi[i] = seconds((i + 1) + "_up");
        }
        gl.updateEvent();
        gl.upperUpdaload();
        gl.lowerUpload();
        UnityEngine.Object.Destroy(game);
        // One event and 84 surfaces.
        inserts += 85;
        TestHost.Until(() => { lock (App.Requests) return App.Requests.Count(r => r.Path.StartsWith("tooth/insert")) >= inserts; });
    }

    // A chart holder: the week, month and temperature charts.
    public MultipleGraphDemo Graphs(Transform parent)
    {
        var graphs = Add<MultipleGraphDemo>("Graphs", parent);
        graphs.weekChart = Add<BarChart_GPC>("Week", graphs.transform);
        graphs.monthChart = Add<BarChart_GPC>("Month", graphs.transform);
        graphs.tempChart = Add<BarChart_GPC>("Temperature", graphs.transform);
        return graphs;
    }

    // A view built under an inactive holder, wired by build, then opened.
    public T Open<T>(string name, Action<T> build) where T : Component
    {
        var holder = Add(name, Root.transform);
        holder.SetActive(false);
        var view = Add<T>(name, holder.transform);
        build(view);
        holder.SetActive(true);
        return view;
    }

    // The month calendar: the year and month under child 0, the day cells under child 1 (the first
    // is the scene's "dateItem", the others clones of the item), the day's times in the tracking view.
    public CalendarController Calendar(Transform tracking)
    {
        return Open<CalendarController>("Calendar", c =>
        {
            var header = Add("Header", c.transform).transform;
            c._yearNumText = Add<Text>("Year", header);
            c._monthNumText = Add<Text>("Month", header);
            c.Datasall = Add("Dates", c.transform).transform;
            c._item1 = Cell("dateItem", c.Datasall);
            c._item = Cell("Item", Host.Prefab("ItemPrefab").transform);
            c.Am_text = Add<Text>("Time", Add("AM", tracking).transform);
            c.Pm_text = Add<Text>("Time", Add("PM", tracking).transform);
        });
    }

    static GameObject Cell(string name, Transform parent)
    {
        var cell = Add<Image>(name, parent).gameObject;
        cell.AddComponent<Button>();
        Add<Text>("Label", cell.transform);
        return cell;
    }

    // The morning and evening record: the dropdown with its caption, the no-data hint, the 2-D
    // chart's upper (1-16) and lower (17-32) rows under "NewTeeth".
    public BrushRecord Record(Transform tracking)
    {
        var go = Add("Record", tracking);
        go.SetActive(false);
        var record = go.AddComponent<BrushRecord>();
        record.dropdown = Add<Dropdown>("Dropdown", record.transform);
        Add<Text>("Caption", record.dropdown.transform);
        record.ts = Add("NoDataHint", record.transform);
        record.ts.SetActive(false);
        Rows(Add("NewTeeth", record.transform).transform);
        go.SetActive(true);
        return record;
    }

    static void Rows(Transform chart)
    {
        for (int r = 0; r < 2; r++)
        {
            var row = Add(r == 0 ? "Upper" : "Lower", chart).transform;
            for (int t = 1; t <= 16; t++) Add<Image>((r * 16 + t) + "_tooth", row);
        }
    }

    // The last-session view: its dropdown, year, score, week chart and "Background/Teeth" rows.
    public ColorLastSession LastSession()
    {
        return Open<ColorLastSession>("LastSession", v =>
        {
            v.dropdown = Add<Dropdown>("Surfaces", v.transform);
            v.year_text = Add<Text>("Year", v.transform);
            v.CleanSocre_text = Add<Text>("CleanScore", v.transform);
            v.GraphDemo = Graphs(v.transform);
            Rows(Add("Teeth", Add("Background", v.transform).transform).transform);
        });
    }

    // The statistics panel with its labels, asking the stand-in.
    public UserAnalytic Statistics()
    {
        return Open<UserAnalytic>("Statistics", v =>
        {
            v.statsHost = App.StatsHost;
            v.GraphDemo = Graphs(v.transform);
            v.Year_Info = Add<Text>("Year", v.transform);
            foreach (var f in typeof(UserAnalytic).GetFields().Where(f => f.FieldType == typeof(Text) && f.Name != "Year_Info"))
                f.SetValue(v, Add<Text>(f.Name, v.transform));
        });
    }

    public MonthDataGraph MonthGraph()
    {
        return Open<MonthDataGraph>("MonthGraph", v =>
        {
            v.statsHost = App.StatsHost;
            v.GraphDemo = Graphs(v.transform);
        });
    }

    public TEMPColl Temperature()
    {
        return Open<TEMPColl>("Temperature", v => v.GraphDemo = Graphs(v.transform));
    }

    // The data tabs: each button's label (child 0) and highlight (child 1), each tab's panel.
    public SeeDataButton Tabs()
    {
        return Open<SeeDataButton>("Tabs", v =>
        {
            Func<string, Button> tab = n =>
            {
                var b = Add<Button>(n, v.transform);
                Add<Text>("Label", b.transform);
                Add("Highlight", b.transform);
                return b;
            };
            v.daybutton = tab("Day");
            v.weekbutton = tab("Week");
            v.monthbutton = tab("Month");
            v.tempbutton = tab("Temperature");
            v.daydata = Add("DayData", v.transform);
            v.weekdata = Add("WeekData", v.transform);
            v.monthdata = Add("MonthData", v.transform);
            v.tempdata = Add("TempData", v.transform);
            v.Monthtit_text = Add<Text>("MonthTitle", v.transform);
            v.Monthday_text = Add<Text>("MonthDays", v.transform);
        });
    }
}
