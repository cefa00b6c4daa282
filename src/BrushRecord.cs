/*
 * Colors a 2D tooth chart by how long each tooth surface was brushed, using morning or evening
 * records that arrive through BackServer events. While the component is enabled it listens for AM
 * and PM data. Each callback rebuilds its dictionary from the incoming array, sets isAM to match,
 * and redraws the outside view through ShowRecord. The draw methods pick a dictionary by isAM and
 * build lookup keys from child image names plus a surface suffix. They map each duration to red
 * below 1, yellow from 1 up to 2, and green from 2 up, and use a flat fill when the stored
 * durations sum to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using FenraRix;
/// <summary>
/// Expects children named NewTeeth, left, middle and right, laid out the way the draw methods index
/// them; a missing child makes transform.Find return null and the following GetChild call throw.
/// </summary>
public class BrushRecord : MonoBehaviour
{
    public Rotate _rotate;
    //记录刷牙位置时长,左上、左下、右上、右下、中上、中下
    [HideInInspector]
    public Dictionary<string, double> BrushRecordAM = new Dictionary<string, double>();
    [HideInInspector]
    public Dictionary<string, double> BrushRecordPM = new Dictionary<string, double>();

    //是否是早上
    public bool isAM = true;

    /// <summary>
    /// English dropdown labels; OnEnable swaps in Chinese labels, in the same order, when the
    /// system language is Chinese.
    /// </summary>
    private List<string> _position = new List<string> { "Outside", "Inside", "Bitting" };
    /// <summary>
    /// Surface selector whose options are rebuilt in OnEnable and emptied in closeTracking.
    /// </summary>
    public Dropdown dropdown;

    /// <summary>
    /// Seconds the no-data hint stays visible; ShowHint resets this to 5 on every call.
    /// </summary>
    private float TotalTime = 5;
    /// <summary>
    /// Hint object that ShowHint turns on when there is no data and the StartTime countdown turns
    /// off.
    /// </summary>
    public GameObject ts;

    /// <summary>
    /// The subscriptions made here are removed in OnDisable, so each enable/disable cycle leaves at
    /// most one handler per event.
    /// </summary>
    private void OnEnable()
    {
        Debug.Log("data of teeth！");

        //注册数据
        BackServer.GetInstance().OnSelectEventDataAM += GetEventBrushRecordCallBackAM;
        BackServer.GetInstance().OnSelectEventDataPM += GetEventBrushRecordCallBackPM;
        dropdown.transform.GetChild(0).GetComponent<Text>().text = "Outside";
        // systemLanguage is an enum, so its name is compared; both the simplified and the generic
        // Chinese value get the Chinese labels and caption.
        if (Application.systemLanguage.ToString() == "ChineseSimplified" || Application.systemLanguage.ToString() == "Chinese")
        {
            _position = new List<string> { "外侧", "内侧", "咬合面" };
            dropdown.transform.GetChild(0).GetComponent<Text>().text = "外侧";
        }
        // The options are rebuilt on every enable, in the system's language.
        dropdown.ClearOptions();
        dropdown.AddOptions(_position);
        dropdown.value = 0;

    }

    /// <summary>
    /// Unhooks the callbacks added in OnEnable and returns both NewTeeth rows to the pale color;
    /// the stored dictionaries are kept.
    /// </summary>
    private void OnDisable()
    {
        //移除数据
        BackServer.GetInstance().OnSelectEventDataAM -= GetEventBrushRecordCallBackAM;
        BackServer.GetInstance().OnSelectEventDataPM -= GetEventBrushRecordCallBackPM;
        ClearData();
    }

    /// <summary>
    /// Routes a surface index to a draw method: the Outside and Inside values draw those views, and
    /// any other index, including an out-of-range one, draws the biting view.
    /// </summary>
    public void showFull(int index)
    {
        if (index == (int)ToothSurfaceScript.Position.Outside)
        {
            BrushOutSide();
        }
        else if (index == (int)ToothSurfaceScript.Position.Inside)
        {
            BrushInSide();
        }
        else
        {
            BrushBiting();
        }
    }



    /// <summary>
    /// Called after new data arrives; it always draws the outside view, whatever surface the
    /// dropdown currently shows.
    /// </summary>
    public void ShowRecord()
    {
        BrushOutSide();
    }
    /// <summary>
    /// Colors both NewTeeth rows by each tooth's _outside duration from the dictionary that isAM
    /// selects.
    /// </summary>
    public void BrushOutSide()
    {
        Dictionary<string, double> BrushRecord = null;
        if (isAM)
        {
            BrushRecord = BrushRecordAM;
        }
        else
        {
            BrushRecord = BrushRecordPM;
        }
        // True when the durations sum to 0, including an empty dictionary, so a record that was
        // never loaded takes the no-data branch.
        bool _one_not_havedata = GetbrushDis(BrushRecord);
        if (_one_not_havedata)
        {
            //没有数据，全部设成第三阶段
            Transform parnet1 = transform.Find("NewTeeth").GetChild(0);
            int n = parnet1.childCount;
            for (int i = 0; i < n; ++i)
            {
                // The no-data fill is opaque, unlike the alpha of 94 used for the graded colors.
                parnet1.GetChild(i).GetComponent<Image>().color = new Color32(20, 179, 216, 255);
            }
            Transform parnet2 = transform.Find("NewTeeth").GetChild(1);
            int n2 = parnet2.childCount;
            for (int i = 0; i < n2; ++i)
            {
                parnet2.GetChild(i).GetComponent<Image>().color = new Color32(20, 179, 216, 255);
            }
            // Only the outside view shows the hint; the inside and biting views fill without one.
            ShowHint();
        }

        else
        {

            // Graded branch: each child of the first row gets a color from its own duration.
            Transform parnet = transform.Find("NewTeeth").GetChild(0);
            int n = parnet.childCount;
            for (int i = 0; i < n; ++i)
            {
                string _par_n = parnet.GetChild(i).name;
                // Takes the text before the first underscore as the tooth id, so a child named
                // 14_a gives 14 and the key 14_outside; a name without an underscore is used
                // whole.
                string _par_nn = _par_n.Split('_')[0];

                string _des = _par_nn + "_outside";

                // A default of 3 means a tooth with no outside entry is drawn green.
                double _recordsec = 3;
                try
                {
                    // The indexer throws KeyNotFoundException on a missing key; the catch keeps
                    // the default value.
                    _recordsec = BrushRecord[_des];
                }
                catch (System.Exception)
                {
                    Debug.Log("NotContainsKey!");
                }



                // Worked example: 0.5 gives red, 1.5 gives yellow, and 2 or more gives green; the
                // boundary values 1 and 2 fall into the higher band.
                if (_recordsec < 1)
                {
                    parnet.GetChild(i).GetComponent<Image>().color = new Color32(255,0,0,94);
                }
                else if (_recordsec >= 1 && _recordsec < 2)
                {
                    parnet.GetChild(i).GetComponent<Image>().color = new Color32(220, 255, 0, 94);
                }
                else
                {
                    parnet.GetChild(i).GetComponent<Image>().color = new Color32(0, 255, 44, 94);
                }
            }

            // The second row repeats the same key building and thresholds.
            Transform parnet2 = transform.Find("NewTeeth").GetChild(1);
            int n2 = parnet2.childCount;
            for (int i = 0; i < n; ++i)
            {

                string _par_n2 = parnet2.GetChild(i).name;
                string _par_nn2 = _par_n2.Split('_')[0];

                string _des2 = _par_nn2 + "_outside";

                double _recordsec2 = 3;
                try
                {
                    _recordsec2 = BrushRecord[_des2];
                }
                catch (System.Exception)
                {
                    Debug.Log("NotContainsKey!");
                }



                if (_recordsec2 < 1)
                {
                    parnet2.GetChild(i).GetComponent<Image>().color = new Color32(255, 0, 0, 94);
                }
                else if (_recordsec2 >= 1 && _recordsec2 < 2)
                {
                    parnet2.GetChild(i).GetComponent<Image>().color = new Color32(220, 255, 0, 94);
                }
                else
                {
                    parnet2.GetChild(i).GetComponent<Image>().color = new Color32(0, 255,44, 94);
                }
            }
        }
    }


    /// <summary>
    /// Same flow as BrushOutSide, but it reads _inside keys and shows no hint in the no-data case.
    /// </summary>
    public void BrushInSide()
    {
        Dictionary<string, double> BrushRecord = null;
        if (isAM)
        {
            BrushRecord = BrushRecordAM;
        }
        else
        {
            BrushRecord = BrushRecordPM;
        }
        bool _one_not_havedata = GetbrushDis(BrushRecord);
        if (_one_not_havedata)
        {
            //没有数据，全部设成第三阶段
            Transform parnet1 = transform.Find("NewTeeth").GetChild(0);
            int n = parnet1.childCount;
            for (int i = 0; i < n; ++i)
            {
                parnet1.GetChild(i).GetComponent<Image>().color = new Color32(20, 179, 216, 255);
            }
            Transform parnet2 = transform.Find("NewTeeth").GetChild(1);
            int n2 = parnet2.childCount;
            for (int i = 0; i < n2; ++i)
            {
                parnet2.GetChild(i).GetComponent<Image>().color = new Color32(20, 179, 216, 255);
            }
        }

        else
        {
            
            Transform parnet = transform.Find("NewTeeth").GetChild(0);
            int n = parnet.childCount;
            for (int i = 0; i < n; ++i)
            {
                string _par_n = parnet.GetChild(i).name;
                string _par_nn = _par_n.Split('_')[0];

                string _des = _par_nn + "_inside";
                Debug.Log(_des);
                double _recordsec = 3;
                try
                {
                    _recordsec = BrushRecord[_des];
                }
                catch (System.Exception)
                {
                    Debug.Log("NotContainsKey!");
                   
                    // In both rows a missing inside key counts as 0 and shows red.
                    _recordsec = 0;
                }



                if (_recordsec < 1)
                {
                    parnet.GetChild(i).GetComponent<Image>().color = new Color32(255, 0, 0, 94);
                }
                else if (_recordsec >= 1 && _recordsec < 2)
                {
                    parnet.GetChild(i).GetComponent<Image>().color = new Color32(220, 255,0, 94);
                }
                else
                {
                    parnet.GetChild(i).GetComponent<Image>().color = new Color32(0, 255,44, 94);
                }
            }

            Transform parnet2 = transform.Find("NewTeeth").GetChild(1);
            int n2 = parnet2.childCount;
            for (int i = 0; i < n; ++i)
            {

                string _par_n2 = parnet2.GetChild(i).name;
                string _par_nn2 = _par_n2.Split('_')[0];

                string _des2 = _par_nn2 + "_inside";

                double _recordsec2 = 3;
                try
                {
                    _recordsec2 = BrushRecord[_des2];
                }
                catch (System.Exception)
                {
                    Debug.Log("NotContainsKey!");
                    _recordsec2 = 0;
                }



                if (_recordsec2 < 1)
                {
                    parnet2.GetChild(i).GetComponent<Image>().color = new Color32(255, 0, 0, 94);
                }
                else if (_recordsec2 >= 1 && _recordsec2 < 2)
                {
                    parnet2.GetChild(i).GetComponent<Image>().color = new Color32(220, 255, 0, 94);
                }
                else
                {
                    parnet2.GetChild(i).GetComponent<Image>().color = new Color32(0, 255, 44, 94);
                }
            }
        }
    }



    /// <summary>
    /// Only the sixteen tooth ids listed in the checks below get a biting color. Every other tooth
    /// gets the pale color ClearData uses, whether or not there is data.
    /// </summary>
    public void BrushBiting()
    {
        Dictionary<string, double> BrushRecord = null;
        if (isAM)
        {
            BrushRecord = BrushRecordAM;
        }
        else
        {
            BrushRecord = BrushRecordPM;
        }
        bool _one_not_havedata = GetbrushDis(BrushRecord);
        if (_one_not_havedata)
        {
            //没有数据，全部设成第三阶段
            Transform parnet1 = transform.Find("NewTeeth").GetChild(0);
            int n = parnet1.childCount;
            for (int i = 0; i < n; ++i)
            {
                string _par_n = parnet1.GetChild(i).name;
                string _par_nn = _par_n.Split('_')[0];
                // Upper-row ids 2 to 5 and 12 to 15 get the opaque no-data fill; all others stay
                // pale.
                if (_par_nn != "2" && _par_nn != "15" && _par_nn != "3" && _par_nn != "4" && _par_nn != "5" && _par_nn != "12" && _par_nn != "13" && _par_nn != "14")
                {
                    parnet1.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 244, 149);
                }
                else
                {
                    parnet1.GetChild(i).GetComponent<Image>().color = new Color32(20, 179, 216, 255);
                }
            }
            Transform parnet2 = transform.Find("NewTeeth").GetChild(1);
            int n2 = parnet2.childCount;
            for (int i = 0; i < n2; ++i)
            {
                string _par_n = parnet2.GetChild(i).name;
                string _par_nn = _par_n.Split('_')[0];
                // Lower-row ids 18 to 21 and 28 to 31 are the ones filled here.
                if (_par_nn != "18" && _par_nn != "31" && _par_nn != "19" && _par_nn != "20" && _par_nn != "21" && _par_nn != "28" && _par_nn != "29" && _par_nn != "30")
                {
                    parnet2.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 244, 149);
                }
                else
                {
                    parnet2.GetChild(i).GetComponent<Image>().color = new Color32(20, 179, 216, 255);
                }
            }
        }

        else
        {
            //上排处理
            Transform parnet = transform.Find("NewTeeth").GetChild(0);
            int n = parnet.childCount;
            for (int i = 0; i < n; ++i)
            {
                string _par_n = parnet.GetChild(i).name;
                string _par_nn = _par_n.Split('_')[0];
                if (_par_nn != "2" && _par_nn != "15" && _par_nn != "3" && _par_nn != "4" && _par_nn != "5" && _par_nn != "12" && _par_nn != "13" && _par_nn != "14")
                {
                    parnet.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 244, 149);
                }
                else
                {
                    // Biting durations use the _up suffix in both rows.
                    string _des = _par_nn + "_up";

                    // A default of 0 makes a listed tooth with no _up entry red, and the log line
                    // names the missing key.
                    double _recordsec = 0;
                    try
                    {
                        _recordsec = BrushRecord[_des];
                    }
                    catch (System.Exception)
                    {
                        Debug.Log("Not" + _des);
                    }



                    if (_recordsec < 1)
                    {
                        parnet.GetChild(i).GetComponent<Image>().color = new Color32(255, 0, 0, 94);
                    }
                    else if (_recordsec >= 1 && _recordsec < 2)
                    {
                        parnet.GetChild(i).GetComponent<Image>().color = new Color32(220, 255, 0, 94);
                    }
                    else

                    {
                        //正确比例
                        parnet.GetChild(i).GetComponent<Image>().color = new Color32(0, 255,44, 94);
                    }
                }
            }


            Transform parnet2 = transform.Find("NewTeeth").GetChild(1);
            int n2 = parnet2.childCount;
            for (int i = 0; i < n; ++i)
            {
                string _par_n = parnet2.GetChild(i).name;
                string _par_nn = _par_n.Split('_')[0];
                if (_par_nn != "18" && _par_nn != "31" && _par_nn != "19" && _par_nn != "20" && _par_nn != "21" && _par_nn != "28" && _par_nn != "29" && _par_nn != "30")
                {
                    parnet2.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 244, 149);
                }
                else
                {

                    string _des2 = _par_nn + "_up";

                    double _recordsec2 = 0;
                    try
                    {
                        _recordsec2 = BrushRecord[_des2];
                    }
                    catch (System.Exception)
                    {
                        Debug.Log("Not" + _des2);
                    }



                    if (_recordsec2 < 1)
                    {
                        parnet2.GetChild(i).GetComponent<Image>().color = new Color32(255, 0, 0, 94);
                    }
                    else if (_recordsec2 >= 1 && _recordsec2 < 2)
                    {
                        parnet2.GetChild(i).GetComponent<Image>().color = new Color32(220, 255, 0, 94);
                    }

                    else
                    {
                        parnet2.GetChild(i).GetComponent<Image>().color = new Color32(0, 255, 44, 94);
                    }
                }
            }
        }
    }

    //刷牙时间阶段
    public bool GetbrushDis(Dictionary<string, double> BrushRecord)
    {
        // Example: values 0 and 0 give a sum of 0 and return true, while a single 0.4 returns
        // false even though that tooth would be drawn red.
        bool _one_not_havedata = false;
        double sum = 0;
        foreach (KeyValuePair<string, double> entry in BrushRecord)
        {
            sum += entry.Value;
        }
        if (sum == 0)
        {
            _one_not_havedata = true;
        }
        return _one_not_havedata;
    }


    /// <summary>
    /// 设置内侧
    /// </summary>
    public void BrushInSideUp()
    {
        // Colors the first group of the middle panel from _inside keys with Unity's stock red,
        // yellow and green, which are opaque, unlike the NewTeeth colors.
        Dictionary<string, double> BrushRecord = null;
        if (isAM)
        {
            BrushRecord = BrushRecordAM;
        }
        else
        {
            BrushRecord = BrushRecordPM;
        }
        Transform parnet = transform.Find("middle").GetChild(0).GetChild(0);
        int n = parnet.childCount;
        for (int i = 0; i < n; ++i)
        {
            string _par_n = parnet.GetChild(i).name;
            // The tooth id is the part after the first hyphen, so a name like t-14 gives 14; a
            // name with no hyphen throws IndexOutOfRangeException and ends the method.
            string _par_nn = _par_n.Split('-')[1];

            Color _current_color = parnet.GetChild(i).GetComponent<Image>().color;

            string _des = _par_nn + "_inside";
            Debug.Log(_des);
            // A default of 3 makes missing keys show green here.
            double _recordsec = 3;
            try
            {
                _recordsec = BrushRecord[_des];
            }
            catch (System.Exception)
            {
                Debug.Log("NotContainsKey!");
            }

          

            if (_recordsec < 1)
            {
                _current_color = Color.red;
            }
            else if (_recordsec >= 1 && _recordsec < 2)
            {
                _current_color = Color.yellow;
            }
            else
            {
                _current_color = Color.green;
            }
            parnet.GetChild(i).GetComponent<Image>().color = _current_color;
            // An optional first child image gets the same color as its parent.
            if (parnet.GetChild(i).childCount > 0)
            {
                parnet.GetChild(i).GetChild(0).GetComponent<Image>().color = _current_color;
            }
        }
    }

    /// <summary>
    /// Resets only the two NewTeeth rows; the left, middle and right panels keep their colors.
    /// </summary>
    public void ClearData()
    {
        Transform parnet = transform.Find("NewTeeth").GetChild(0);

        int n = parnet.childCount;
        for (int i = 0; i < n; ++i)
        {
            parnet.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 244, 149);
        }
        Transform parnet2 = transform.Find("NewTeeth").GetChild(1);
        int n2 = parnet2.childCount;
        for (int i = 0; i < n2; ++i)
        {
            parnet2.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 244, 149);
        }
    }

    /// <summary>
    /// Colors both groups of the right panel from _up keys, and gives each tooth's first child a
    /// color from a second lookup of the same key.
    /// </summary>
    public void BrushInSideDown()
    {
        Dictionary<string, double> BrushRecord = null;
        if (isAM)
        {
            BrushRecord = BrushRecordAM;
        }
        else
        {
            BrushRecord = BrushRecordPM;
        }
        Transform parnet = transform.Find("right").GetChild(0).GetChild(0);
        int n = parnet.childCount;
        for (int i = 0; i < n; ++i)
        {
            string _par_n = parnet.GetChild(i).name;
            string _par_nn = _par_n.Split('-')[1];

            Color _current_color = parnet.GetChild(i).GetComponent<Image>().color;

            string _des = _par_nn + "_up";
            // A default of 6 makes missing keys draw green.
            double _recordsec = 6;
            try
            {
                _recordsec = BrushRecord[_des];
            }
            catch (System.Exception)
            {
                Debug.Log("NotContainsKey!");
            }

            

            if (_recordsec < 1)
            {
                _current_color = Color.red;
            }
            else if (_recordsec >= 1 && _recordsec < 2)
            {
                _current_color = Color.yellow;
            }
            else if (_recordsec >= 2)
            {
                _current_color = Color.green;
            }
            else
            {
                // Reached only when the duration is NaN, since every other value satisfies one of
                // the comparisons above.
                _current_color = Color.grey;
            }
            parnet.GetChild(i).GetComponent<Image>().color = _current_color;
            if (parnet.GetChild(i).childCount > 0)
            {
                Color _current_color2 = _current_color;
                _current_color2 = parnet.GetChild(i).GetComponent<Image>().color;
                // Looks up the same key again, so with data the child matches its parent; when the
                // key is missing, this 3 and the outer 6 both lead to green.
                double _recordsec2 = 3;
                try
                {
                    _recordsec2 = BrushRecord[_des];
                }
                catch (System.Exception)
                {
                    Debug.Log("NotContainsKey!");
                }

                

                if (_recordsec2 < 1)
                {
                    _current_color2 = Color.red;
                }
                else if (_recordsec >= 1 && _recordsec < 2)
                {
                    _current_color2 = Color.yellow;
                }
                else
                {
                    _current_color2 = Color.green;
                }

                parnet.GetChild(i).GetChild(0).GetComponent<Image>().color = _current_color2;
            }
        }

        // The second group of the right panel sits under GetChild(1).
        Transform parnet2 = transform.Find("right").GetChild(1).GetChild(0);
        int n2 = parnet2.childCount;
        for (int i = 0; i < n; ++i)
        {
            string _par_n = parnet2.GetChild(i).name;
            string _par_nn = _par_n.Split('-')[1];

            Color _current_color = parnet2.GetChild(i).GetComponent<Image>().color;

            string _des = _par_nn + "_up";
            double _recordsec = 6;
            try
            {
                _recordsec = BrushRecord[_des];
            }
            catch (System.Exception)
            {
                Debug.Log("NotContainsKey!");
            }



            if (_recordsec < 1)
            {
                _current_color = Color.red;
            }
            else if (_recordsec >= 1 && _recordsec < 2)
            {
                _current_color = Color.yellow;
            }
            else if (_recordsec >= 2)
            {
                _current_color = Color.green;
            }
            else
            {
                _current_color = Color.grey;
            }

            parnet2.GetChild(i).GetComponent<Image>().color = _current_color;
            if (parnet2.GetChild(i).childCount > 0)
            {
                Color _current_color2 = _current_color;
                _current_color2 = parnet2.GetChild(i).GetComponent<Image>().color;
                double _recordsec2 = 3;
                try
                {
                    _recordsec2 = BrushRecord[_des];
                }
                catch (System.Exception)
                {
                    Debug.Log("NotContainsKey!");
                }



                if (_recordsec2 < 1)
                {
                    _current_color2 = Color.red;
                }
                else if (_recordsec >= 1 && _recordsec < 2)
                {
                    _current_color2 = Color.yellow;
                }
                else
                {
                    _current_color2 = Color.green;
                }

                parnet2.GetChild(i).GetChild(0).GetComponent<Image>().color = _current_color2;
            }
        }
    }



    #region

    /// <summary>
    /// Parses the hex string into a Color and applies it to the first Renderer under the tooth.
    /// Reading material gives that renderer its own material instance, so objects that shared the
    /// material keep their color.
    /// </summary>
    private void MakeRed(ToothScript tooth)
    {
        Color _color;
        if (ColorUtility.TryParseHtmlString("#FF0000FF", out _color))
        {
            tooth.GetComponentInChildren<Renderer>().material.color = _color;
        }
    }

    private void MakeGreen(ToothScript tooth)
    {
        Color _color;
        if (ColorUtility.TryParseHtmlString("#00B050FF", out _color))
        {
            tooth.GetComponentInChildren<Renderer>().material.color = _color;
        }
    }

    //#FAFE04FF
    private void MakeYellow(ToothScript tooth)
    {
        Color _color;
        if (ColorUtility.TryParseHtmlString("#FAFE04FF", out _color))
        {
            tooth.GetComponentInChildren<Renderer>().material.color = _color;
        }
    }

    /// <summary>
    /// Uses the same hex value as MakeNormal, so both restore one base color.
    /// </summary>
    private void MakeWhite(ToothScript tooth)
    {
        Color _color;
        if (ColorUtility.TryParseHtmlString("#CCBF96FF", out _color))
        {
            tooth.GetComponentInChildren<Renderer>().material.color = _color;
        }
    }

    private void MakeNormal(ToothScript tooth)
    {
        Color _color;
        if (ColorUtility.TryParseHtmlString("#CCBF96FF", out _color))
        {
            tooth.GetComponentInChildren<Renderer>().material.color = _color;
        }
    }

    #endregion

    /// <summary>
    /// A null array leaves the previous record and isAM unchanged. Otherwise the dictionary is
    /// replaced, and the first duration for each tooth id wins over any later duplicates.
    /// </summary>
    public void GetEventBrushRecordCallBackAM(BrushDataAM ap)
    {
        Debug.Log("回调成功!" + ap);

        if (ap.amBrushDataArray == null)
        {
            return;
        }
        // Set before the redraw so that ShowRecord reads the AM dictionary.
        isAM = true;
        BrushRecordAM.Clear();
        int _num = ap.amBrushDataArray.Count;
        for (int i = 0; i < _num; i++)
        {
            // The ContainsKey guard keeps Add from throwing ArgumentException on a repeated tooth
            // id.
            if (!BrushRecordAM.ContainsKey(ap.amBrushDataArray[i].t_toooth_id))
                BrushRecordAM.Add(ap.amBrushDataArray[i].t_toooth_id, ap.amBrushDataArray[i].t_brush_tooth_duration);
        }
        
        ShowRecord();
    }

    /// <summary>
    /// Evening mirror of the AM callback; it sets isAM to false before redrawing.
    /// </summary>
    public void GetEventBrushRecordCallBackPM(BrushDataPM ap)
    {
        Debug.Log("回调成功!" + ap);

        if (ap.pmBrushDataArray == null)
        {
            return;
        }
        BrushRecordPM.Clear();
        int _num = ap.pmBrushDataArray.Count;
        Debug.Log(_num);
        isAM = false;
        for (int i = 0; i < _num; i++)
        {
            if (!BrushRecordPM.ContainsKey(ap.pmBrushDataArray[i].t_toooth_id))
                BrushRecordPM.Add(ap.pmBrushDataArray[i].t_toooth_id, ap.pmBrushDataArray[i].t_brush_tooth_duration);
        }
        
        ShowRecord();

    }

    /// <summary>
    /// Paints every tooth image, and its first child, in the first group of the left, middle and
    /// right panels opaque red.
    /// </summary>
    public void InitRecord()
    {
        Debug.Log("InitRecord");

        Transform parnet = transform.Find("left").GetChild(0).GetChild(0);
        int n = parnet.childCount;
        for (int i = 0; i < n; ++i)
        {
            Color _current_color = parnet.GetChild(i).GetComponent<Image>().color;
            _current_color = Color.red;
            parnet.GetChild(i).GetComponent<Image>().color = _current_color;
            if (parnet.GetChild(i).childCount > 0)
            {
                parnet.GetChild(i).GetChild(0).GetComponent<Image>().color = _current_color;
            }
        }
        Transform parnet2 = transform.Find("middle").GetChild(0).GetChild(0);
        int n2 = parnet2.childCount;
        for (int i = 0; i < n2; ++i)
        {
            Color _current_color = parnet2.GetChild(i).GetComponent<Image>().color;
            _current_color = Color.red;
            parnet2.GetChild(i).GetComponent<Image>().color = _current_color;
            if (parnet2.GetChild(i).childCount > 0)
            {
                parnet2.GetChild(i).GetChild(0).GetComponent<Image>().color = _current_color;
            }
        }
        Transform parnet3 = transform.Find("right").GetChild(0).GetChild(0);
        int n3 = parnet3.childCount;
        for (int i = 0; i < n3; ++i)
        {
            Color _current_color = parnet3.GetChild(i).GetComponent<Image>().color;
            _current_color = Color.red;
            parnet3.GetChild(i).GetComponent<Image>().color = _current_color;
            if (parnet3.GetChild(i).childCount > 0)
            {
                parnet3.GetChild(i).GetChild(0).GetComponent<Image>().color = _current_color;
            }
        }
    }

    /// <summary>
    /// Clearing the options leaves the dropdown empty until OnEnable rebuilds it; the callbacks
    /// stay subscribed until the object is disabled.
    /// </summary>
    public void closeTracking()
    {
        dropdown.value = 0;
        dropdown.ClearOptions();

        ClearData();
        UIManager.GetInstance().rects[6].gameObject.SetActive(false);
        UIManager.GetInstance().ZZ_image.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each call starts the countdown again from 5 seconds.
    /// </summary>
    private void ShowHint()
    {
        ts.SetActive(true);
        TotalTime = 5;
        // Stops any running countdown so that two coroutines never decrement TotalTime together;
        // it would also stop any other coroutine started on this component.
        StopAllCoroutines();
        StartCoroutine(StartTime());
    }

    public IEnumerator StartTime()
    {
        // Trace from 5: ticks give 4, 3, 2, 1 and 0, and ts is hidden after five seconds. Because
        // the loop runs while TotalTime is at least 0, one more tick takes it to -1 before the
        // coroutine ends.
        while (TotalTime >= 0)
        {
            yield return new WaitForSeconds(1f);
            TotalTime--;
            if (TotalTime <= 0)
            {
                ts.SetActive(false);
            }
        }
    }

}
