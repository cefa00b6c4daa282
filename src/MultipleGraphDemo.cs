using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// Hands each view's values and their x labels to its BarChart_GPC: the week charts (last
// session's week, statistics' week) are labelled by weekday, the month chart by day of month.
public class MultipleGraphDemo : MonoBehaviour
{
    public BarChart_GPC weekChart;
    public BarChart_GPC monthChart;
    public BarChart_GPC tempChart;

    private static readonly string[] Days = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
    private static readonly string[] DaysCn = { "日", "一", "二", "三", "四", "五", "六" };

    // The week's average scores; each labelled by its date's weekday.
    public void RenderbarChart(WeekPointList wl)
    {
        List<double> values = new List<double>();
        List<string> labels = new List<string>();
        for (int i = 0; i < wl.weeklyAvgArrays.Count; i++)
        {
            DateTime day;
            values.Add(wl.weeklyAvgArrays[i].t_avg_point);
            labels.Add(WeekDay(ParseDate(wl.weeklyAvgArrays[i].t_date, out day) ? (int)day.DayOfWeek : i));
        }
        Show(weekChart, values, labels);
    }

    // UserAnalytic's week range, Sunday first.
    public void RangeCallBackRenderbarChart(List<double> all)
    {
        Show(weekChart, all, WeekLabels(all.Count));
    }

    public void ReanderMonthGraph(RangeData data)
    {
        List<string> labels = new List<string>();
        for (int i = 0; i < data.All.Count; i++)
        {
            DateTime day;
            labels.Add(i < data.Date.Count && ParseDate(data.Date[i], out day) ? day.Day.ToString() : (i + 1).ToString());
        }
        Show(monthChart, data.All, labels);
    }

    // TEMPColl's seven days, Sunday first.
    public void TempbarChart(List<double> temps)
    {
        Show(tempChart, temps, WeekLabels(temps.Count));
    }

    private void Show(BarChart_GPC chart, List<double> values, List<string> labels)
    {
        double max = 0;
        chart._dataList.Clear();
        foreach (double v in values)
        {
            chart._dataList.Add((float)v);
            max = Math.Max(max, v);
        }
        chart._xdataList = labels;
        // Raise the axis top to a whole number of segments when the values pass it.
        float top = (float)Math.Ceiling(max / chart._ySegment) * chart._ySegment;
        if (top > chart._yEnd)
        {
            chart._yEnd = top;
        }
    }

    private static bool ParseDate(string text, out DateTime day)
    {
        return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out day);
    }

    private static List<string> WeekLabels(int count)
    {
        List<string> labels = new List<string>();
        for (int i = 0; i < count; i++)
        {
            labels.Add(WeekDay(i));
        }
        return labels;
    }

    private static string WeekDay(int i)
    {
        string lang = Application.systemLanguage.ToString();
        return (lang == "ChineseSimplified" || lang == "Chinese" ? DaysCn : Days)[i % 7];
    }
}
