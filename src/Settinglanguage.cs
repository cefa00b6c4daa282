/*
 * Sets the settings page labels from the device's system language. Each OnGUI call writes Chinese
 * text on Chinese or simplified Chinese systems and English text on English systems, and leaves
 * the labels unchanged for any other language. OnGUI can run several times per frame, so the texts
 * are written again on every call rather than once.
 */
using Ricimi;
using UnityEngine;
using UnityEngine.UI;
public class Settinglanguage : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public Text Set_Title;
    public Text Set_option1;
    public Text Set_option2;
    public Text Set_ex1;
    public Text Set_ex2;
    public Text Set_back;
    void OnGUI()
    { // 语言
        // The system language is compared by its enum name, so both ChineseSimplified and plain
        // Chinese get the same set of Chinese strings.
        if (Application.systemLanguage.ToString() == "ChineseSimplified" || Application.systemLanguage.ToString() == "Chinese")
        {
            // Each label is null-checked, so a scene can leave any of the six Text fields
            // unassigned without an exception.
            if (Set_Title != null)
            {
                Set_Title.text = "设置";
            }
            if (Set_option1 != null)
            {
                Set_option1.text = "角度检测";
            }
            if (Set_option2 != null)
            {
                Set_option2.text = "水平检测";
            }
            if (Set_ex1 != null)
            {
                Set_ex1.text = "牙刷头与牙龈成45度角时，刷牙效果最佳（巴氏刷牙法）";
            }

            if (Set_ex2 != null)
            {
                Set_ex2.text = "检测球位于圆圈中间时，刷牙效果最佳";
            }

            if (Set_back != null)
            {
                Set_back.text = "返回";
            }
        }
        else
        {
            // A language that is neither Chinese nor English matches no branch, so the labels keep
            // whatever text they already had.
            if (Application.systemLanguage.ToString() == "English")
            {
                if (Set_Title != null)
                {
                    Set_Title.text = "Settings";
                }
                if (Set_option1 != null)
                {
                    Set_option1.text = "Gumline Angle Indicator: ";
                }
                if (Set_option2 != null)
                {
                    Set_option2.text = "Target Mode";
                }
                if (Set_ex1 != null)
                {
                    Set_ex1.text = "You will get the best brushing experience when bar in game becomes green!（Bass Method of Brushing）";
                }

                if (Set_ex2 != null)
                {
                    Set_ex2.text = "You will get the best brushing experience when red ball in at the middle of target!";
                }

                if (Set_back != null)
                {
                    Set_back.text = "Back";
                }

            }
        }
    }
}
