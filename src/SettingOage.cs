/*
 * Keeps two settings toggles in step with PlayerPrefs. Start loads the stored DegreeOn and
 * HorizontalOn ints into the toggles, and Update writes the toggles' current state back on every
 * frame, so a change is stored as soon as it is made. HintDisplay and HintRemove show or hide one
 * of two hint objects chosen by index.
 */
using UnityEngine;
using UnityEngine.UI;


public class SettingOage : MonoBehaviour
{
    private void OnEnable()
    {
    }

    public Toggle degreeToggle;
    public GameObject Sets;
    public Toggle HorizontalToggle;
    public GameObject hint1;
    public GameObject hint2;
    public int degreeon;
    public int Horizontalon;

    void Start()
    {
        // GetInt returns 0 for a key that was never set, so both toggles start off on a first run;
        // only a stored value of 1 turns a toggle on.
        degreeon = PlayerPrefs.GetInt("DegreeOn");
        Horizontalon = PlayerPrefs.GetInt("HorizontalOn");
        if (degreeon == 1)//检测如果是开的话，确保toggle是勾选的
        {
            degreeToggle.isOn = true;
        }
        else
        { degreeToggle.isOn = false; }

        if (Horizontalon == 1)//检测如果是开的话，确保toggle是勾选的
        {
            HorizontalToggle.isOn = true;
        }
        else
        { HorizontalToggle.isOn = false; }



    }

    // Update is called once per frame
    void Update()
    {
        if (degreeToggle.isOn)//检测到有打开的话，把数据存到本地
        {
            PlayerPrefs.SetInt("DegreeOn", 1);
        }
        else
        { PlayerPrefs.SetInt("DegreeOn", 0); }

        if (HorizontalToggle.isOn)//检测到有打开的话，把数据存到本地
        {
            PlayerPrefs.SetInt("HorizontalOn", 1);
        }
        else
        { PlayerPrefs.SetInt("HorizontalOn", 0); }
    }

    /// <summary>
    /// Only 1 and 2 select a hint; any other index does nothing, and HintRemove follows the same
    /// rule.
    /// </summary>
    public void HintDisplay(int i)
    {
        if (i == 1)
        { hint1.SetActive(true); }
        if (i == 2)
        { hint2.SetActive(true); }
    }

    public void HintRemove(int i)
    {
        if (i == 1)
        { hint1.SetActive(false); }
        if (i == 2)
        { hint2.SetActive(false); }
    }

}
