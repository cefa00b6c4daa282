using System.Collections.Generic;

// The server's JSON replies as BackServer maps them with LitJson (JsonMapper.ToObject).
// Text fields arrive as JSON strings; durations and points as numbers.

// A check's reply (login, registration, account lookup): the server's message text.
public class Msg
{
    public string msg;

    public override string ToString()
    {
        return msg;
    }
}

// selectAccountName: the parent found for an account, read by Client as "name,id".
public class FriendInfo
{
    public string t_parent_name;
    public string t_parent_id;

    public override string ToString()
    {
        return t_parent_name + "," + t_parent_id;
    }
}

// selectGrusherTimeAM / PM: a day's morning or evening brushing event.
public class TimeAM
{
    public string t_brush_tooth_event_time;
    public string t_data_id;
}

public class TimePM
{
    public string t_brush_tooth_event_time;
    public string t_data_id;
}

// selectMaxPoint: a day's best score.
public class Point
{
    public string t_point;
}

// selectFirstdayToTodayByWhere: the month's brushing events, times as "yyyy-MM-dd ..."
public class DaysofarArray
{
    public List<BrushEvent> TimeArray;
}

public class BrushEvent
{
    public string t_brush_tooth_event_time;
}

// Seconds brushed on one surface; the id is "<tooth>_outside", "_inside" or "_up".
public class BrushData
{
    public string t_toooth_id;
    public float t_brush_tooth_duration;
}

// selectLastBrushSession (and GameDataManager's local copy): the last session's surfaces.
public class BrushDataLast
{
    public List<BrushData> BrushDataArray;
}

// selectBrushTimeAM / PM: the surfaces of a day's morning or evening session.
public class BrushDataAM
{
    public List<BrushData> amBrushDataArray;
}

public class BrushDataPM
{
    public List<BrushData> pmBrushDataArray;
}

// selectWeekPoints / selectMonthPoints: average score per day ("yyyy-MM-dd"), in date order.
public class AvgPoint
{
    public string t_date;
    public double t_avg_point;
}

public class WeekPointList
{
    public List<AvgPoint> weeklyAvgArrays;
}

public class MonthPointList
{
    public List<AvgPoint> monthlyAvgArrays;
}
