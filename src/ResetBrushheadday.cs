/*
 * Counts down the days until a brush head reset, using a deadline date stored as a string under
 * the PlayerPrefs key "CountDownTime". Start creates a 90-day deadline if none exists, then shows
 * the days left in both texts. Resetday restarts the count, and Getday refreshes the display.
 */
using UnityEngine;
using UnityEngine.UI;
public class ResetBrushheadday : MonoBehaviour
{
    public  Text Wday;
    public Text Rday;
    void Start()
    {

        // On first run the key is empty, so Resetday writes today plus 90 days before it is read
        // back.
        if (PlayerPrefs.GetString("CountDownTime", string.Empty) == string.Empty) { Resetday(); }
        string BasicCountDownTime = PlayerPrefs.GetString("CountDownTime", string.Empty);
        int LeadTime = TimeTool.GetLeadTime(System.Convert.ToDateTime(BasicCountDownTime), TimeTool.GetNowTime());
        Wday.text = LeadTime.ToString();
        Rday.text = LeadTime.ToString();
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 更新時間
    /// </summary>
    public void Resetday()
    {
        System.DateTime time = TimeTool.GetFutureTime();
        // This string is read back with Convert.ToDateTime in Start and Getday.
        PlayerPrefs.SetString("CountDownTime", time.ToString());
        Wday.text = "90";
        Rday.text = "90";
    }
    public void Getday()
    {
        string FutureResetDay = PlayerPrefs.GetString("CountDownTime", string.Empty);
        int LeadTime = TimeTool.GetLeadTime(System.Convert.ToDateTime(FutureResetDay), TimeTool.GetNowTime());
        Wday.text = LeadTime.ToString();
        Rday.text = LeadTime.ToString();
    }
}
public class TimeTool
{
    public static System.DateTime GetFutureTime()
    {
        return System.DateTime.Today.AddDays(90);
    }
    public static System.DateTime GetNowTime()
    {
        return System.DateTime.Today;
    }
    public static int GetLeadTime(System.DateTime d1, System.DateTime d2)
    {
        // Both dates fall at midnight, so Days is exact. A deadline set today reads 90; ten days
        // later it reads 80; after the deadline it goes negative.
        return (d1 - d2).Days;
    }
}
