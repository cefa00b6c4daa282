/*
 * Draws a month calendar as a 42-cell grid and marks the days that have brushing records. Start
 * clones the cell template into the grid, and CreateCalendar fills it for the month in _dateTime
 * and asks BackServer for that month's events. The reply reaches DaysBrushed through
 * OnSelectEventAll, which colours the matching cells and makes them clickable. A click calls
 * OnDateItemClick, whose five queries come back through ShowAM, ShowPM and ShowPoint to fill the
 * two text fields. The four handlers are attached in OnEnable and removed in OnDisable, so replies
 * that arrive while the object is disabled do not reach them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class CalendarController : MonoBehaviour
{
    public GameObject _calendarPanel;
    public Text _yearNumText;
    public Text _monthNumText;
    public GameObject _item;
    public GameObject _item1;
    /// <summary>
    /// Six rows of seven are enough for any month: a 31-day month starting on a Saturday uses cells
    /// 6 to 36.
    /// </summary>
    private const int _totalDateNum = 42;
    private System.DateTime _dateTime;//当前默认时间“今天”
    public List<GameObject> _dateItems = new List<GameObject>();
    /// <summary>
    /// Assigned in Start, so it holds the instance that started most recently.
    /// </summary>
    public static CalendarController _calendarInstance;

    /// <summary>
    /// Cell index of day 1, taken from GetDays; DaysBrushed uses it to find a day's cell.
    /// </summary>
    public int OpenIndex;
    public Transform Datasall;

    public string selectedday;

    public Text Am_text;
    public Text Pm_text;

    private void OnEnable()
    {
        Debug.Log("data of teeth！");
        
        BackServer.GetInstance().OnSelectEventAll += DaysBrushed;
        BackServer.GetInstance().OnSelectEventAM += ShowAM;
        BackServer.GetInstance().OnSelectEventPM += ShowPM;
        BackServer.GetInstance().OnSelectEventPoint += ShowPoint;
        
    }
    private void OnDisable()
    {
        BackServer.GetInstance().OnSelectEventAll -= DaysBrushed;
        BackServer.GetInstance().OnSelectEventAM -= ShowAM;
        BackServer.GetInstance().OnSelectEventPM -= ShowPM;
        BackServer.GetInstance().OnSelectEventPoint -= ShowPoint;
    }
    void Start()
    {
        _calendarInstance = this;
        // Cell 0 is the existing _item1, and the clones are placed relative to the template's own
        // local position.
        Vector3 first = _item.transform.localPosition;
        _dateItems.Clear();
        _dateItems.Add(_item1);
        for (int i = 1; i < _totalDateNum; i++)
        {
            GameObject item = Instantiate(_item, Datasall);
            // Clone i is named Item(i+1), giving Item2 to Item42; DaysBrushed finds cells by these
            // names.
            item.name = "Item" + (i + 1);
            item.transform.localScale = Vector3.one;//克隆出来的子对象根据父对象进行缩放的比例进行调整
            item.transform.localRotation = Quaternion.identity;
            // Column i%7 steps 80 units right and row i/7 steps 63 down, so i = 9 lands in column
            // 2, row 1.
            item.transform.localPosition = new Vector3((i % 7) * 80 + first.x, first.y - (i / 7) * 63, first.z);
            _dateItems.Add(item);
        }
        _dateTime = System.DateTime.Now;//当前时间
        CreateCalendar();
    }
    private void CreateCalendar()
    {
        // Going back Day-1 days gives the first of the month and keeps the time of day.
        System.DateTime firstDay = _dateTime.AddDays(-(_dateTime.Day - 1));//找出第一天
        int index = GetDays(firstDay.DayOfWeek);
        OpenIndex = index;//记录索引
        int date = 0;//“号”，0表示没数据
        // Every cell is hidden first. Only cells from index onward that fall in the month are
        // shown, white and disabled until DaysBrushed enables them. Example: a month starting on
        // Wednesday has index 3, so cell 3 shows 1.
        for (int i = 0; i < _totalDateNum; i++)
        {
            Text label = _dateItems[i].GetComponentInChildren<Text>(true);//主要用来显示号
            _dateItems[i].SetActive(false);
            if (i >= index)//保证开始位置的正确性
            {
                System.DateTime thatDay = firstDay.AddDays(date);//加上得到第date+1号的日期
                if (thatDay.Month == firstDay.Month)//保证是同一个月
                {
                    _dateItems[i].SetActive(true);
                    _dateItems[i].GetComponent<Image>().color = Color.white;
                    _dateItems[i].GetComponent<Button>().interactable = false;
                    label.text = (++date).ToString();
                }
            }
        }
        _yearNumText.text = _dateTime.Year.ToString();
        // Pads single-digit months, so 5 becomes "05"; DaysBrushed compares this text with each
        // record's month.
        if (_dateTime.Month.ToString().Length == 1)
        {
            _monthNumText.text = "0" + _dateTime.Month;
        }
        else
        {
            _monthNumText.text = _dateTime.Month.ToString();
        }
        string grusherid = UserInfoManager.GetInstance().Grush_ID;
        int DaysOfMonth = System.DateTime.DaysInMonth(_dateTime.Year, _dateTime.Month);
        // The query date is the month's last day, such as day 30 for a 30-day month.
        string timeback = _yearNumText.text + "-" + _monthNumText.text + "-" + DaysOfMonth.ToString();
        string info = "t_grusher_id|" + grusherid + ",t_data_time|" + timeback;
        BackServer.GetInstance().PostTo_SelectInfo("selectFirstdayToTodayByWhere", info);
    }
    /// <summary>
    /// 算出这个月1号那一天是周几
    /// </summary>
    /// <param name="day"></param>
    /// <returns></returns>
    private int GetDays(System.DayOfWeek day)
    {
        // Sunday maps to 0, so the first grid column is Sunday.
        switch (day)
        {
            case System.DayOfWeek.Monday:
                return 1;
            case System.DayOfWeek.Tuesday:
                return 2;
            case System.DayOfWeek.Wednesday:
                return 3;
            case System.DayOfWeek.Thursday:
                return 4;
            case System.DayOfWeek.Friday:
                return 5;
            case System.DayOfWeek.Saturday:
                return 6;
            case System.DayOfWeek.Sunday:
                return 0;
            default:
                return 0;
        }
    }
    public void YearPrev()//"年-"
    {
        _dateTime = _dateTime.AddYears(-1);
        CreateCalendar();
    }
    public void YearNext()//"年+"
    {
        _dateTime = _dateTime.AddYears(+1);
        CreateCalendar();
    }
    public void MonthPrev()//"月-"
    {
        _dateTime = _dateTime.AddMonths(-1);
        CreateCalendar();
    }
    public void MonthNext()//"月+"
    {
        _dateTime = _dateTime.AddMonths(+1);
        CreateCalendar();
    }
    private Text _target;
    public void ShowCalendar(Text target)
    {
        _calendarPanel.SetActive(true);
        _target = target;
    }
    public void OnDateItemClick(string day)
    {
        // Pads a one-digit day, so "7" becomes "07", before building year-month-day from the
        // header texts.
        if (day.Length==1)
        {
            day = "0" + day;
        }
        string timeback = _yearNumText.text +"-"+ _monthNumText.text +"-"+ day;
        string grusherid = UserInfoManager.GetInstance().Grush_ID;
        Debug.Log("what is the childid: "+ grusherid);
        string info = "t_grusher_id|" + grusherid + ",t_data_time|" + timeback;
        Debug.Log(info);
        BackServer.GetInstance().PostTo_SelectInfo("selectGrusherTimeAM", info);
        BackServer.GetInstance().PostTo_SelectInfo("selectGrusherTimePM", info);
        BackServer.GetInstance().PostTo_SelectInfo("selectMaxPoint", info);
        BackServer.GetInstance().PostTo_SelectInfo("selectBrushTimeAM", info);
        BackServer.GetInstance().PostTo_SelectInfo("selectBrushTimePM", info);
        // Texts and _best are reset before the replies arrive, so values from the previously
        // clicked day are not combined with the new ones.
        Am_text.text = "Time";
        Pm_text.text = "Time";
        _best = string.Empty;
        Debug.Log("到达此处 表示成功！");
        selectedday = timeback;
        Debug.Log("Choze day is " + selectedday);
    }

    /// <summary>
    /// The clicked day's replies: the morning and evening times, each followed by the day's best
    /// score, whichever reply comes first.
    /// </summary>
    private string _best = string.Empty;
    private void ShowAM(string time, string id)
    {
        Am_text.text = time + _best;
    }
    private void ShowPM(string time, string id)
    {
        Pm_text.text = time + _best;
    }
    private void ShowPoint(string point)
    {
        // If a time reply came first, its text gets the score appended here; a time reply arriving
        // later rewrites its text and appends _best itself.
        _best = "  " + point;
        Am_text.text += _best;
        Pm_text.text += _best;
    }

    public void DaysBrushed(DaysofarArray ds)
    {
        // Each record's time is split on '-' and ' ', so a value shaped year-month-day
        // hour:minute:second yields the year, month and day as parts 0, 1 and 2.
        if (ds.TimeArray == null || ds.TimeArray.Count == 0)
        {
            return;
        }
        int _lengtharr = ds.TimeArray.Count;
        if (_lengtharr > 0)
        {
            for (int i = 0; i < _lengtharr; i++)
            {
                string _time = "" + ds.TimeArray[i].t_brush_tooth_event_time;
                string _eachday = _time.Split('-', ' ')[2];
                string _eachyear = _time.Split('-', ' ')[0];
                string _eachmonth = _time.Split('-', ' ')[1];
                Debug.Log("year"+ _eachyear + "month"+ _eachmonth);
                int _days = int.Parse(_eachday);
                string _lengthday;
                // Day d sits at cell index OpenIndex + d - 1, which is named Item(OpenIndex + d):
                // with OpenIndex 3, day 5 is Item8.
                _lengthday = "" + (OpenIndex + _days);
                Debug.Log("int of days"+ _lengthday);
                string _daypostion = "Item" + _lengthday;
                // Cell 0 is the scene's _item1 rather than a renamed clone, so it is looked up as
                // dateItem.
                if (_daypostion == "Item1")
                {
                    _daypostion = "dateItem";
                }
                Image _backimage = transform.GetChild(1).Find(_daypostion).GetComponent<Image>();
                Debug.Log(_backimage.name + "Day should be colored");
                // Colours the cell only when the header's year and month texts equal the record's
                // parts as text. A record from another month, or one whose month lacks a leading
                // zero, is skipped.
                if (transform.GetChild(0).GetChild(0).GetComponent<Text>().text == _eachyear && transform.GetChild(0).GetChild(1).GetComponent<Text>().text == _eachmonth)
                {
                    _backimage.color = new Color32(92,221,255,255);
                    transform.GetChild(1).Find(_daypostion).GetComponent<Button>().interactable = true;
                }
                Debug.Log(_eachday + "Day should be colored");
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Resets every cell to white and disabled without hiding any of them or changing their day
    /// numbers.
    /// </summary>
    public void ClearData()
    {
        for (int i=0; i < _totalDateNum; i++)
        {
            _dateItems[i].GetComponent<Image>().color = Color.white;
            _dateItems[i].GetComponent<Button>().interactable = false;
        }
    }

}
