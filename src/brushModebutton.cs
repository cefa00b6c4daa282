/*
 * Copies the chosen brushing time and mode into the labels and image when quitbrushmode is called.
 * Mode labels default to English, and Start replaces them with Chinese ones when the system
 * language is Chinese.
 */
using UnityEngine;
using UnityEngine.UI;
public class brushModebutton : MonoBehaviour
{

    public Sprite[] allmodesprite;
    public Text modestext;
    public Text brushTime;
    private string[] allmodestring = new string[4] { "Clean", "Sensitive", "White", "Polish"};
    
    public Toggle[] timetoggle;
    public Toggle[] modetoggle;
    public Image mode_ima;
    void Start()
    {
        if (Application.systemLanguage.ToString() == "ChineseSimplified" || Application.systemLanguage.ToString() == "Chinese")
        {
            allmodestring = new string[4] { "清洁", "敏感", "美白", "抛光" };
        }
    }


    public void quitbrushmode()
    {
        foreach (Toggle item in timetoggle)
        {
            if (item.isOn)
            {
                // brushTime shows the GameObject name of the toggle that is on, so the toggle
                // names are the displayed text.
                brushTime.text = item.name;
            }
        }
        for (int i = 0; i < modetoggle.Length; i++)
        {
            // modetoggle[i] is shown with allmodestring[i] and allmodesprite[i], so all three must
            // keep the same order; there are four labels.
            if (modetoggle[i].isOn)
            {
                modestext.text = allmodestring[i];
                mode_ima.sprite = allmodesprite[i];
            }
        }
    }
}
