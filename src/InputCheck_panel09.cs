/*
 * Checks a child's age and name entered on a form and shows a failed check as a timed message box.
 * Each check reads its InputField, and on failure stores a TTABLE lookup in msg and raises
 * isError. OnGUI then draws the box each time it runs until frameCount reaches zero, then lowers
 * the flag and restores the count.
 */
using UnityEngine;
using UnityEngine.UI;
public class InputCheck_panel09 : MonoBehaviour
{
    public bool isError;
    private string msg=string.Empty; 
    /// <summary>
    /// Counts OnGUI calls, not frames. OnGUI can run several times per frame, so 200 calls can pass
    /// in fewer than 200 frames.
    /// </summary>
    private int frameCount = 200;
    private bool ischildname;
    private bool isAge;
    public GameObject GrusherName;
    public GameObject DateofBirth;
    public Texture2D boxbg;
    private void OnEnable()
    {
       
    }

    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnGUI()
    {
        if (isError)
        {
            // On a 1920x1080 screen the box sits at about (698, 360) and is 480x270.
            BoxGUI(msg, Screen.width / 2.75f, Screen.height / 3);
            frameCount--;
            if (frameCount == 0)
            {
                isError = false;
                frameCount = 200;
            }
        }

    }

    private void BoxGUI(string msg, float PosX, float PosY)
    {
        GUIStyle Style = new GUIStyle();
        Style.fontSize = 20;
        Style.normal.textColor = new Color(1, 1, 1);
        Style.normal.background = boxbg;
        Style.alignment = TextAnchor.MiddleCenter;
        GUI.Box(new Rect(PosX, PosY, Screen.width / 4, Screen.height / 4), msg, Style);
    }

    public void AgeInputCheck()
    {
        int age;
        // The field is reached by index: the parent's tenth child, then its fourth child, then
        // that child's first child. Text that fails to parse leaves age at 0, which the range
        // check below rejects.
        int.TryParse(transform.parent.GetChild(9).GetChild(3).GetChild(0).GetComponent<InputField>().text, out age);
        Debug.Log(age);
        // Only ages 1 to 29 pass.
        if (age < 30&&age > 0)
        {
            isAge = true;
        }
        else
        { msg = TTABLE.get("Age is not right!");
            isError = true;
            Debug.Log(age);
        }
    }

    public void ChildNameCheck()
    {
        string childname = GrusherName.GetComponent<InputField>().text;
        // The first character must be a Latin letter or an ideograph in U+4E00–U+9FA5. Letters,
        // digits or such ideographs may follow. "Tom2" matches, while "2Tom" and "" do not.
        string pattern = @"^[a-zA-Z\u4e00-\u9fa5][a-zA-Z0-9\u4e00-\u9fa5]*$";
        if (System.Text.RegularExpressions.Regex.IsMatch(childname, pattern))
        {
            ischildname = true;
        }
        else
        {
            // On a Japanese system a name that fails the pattern is still accepted, for example
            // one written in kana.
            if(Application.systemLanguage.ToString()=="Japanese")
            {
                ischildname = true;
                return;
            }
            msg = TTABLE.get("Name format is wrong!");
            isError = true;
            Debug.Log(childname);
        }
    }
}
