/*
 * Fetches a user's brushing statistics from a stats server and shows them in Unity UI text fields,
 * a bar chart and a 24-surface tooth heat map. Getday works out today, the current week and the
 * current month, then passes each range to searchRangeData. searchRangeData starts two web
 * requests per range through the requestHelper coroutine. The range tag ("day", "Week" or "Month")
 * travels with each request, so the callbacks know which fields to fill. Surface data is kept in
 * three lists that the show methods read when painting the surfaces.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;

public class UserAnalytic : MonoBehaviour
{

    /// <summary>
    /// Tooth surface images indexed 0 to 23; every show method paints all 24.
    /// </summary>
    public Image[] surfaces;
    public Dropdown dropdown;
    public GameObject bg;
    public MultipleGraphDemo GraphDemo;
    public string statsHost = "203.0.113.10:8888";
    public Text avg_time;
    public Text Year_Info;
    public Text dayMtoN, dayMtoN2, WeekMtoN, MonthMtoN, daybrushtimemin, daybrushtimes, Weekbrushtimemin, Weekbrushtimes, Monthbrushtimemin, Monthbrushtimes, Monthscoreavg;
    /// <summary>
    /// Per-surface averages filled by AvgSurfaceCallBack and read in order by the show methods.
    /// </summary>
    private List<double> outside_avg = new List<double>();
    private List<double> inside_avg = new List<double>();
    private List<double> biting_avg = new List<double>();
    List<string> _position = new List<string> { "Outside", "Inside", "Bitting" };
    private static UserAnalytic instance;

    void OnEnable()
    {
        // Options are added in the order of _position, so dropdown index 0, 1 and 2 match the
        // branches in showFull.
        if (dropdown != null)
        {
            dropdown.ClearOptions();
            dropdown.AddOptions(_position);
        }

    }
    // Start is called before the first frame update
    void Start()
    {
        // The first instance to run Start stays registered, and getInstance returns null until one
        // has.
        if (instance == null)
        {
            instance = this;
        }

        if (Year_Info != null)
        {
            Year_Info.text = DateTime.Now.Year.ToString();
        }

    }
    public static UserAnalytic getInstance()
    {
        return instance;
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void Getday()
    {
        DateTime currentTime = System.DateTime.Now; //當下時間

        int FirstDayOfWeek = Convert.ToInt32(DayOfWeek.Monday);//一週的第一天為周一
        // FirstDayOfWeek is 1, and ToString("d") gives the day's number. On a Wednesday (3) the
        // offset is 1 - 3 - 1 = -3 days, and on a Sunday (0) it is 0, so the range starts on a
        // Sunday and ends six days later.
        DateTime WeekFirstDay = currentTime.AddDays(FirstDayOfWeek - Convert.ToInt32(currentTime.DayOfWeek.ToString("d")) - 1);
        DateTime WeekLastDay = WeekFirstDay.AddDays(6);

        // On the 15th this adds -14 days, giving the 1st; adding a month and going back a day then
        // gives the month's last day.
        DateTime MonthFirstDay = currentTime.AddDays(1 - currentTime.Day);
        DateTime MonthLastDay = MonthFirstDay.AddMonths(1).AddDays(-1);

        searchRangeData(currentTime, currentTime, "day");
        searchRangeData(WeekFirstDay, WeekLastDay, "Week");
        searchRangeData(MonthFirstDay, MonthLastDay, "Month");
    }
    public Matrix4x4 create(Vector3 direction, float angle)
    {
        // AngleAxis takes degrees, and the matrix has no translation and unit scale, so it only
        // rotates.
        return Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(angle, direction), Vector3.one);
    }
    public void searchRangeData(DateTime start, DateTime end, string strday)
    {
        string startday = start.ToString("yyyy-MM-dd");
        string endday = end.ToString("yyyy-MM-dd");

        Debug.Log("range " + startday + " " + endday);
        // Both requests carry the same dates and id, and each reply arrives on its own, so the two
        // callbacks can run in either order.
        string request = statsHost + "/App/point/selectDateRangeAvgPoint.do?" + "startDate=" + startday + "&endDate=" + endday + "&t_grusher_id=" + UserInfoManager.GetInstance().Grush_ID;
        Debug.Log(request);
        StartCoroutine(requestHelper("rangeSearch", request, strday));

        string request2 = statsHost + "/Grush/point/AvgBrushTime.do?" + "startDate=" + startday + "&endDate=" + endday + "&t_grusher_id=" + UserInfoManager.GetInstance().Grush_ID;
        Debug.Log(request2);
        StartCoroutine(requestHelper("avgBrushTime", request2, strday));
    }

    public void RangeCallBack(string msg, string strday)
    {
        double avg = 0;
        int count = 0;
        int daycount = 0;
        RangeData parsedData = JsonMapper.ToObject<RangeData>(msg);

        // All, Morning and Evening are indexed with the Date position, so each must have at least
        // as many entries as Date.
        for (int i = 0; i < parsedData.Date.Count; i++)
        {
            avg += parsedData.All[i];
            // count holds days with both sessions nonzero, and daycount holds nonzero sessions.
            // For example, Morning [5,0] and Evening [3,4] give count 1 and daycount 3.
            if (parsedData.Morning[i] != 0 && parsedData.Evening[i] != 0)
            {
                count++;
            }
            if (parsedData.Morning[i] != 0)
            {
                daycount++;
            }

            if (parsedData.Evening[i] != 0)
            {
                daycount++;
            }

        }
        // A month without dates averages to 0.
        avg /= Math.Max(parsedData.Date.Count, 1);

        // Tag matching is case-sensitive, so any other tag parses the data but updates nothing.
        if (strday == "day")
        {
            dayMtoN.text = daycount.ToString();
            dayMtoN2.text = daycount.ToString();
        }
        else if (strday == "Week")
        {

            GraphDemo.RangeCallBackRenderbarChart(parsedData.All);
            WeekMtoN.text = count.ToString();


        }
        else if (strday == "Month")
        {
            Monthscoreavg.text = avg.ToString();
            MonthMtoN.text = count.ToString();
        }
    }

    public void AvgCallBack(string msg, string strday)
    {
        int avgmin = 0;
        int avgsec = 0;
        // An empty reply returns before any field changes, but a parse failure still writes 0 min
        // 0 s below.
        if (msg == null || msg.Length == 0)
        {
            return;
        }
        try
        {
            AvgTime parsedData = JsonMapper.ToObject<AvgTime>(msg);
            String avg = parsedData.RangeAvgTime;
            // The average is a numeric string of seconds, rounded to whole seconds. For example,
            // "125.6" becomes 126 s, which is 2 min 6 s. Minutes is only the 0 to 59 component.
            TimeSpan timespan = new TimeSpan(0, 0, Convert.ToInt32(Convert.ToDouble(avg)));
            avgmin = timespan.Minutes;
            avgsec = timespan.Seconds;

        }

        catch (Exception e)
        {
            Debug.Log(e.ToString());

        }
        if (strday == "day")
        {
            daybrushtimemin.text = avgmin.ToString();
            daybrushtimes.text = avgsec.ToString();
        }
        else if (strday == "Week")
        {
            Weekbrushtimemin.text = avgmin.ToString();
            Weekbrushtimes.text = avgsec.ToString();
        }
        else if (strday == "Month")
        {
            Monthbrushtimemin.text = avgmin.ToString();
            Monthbrushtimes.text = avgsec.ToString();
        }
    }

    public void AvgSurfaceCallBack(string msg)
    {
        // A reply of "lose" is treated like an empty reply, and bg stays as it is.
        if (msg == null || msg.Length == 0 || msg.Equals("lose"))
        {
            return;
        }
        bg.SetActive(false);
        try
        {
            AvgSurface parsedData = JsonMapper.ToObject<AvgSurface>(msg);
            Transform heat_parent_out = transform.GetChild(0).GetChild(3).GetChild(4).GetChild(0);
            Transform heat_parent_up = transform.GetChild(0).GetChild(3).GetChild(4).GetChild(1);

            // The loop length comes from inside, so outside or up lists that are shorter throw an
            // exception and fall into the catch.
            for (int i = 0; i < parsedData.inside.Count; i++)
            {
                inside_avg.Add(parsedData.inside[i]);
                outside_avg.Add(parsedData.outside[i]);
                biting_avg.Add(parsedData.up[i]);
                Debug.Log(inside_avg[i] + " inside");
            }

            // The outside view is shown first, matching dropdown index 0.
            showOut();
        }
        catch (Exception)
        {
            // A reply that fails to parse or falls short counts as no data, as "lose" does.
            bg.SetActive(true);
        }
    }

    //向伺服器要求要資料用
    private IEnumerator requestHelper(string task, string request, string strday)
    {
        WWW mywww = new WWW("http://" + request);
        yield return mywww;
        // On error only a log is written, so the fields keep their earlier values.
        if (mywww.error != null)
        {
            Debug.Log(mywww.url + ":" + mywww.error);
        }
        else
        {
            Debug.Log(mywww.text);
            // These task names must match the strings passed by the callers exactly. Unknown tasks
            // are dropped silently.
            if (task.Equals("rangeSearch"))
            {
                RangeCallBack(mywww.text, strday);
            }
            else if (task.Equals("avgBrushTime"))
            {
                AvgCallBack(mywww.text, strday);
            }

            else if (task.Equals("avgSurface"))
            {
                AvgSurfaceCallBack(mywww.text);
            }
        }
    }

    public void showFull(int index)
    {
        // Any index other than 0 or 1 selects the biting view.
        if (index == 0)
        {
            showOut();
        }
        else if (index == 1)
        {
            showInside();
        }
        else
        {
            showBitting();
        }
    }

    public void showOut()
    {
        int tooth = 24; //牙齒數量
        int temp = 0;
        // This needs at least 24 entries in outside_avg and in surfaces, or indexing throws.
        for (int i = 0; i < tooth; i++)
        {
            double TBrush_time_o = outside_avg[temp++];
            // The thresholds are 1 or less for red, above 1 up to 2 for yellow-green, and above 2
            // for green, all at alpha 200.
            if (TBrush_time_o <= 1)
            {
                surfaces[i].color = new Color32(255, 0, 00, 200);

            }
            else if (TBrush_time_o > 1 && TBrush_time_o <= 2)
            {
                surfaces[i].color = new Color32(220, 255, 00, 200);

            }
            else
            {
                surfaces[i].color = new Color32(0, 255, 44, 200);
            }

        }
    }

    public void showInside()
    {
        Debug.Log("inside show!!");
        int tooth = 24; //牙齒數量
        int temp = 0;
        for (int i = 0; i < tooth; i++)
        {
            // This uses the same thresholds and colours as showOut, read from inside_avg.
            double TBrush_time_i = inside_avg[temp++];
            if (TBrush_time_i <= 1)
            {
                surfaces[i].color = new Color32(255, 00, 00, 200);

            }
            else if (TBrush_time_i > 1 && TBrush_time_i <= 2)
            {
                surfaces[i].color = new Color32(220, 255, 00, 200);

            }
            else
            {
                surfaces[i].color = new Color32(00, 255, 44, 200);
            }

        }
    }

    public void showBitting()
    {
        Debug.Log("up show!!");
        int tooth = 24; //牙齒數量
        int temp = 0;
        for (int i = 0; i < tooth; i++)
        {
            // These 12 surfaces are painted white and take no value, so biting_avg needs only 12
            // entries.
            if (i == 3 || i == 4 || i == 5 || i == 6 || i == 7 || i == 8 || i == 15 || i == 16 || i == 17 || i == 18 || i == 19 || i == 20)
            {
                surfaces[i].color = new Color32(255, 255, 255, 200);
            }
            else
            {
                // temp moves only on painted surfaces, so surface 9 reads biting_avg[3].
                double TBrush_time_u = biting_avg[temp++];
                if (TBrush_time_u <= 1)
                {
                    surfaces[i].color = new Color32(255, 0, 00, 200);

                }
                else if (TBrush_time_u > 1 && TBrush_time_u <= 2)
                {
                    surfaces[i].color = new Color32(220, 255, 00, 200);

                }
                else
                {
                    surfaces[i].color = new Color32(0, 255, 44, 200);
                }
            }

        }
    }
}
