/*
 * Shows one of four main panels at a time and lights the matching tab highlight (cover) from
 * button handlers. chageTobrush stores a target scene name in Glob, loads the "Loading" scene and
 * increments a static counter. Because that counter survives scene loads, Start can tell when this
 * scene is being re-entered and then hides the intro video and login panels to open the overview
 * directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;




/// <summary>
/// 按鈕功能Script
/// </summary>
public class Panel_Chnage : MonoBehaviour
{
    //圖示介面
    public GameObject overView;
    public GameObject dataanalyst;
    public GameObject setting;
    public GameObject myToothbrush;
    /// <summary>
    /// Static, so it keeps its value across scene loads for the life of the app; it is only ever
    /// incremented, in chageTobrush.
    /// </summary>
    public static int counter;
    public GameObject Video_play;
    public GameObject Login;
    //游标背景
    public GameObject cover_overview;
    public GameObject cover_data;
    public GameObject cover_setting;

    //换场景到overView
    public void changeScencetooverView()
    {
        overView.SetActive(true);
        dataanalyst.SetActive(false);
        setting.SetActive(false);
        myToothbrush.SetActive(false);
        cover_overview.SetActive(true);
        cover_data.SetActive(false);
        cover_setting.SetActive(false);
    }
    /// <summary>
    /// 数据面版
    /// </summary>
    public void changeScencetodataAnayst()
    {
        overView.SetActive(false);
        myToothbrush.SetActive(false);
        dataanalyst.SetActive(true);
        setting.SetActive(false);
        cover_overview.SetActive(false);
        cover_data.SetActive(true);
        cover_setting.SetActive(false);
    }

    /// <summary>
    /// 设置面版
    /// </summary>
    public void changeScencetosetting()
    {
        overView.SetActive(false);
        myToothbrush.SetActive(false);
        dataanalyst.SetActive(false);
        setting.SetActive(true);
        cover_overview.SetActive(false);
        cover_data.SetActive(false);
        cover_setting.SetActive(true);
    }
    /// <summary>
    /// myToothBrush
    /// </summary>
    public void changemyToothBrush()
    {
        // No tab highlight belongs to this panel, so all three covers are turned off.
        overView.SetActive(false);
        myToothbrush.SetActive(true);
        dataanalyst.SetActive(false);
        setting.SetActive(false);
        cover_overview.SetActive(false);
        cover_data.SetActive(false);
        cover_setting.SetActive(false);
    }

    public void chageTobrush()
    {
        // The target scene name is stored in Glob before the switch, and the "Loading" scene is
        // the one actually loaded here.
        Glob.loadScenename = Ricimi.ChangeScene.gameName;
        SceneManager.LoadScene("Loading");
        counter++;      
    }


    public void Start()
    {
        
        // On first launch counter is 0, so the video and login panels stay as the scene set them.
        // After any trip through chageTobrush it is at least 1, and they are skipped.
        if(counter>=1)
        {
            Video_play.SetActive(false);
            Login.SetActive(false);
            overView.SetActive(true);
            dataanalyst.SetActive(false);
            setting.SetActive(false);
            myToothbrush.SetActive(false);
        }
    }

}
