// Stand-in for the app's server (not the real one): a small HTTP server on 127.0.0.1 for the start
// and the tests. It keeps in memory the rows the app inserts and updates and answers every operation
// path of BackServer.Awake (form POSTs to serverAddress + path) and the statistics GETs of
// UserAnalytic and MonthDataGraph (statsHost + "/App/point/..." and "/Grush/point/...") from them, in
// the shape the callers' reply classes read: text as JSON strings, durations and points as numbers.
// Brushing times posted as "y-M-d@H:m:s" are kept as "yyyy-MM-dd HH:mm:ss".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

public class AppServer : IDisposable
{
    public class Request
    {
        // The path after "/App/" ("tooth/insertBrushEvent.do"); the other host's keeps its first part
        // ("Grush/point/AvgBrushTime.do").
        public string Path;
        public Dictionary<string, string> Form, Query;
    }

    const string Parents = "t_parent_info", Children = "t_grusher_info", Events = "t_brush_tooth_event", Surfaces = "t_brush_tooth_data";
    HttpListener listener;
    readonly Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();
    readonly Dictionary<string, Func<Dictionary<string, string>, object>> ops;
    // Every request received, in order (lock it to read while the app runs).
    public readonly List<Request> Requests = new List<Request>();
    public string StatsHost { get; private set; }
    public string AppAddress { get { return "http://" + StatsHost + "/App/"; } }

    AppServer()
    {
        ops = new Dictionary<string, Func<Dictionary<string, string>, object>>
        {
            // selects
            { "login/selectAccountInfo.do", f => First(Parents, f) },
            { "login/selectNameByAccount.do", f => First(Parents, f) },
            { "login/selectFriendsInfo.do", f => Where(Parents, f).ToList() },
            { "login/selectChildsInfo.do", f => Where(Children, f).ToList() },
            { "login/selectGameFriendsInfo.do", f => Where(Children, f).ToList() },
            { "point/universalLeaderboard.do", f => Where(Children, f).OrderByDescending(c => Num(c, "t_total_point")).ToList() },
            { "point/friendsUniversalLeaderboard.do", f => Where(Children, f).OrderByDescending(c => Num(c, "t_total_point")).ToList() },
            { "tooth/requestToothInfoById.do", f => First(Children, f) },
            { "device/selectDeviceInfo.do", f => First("t_device_info", f) },
            { "grusher/ToothyShoppikaqiu.do", Shop },
            { "", Shop },
            { "login/selectBrushAmTime.do", f => Day(f).Where(e => Get(e, "t_brush_tooth_event_time_interval") == "1").LastOrDefault() ?? new Dictionary<string, string>() },
            { "login/selectBrushPmTime.do", f => Day(f).Where(e => Get(e, "t_brush_tooth_event_time_interval") == "2").LastOrDefault() ?? new Dictionary<string, string>() },
            { "login/selectMaxPoint.do", f => Day(f).Any() ? One("t_point", Day(f).Max(e => (int)Num(e, "t_point")).ToString()) : new Dictionary<string, object>() },
            { "login/selecttodayfromMonthfirstday.do", f => One("TimeArray", Where(Events, f).Where(e => Date(e).CompareTo(f["t_data_time"].Substring(0, 8) + "01") >= 0 && Date(e).CompareTo(f["t_data_time"]) <= 0).OrderBy(When).ToList()) },
            { "point/selectMonthAvgPoint.do", f => One("monthlyAvgArrays", Averages(f, d => d.Year == int.Parse(f["yearNo"]) && d.Month == int.Parse(f["monthNo"]))) },
            { "point/selectWeekAvgPoint.do", f => One("weeklyAvgArrays", Averages(f, d => d.Year == int.Parse(f["yearNo"]) && new GregorianCalendar().GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday) - 1 == int.Parse(f["weekNo"]))) },
            { "login/selectBrushAmData.do", f => Half("amBrushDataArray", LastSession(Where(Surfaces, f).Where(r => Date(r) == f["t_data_time"] && When(r).Hour <= 12))) },
            { "login/selectBrushPmData.do", f => Half("pmBrushDataArray", LastSession(Where(Surfaces, f).Where(r => Date(r) == f["t_data_time"] && When(r).Hour > 12))) },
            { "point/selectLastToothTime.do", f => One("BrushDataArray", LastSession(Where(Surfaces, f))) },
            // checks
            { "login/checkPhoneNum.do", f => One("msg", Account(f) ? "账号已经存在!" : "账号不存在!") },
            { "login/login.do", f => One("msg", Where(Parents, f).Any() ? "登陆成功！" : Account(f) ? "密码错误！" : "账号不存在!") },
            // deletes: the rows whose first field matches
            { "grusher/deleteGrusherInfo.do", f => One("msg", Rows(Children).RemoveAll(r => Get(r, f.Keys.First()) == f.Values.First()) + " deleted") },
            { "login/deleteParents.do", f => One("msg", Rows(Parents).RemoveAll(r => Get(r, f.Keys.First()) == f.Values.First()) + " deleted") },
            // statistics GETs: per day of the range, the average score of the morning, evening and whole day
            { "point/selectDateRangeAvgPoint.do", Range },
            { "Grush/point/AvgBrushTime.do", f => One("RangeAvgTime", InRange(f).Select(e => Num(e, "t_brush_tooth_event_duration")).DefaultIfEmpty(0).Average().ToString(CultureInfo.InvariantCulture)) },
        };
        // inserts: the stored row with its new id ("t_grusher_info" gets "t_grusher_id")
        foreach (string s in new[] { "login/register.do t_parent_info", "feedback/createNewFeedback.do t_feedback_info", "contact/insertContactInfo.do t_contact_info",
            "grusher/insertGrusherInfofortoothy.do t_grusher_info", "habit/insertHabitInfo.do t_habit_info", "tooth/insertToothInfo.do t_tooth_info",
            "device/insertDeviceIndo.do t_device_info", "tooth/insertBrushEvent.do t_brush_tooth_event", "tooth/insertBrushData.do t_brush_tooth_data", "point/insertPointInfo.do t_point_info" })
        {
            string[] p = s.Split(' ');
            ops[p[0]] = f => Insert(p[1], f);
        }
        // updates: the first field picks the parent's or child's rows, the others are written into them
        foreach (string p in ("login/findbackPassword.do tooth/updateDefineBrushTime.do login/updateParentName.do grusher/updateTotalPoint.do login/updateParentRedFlower.do "
            + "grusher/updateGrusherRedFlower.do grusher/updateCountSbb.do grusher/updateCountXyx.do grusher/updateCountAll.do grusher/updateGrusherName.do "
            + "login/updateParentFriends.do login/updateParentsHeadIndex.do grusher/updateGrusherHeadindex.do grusher/updateGrusherMedal.do grusher/updategold.do").Split(' '))
        {
            string table = p.StartsWith("login/") ? Parents : Children;
            ops[p] = f =>
            {
                var rows = Rows(table).Where(r => Get(r, f.Keys.First()) == f.Values.First()).ToList();
                foreach (var r in rows) foreach (var kv in f) r[kv.Key] = kv.Value;
                return One("msg", rows.Count + " updated");
            };
        }
    }

    // Listens on 127.0.0.1 on a free port.
    public static AppServer Start()
    {
        var s = new AppServer();
        for (int tries = 0; ; tries++)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            s.StatsHost = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            s.listener = new HttpListener();
            s.listener.Prefixes.Add("http://" + s.StatsHost + "/");
            try { s.listener.Start(); break; }
            catch (HttpListenerException) { if (tries == 5) throw; }
        }
        new Thread(s.Serve) { IsBackground = true }.Start();
        return s;
    }

    public void Dispose() { listener.Close(); }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext c;
            try { c = listener.GetContext(); }
            catch (Exception) { return; }
            // A reply cut off by Dispose must not take the process down with it.
            try { Answer(c); } catch (Exception) { }
        }
    }

    void Answer(HttpListenerContext c)
    {
        string path = c.Request.Url.AbsolutePath.TrimStart('/');
        if (path.StartsWith("App/")) path = path.Substring(4);
        var req = new Request { Path = path, Form = Parse(new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd()), Query = Parse(c.Request.Url.Query.TrimStart('?')) };
        lock (Requests) Requests.Add(req);
        var f = new Dictionary<string, string>(req.Form);
        foreach (var kv in req.Query) f[kv.Key] = kv.Value;
        Func<Dictionary<string, string>, object> op;
        string reply = "";
        if (!ops.TryGetValue(path, out op)) c.Response.StatusCode = 404;
        else
            try { reply = JsonMapper.ToJson(op(f)); }
            catch (Exception e) { c.Response.StatusCode = 500; reply = e.Message; }
        byte[] bytes = Encoding.UTF8.GetBytes(reply);
        c.Response.ContentType = "application/json; charset=utf-8";
        c.Response.OutputStream.Write(bytes, 0, bytes.Length);
        c.Response.Close();
    }

    static Dictionary<string, string> Parse(string s)
    {
        var d = new Dictionary<string, string>();
        foreach (string pair in s.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int i = pair.IndexOf('=');
            d[WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i))] = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
        }
        return d;
    }

    List<Dictionary<string, string>> Rows(string table)
    {
        List<Dictionary<string, string>> rows;
        if (!tables.TryGetValue(table, out rows)) tables[table] = rows = new List<Dictionary<string, string>>();
        return rows;
    }

    // The rows agreeing with every field of the request that they hold (dates and ranges are read apart).
    IEnumerable<Dictionary<string, string>> Where(string table, Dictionary<string, string> f)
    {
        return Rows(table).Where(r => f.All(kv => !r.ContainsKey(kv.Key) || r[kv.Key] == kv.Value));
    }

    object First(string table, Dictionary<string, string> f)
    {
        return Where(table, f).FirstOrDefault() ?? new Dictionary<string, string>();
    }

    object Insert(string table, Dictionary<string, string> f)
    {
        var row = new Dictionary<string, string>();
        foreach (var kv in f)
        {
            DateTime t;
            row[kv.Key] = DateTime.TryParseExact(kv.Value, "yyyy-M-d@H:m:s", CultureInfo.InvariantCulture, DateTimeStyles.None, out t) ? t.ToString("yyyy-MM-dd HH:mm:ss") : kv.Value;
        }
        string id = table.Replace("_info", "") + "_id";
        if (!row.ContainsKey(id)) row[id] = Guid.NewGuid().ToString();
        Rows(table).Add(row);
        return row;
    }

    // The child's row; its coins are "grusher_gold" once the shop has saved them, "t_grusher_gold" before.
    object Shop(Dictionary<string, string> f)
    {
        var row = new Dictionary<string, string>((Dictionary<string, string>)First(Children, f));
        if (!row.ContainsKey("grusher_gold") && row.ContainsKey("t_grusher_gold")) row["grusher_gold"] = row["t_grusher_gold"];
        return row;
    }

    bool Account(Dictionary<string, string> f)
    {
        return Rows(Parents).Any(r => Get(r, "t_user_account") == f["t_user_account"]);
    }

    // The child's events on the day t_data_time ("yyyy-MM-dd"), in time order.
    IEnumerable<Dictionary<string, string>> Day(Dictionary<string, string> f)
    {
        return Where(Events, f).Where(e => Date(e) == f["t_data_time"]).OrderBy(e => When(e));
    }

    IEnumerable<Dictionary<string, string>> InRange(Dictionary<string, string> f)
    {
        return Where(Events, f).Where(e => Date(e).CompareTo(f["startDate"]) >= 0 && Date(e).CompareTo(f["endDate"]) <= 0);
    }

    object Range(Dictionary<string, string> f)
    {
        // Every day of the range, in order, with its events (0 for a day without brushing): the callers
        // chart a week's values without their dates.
        DateTime start = DateTime.ParseExact(f["startDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
        var dates = Enumerable.Range(0, (DateTime.ParseExact(f["endDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture) - start).Days + 1).Select(i => start.AddDays(i).ToString("yyyy-MM-dd")).ToList();
        var days = dates.Select(d => InRange(f).Where(e => Date(e) == d)).ToList();
        Func<IEnumerable<Dictionary<string, string>>, string, double> avg = (g, interval) =>
            g.Where(e => interval == null || Get(e, "t_brush_tooth_event_time_interval") == interval).Select(e => Num(e, "t_point")).DefaultIfEmpty(0).Average();
        return new Dictionary<string, object>
        {
            { "Date", dates },
            { "Morning", days.Select(g => avg(g, "1")).ToList() },
            { "Evening", days.Select(g => avg(g, "2")).ToList() },
            { "All", days.Select(g => avg(g, null)).ToList() },
        };
    }

    // The average score of each day with events that pick chooses, in date order.
    List<object> Averages(Dictionary<string, string> f, Func<DateTime, bool> pick)
    {
        return Where(Events, f).Where(e => pick(When(e).Date)).GroupBy(Date).OrderBy(g => g.Key)
            .Select(g => (object)new Dictionary<string, object> { { "t_date", g.Key }, { "t_avg_point", g.Average(e => Num(e, "t_point")) } }).ToList();
    }

    // The surfaces of the latest session (t_data_id) among the rows.
    static List<object> LastSession(IEnumerable<Dictionary<string, string>> rows)
    {
        var last = rows.OrderBy(When).LastOrDefault();
        return rows.Where(r => last != null && Get(r, "t_data_id") == Get(last, "t_data_id"))
            .Select(r => (object)new Dictionary<string, object> { { "t_toooth_id", Get(r, "t_toooth_id") }, { "t_brush_tooth_duration", Num(r, "t_brush_tooth_duration") } }).ToList();
    }

    static Dictionary<string, object> One(string key, object value) { return new Dictionary<string, object> { { key, value } }; }
    // A half-day without rows is answered with no array: BrushRecord reads null as nothing for that half.
    static Dictionary<string, object> Half(string key, List<object> rows) { return rows.Count > 0 ? One(key, rows) : new Dictionary<string, object>(); }
    static string Get(Dictionary<string, string> r, string key) { string v; return r.TryGetValue(key, out v) ? v : null; }
    static double Num(Dictionary<string, string> r, string key) { double v; return double.TryParse(Get(r, key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; }
    // An event's or surface's time, and its date "yyyy-MM-dd".
    static DateTime When(Dictionary<string, string> r)
    {
        DateTime t;
        DateTime.TryParseExact(Get(r, "t_brush_tooth_event_time") ?? Get(r, "t_brush_tooth_time"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out t);
        return t;
    }
    static string Date(Dictionary<string, string> r) { return When(r).ToString("yyyy-MM-dd"); }
}
