/*
 * Switches a statistics view between four tabs (day, week, month, temp): each button handler
 * highlights its own button label and indicator image, dims the other three, and shows only its
 * matching data panel. Start caches each button's label and indicator from the button's children
 * and fills the month header with the current year-month and its day count. The handlers rely on
 * Start having run first, since they use those cached references.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class SeeDataButton : MonoBehaviour
{
    
    /// <summary>
    /// Inspector-assigned buttons; each is expected to have its label Text as child 0 and its
    /// indicator image as child 1.
    /// </summary>
    public Button daybutton;
    public Button weekbutton;
    public Button monthbutton;
    public Button tempbutton;
    /// <summary>
    /// Content panels, of which each handler leaves exactly one active.
    /// </summary>
    public GameObject daydata;
    public GameObject weekdata;
    public GameObject monthdata;
    public GameObject tempdata;

    //TEXT
    Text daytext;
    Text weektext;
    Text monthtext;
    Text temptext;
    //IMAGE
    GameObject dayimg;
    GameObject weekimg;
    GameObject monthimg;
    GameObject tempimg;
    public Text Monthtit_text;
    public Text Monthday_text;
    private void Start()
    {
        //TEXT
        daytext = daybutton.transform.GetChild(0).GetComponent<Text>();
        weektext = weekbutton.transform.GetChild(0).GetComponent<Text>();
        monthtext = monthbutton.transform.GetChild(0).GetComponent<Text>();
        temptext = tempbutton.transform.GetChild(0).GetComponent<Text>();
        //IMAGE
        dayimg = daybutton.transform.GetChild(1).gameObject;
        weekimg = weekbutton.transform.GetChild(1).gameObject;
        monthimg = monthbutton.transform.GetChild(1).gameObject;
        tempimg = tempbutton.transform.GetChild(1).gameObject;
        //Date
        Monthtit_text.text = DateTime.Now.ToString("yyyy-MM");
        // Number of days in the current month: step back to the 1st, add a month, step back a day,
        // then take the day. On 15 March this gives 1 March, then 1 April, then 31 March, so 31.
        Monthday_text.text = DateTime.Now.AddDays(1 - DateTime.Now.Day).AddMonths(1).AddDays(-1).Day.ToString();
    }
    /// <summary>
    /// Selects the day tab: the unselected labels become grey (98,98,98) at size 70, the selected
    /// label becomes blue (80,190,221) at size 90, and only the day indicator and day panel stay
    /// active. The other three handlers repeat this pattern for their own tab.
    /// </summary>
    public void daybutt()
    {
        weekimg.SetActive(false);
        monthimg.SetActive(false);
        tempimg.SetActive(false);
        weektext.color = new Color32(98, 98, 98, 255);
        monthtext.color = new Color32(98, 98, 98, 255);
        temptext.color = new Color32(98, 98, 98, 255);
        weektext.fontSize = 70;
        monthtext.fontSize = 70;
        temptext.fontSize = 70;
        daytext.fontSize = 90;
        daytext.color = new Color32(80,190,221,255);
        dayimg.SetActive(true);
        weekdata.SetActive(false);
        tempdata.SetActive(false);
        monthdata.SetActive(false);
        daydata.SetActive(true);
    }
    public void weekbutt()
    {

        dayimg.SetActive(false);
        monthimg.SetActive(false);
        tempimg.SetActive(false);
        daytext.color = new Color32(98, 98, 98, 255);
        monthtext.color = new Color32(98, 98, 98, 255);
        temptext.color = new Color32(98, 98, 98, 255);
        daytext.fontSize = 70;
        monthtext.fontSize = 70;
        temptext.fontSize = 70;
        weektext.fontSize = 90;
        weektext.color = new Color32(80, 190, 221, 255);
        weekimg.SetActive(true);
        weekdata.SetActive(true);
        monthdata.SetActive(false);
        daydata.SetActive(false);
        tempdata.SetActive(false);
    }
    public void monthbutt()
    {

        weekimg.SetActive(false);
        dayimg.SetActive(false);
        tempimg.SetActive(false);
        weektext.color = new Color32(98, 98, 98, 255);
        daytext.color = new Color32(98, 98, 98, 255);
        temptext.color = new Color32(98, 98, 98, 255);
        weektext.fontSize = 70;
        daytext.fontSize = 70;
        temptext.fontSize = 70;
        monthtext.fontSize = 90;
        monthtext.color = new Color32(80, 190, 221, 255);
        monthimg.SetActive(true);
        weekdata.SetActive(false);
        monthdata.SetActive(true);
        daydata.SetActive(false);
        tempdata.SetActive(false);
    }
    public void tempbutt()
    {
        
        weekimg.SetActive(false);
        dayimg.SetActive(false);
        monthimg.SetActive(false);
        weektext.color = new Color32(98, 98, 98, 255);
        daytext.color = new Color32(98, 98, 98, 255);
        monthtext.color = new Color32(98, 98, 98, 255);
        weektext.fontSize = 70;
        daytext.fontSize = 70;
        monthtext.fontSize = 70;
        temptext.fontSize = 90;
        temptext.color = new Color32(80, 190, 221, 255);
        tempimg.SetActive(true);
        weekdata.SetActive(false);
        monthdata.SetActive(false);
        tempdata.SetActive(true);
        daydata.SetActive(false);
    }
}
