/*
 * Runs the login panel. It fills the fields from remembered credentials, checks the password
 * format, sends a login check through BackServer and handles the reply. LogIn subscribes
 * GetMessageLogin to LogBackEvent before posting, and the handler removes itself on both outcomes.
 * On success the handler stores the account under "LastAccount" and the password under the account
 * plus "Password" in PlayerPrefs. remembermeornot and whatwedofirstlogin later read these keys
 * back. Error and success text is drawn by OnGUI for a countdown of calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LoginTest : MonoBehaviour {
    public MainFrame Main;
    /// <summary>
    /// 登录成功后显示出的界面数组
    /// </summary>
    public GameObject[] rects;
    public InputField textfield;
    /// <summary>
    /// 输入的账号
    /// </summary>
    public InputField InputPhone;
 
    /// <summary>
    /// 输入的密码
    /// </summary>
    public InputField InputPsd;
 
    private bool isError;

    /// <summary>
    /// Set in Awake. GetInstance returns null until an instance has woken.
    /// </summary>
    private static LoginTest _myLogin;
    public Toggle remember;

    /// <summary>
    /// Set from outside this class. While it is true, OnGUI shows succedmsg.
    /// </summary>
    public bool issucced;

    public Texture2D boxbg;
    private string msg=string.Empty;

    /// <summary>
    /// One countdown shared by the error box and the success box.
    /// </summary>
    private int frameCount=200;
    public string succedmsg = string.Empty;
    // Use this for initialization

    void Start () {

    }

    private void OnEnable()
    {
        // Runs on every enable, so reopening the panel refills or clears the fields according to
        // the toggle.
        remembermeornot();
    }

    private void Awake()
    {
        _myLogin = this;
        InputPhone.keyboardType = TouchScreenKeyboardType.NumberPad;
    }
    // Update is called once per frame
    void Update () {

    }

    public void whatwedofirstlogin()
    {
       
        // GetString returns an empty string for a missing key. A missing account therefore looks
        // up the key "Password" alone.
        var lastAccount = PlayerPrefs.GetString("LastAccount");
        var password = PlayerPrefs.GetString(lastAccount + "Password");

        Debug.Log("lastAccount: " + lastAccount);
        Debug.Log("password set: " + (password != string.Empty));

        // With no saved account or password, rects[0] is shown. Otherwise rects[4] is shown and
        // MainFrame rebuilds the child list from local data.
        if (lastAccount == string.Empty || password == string.Empty)
        {
            rects[0].SetActive(true);
            rects[1].SetActive(false);

           
          
           

        }
        else
        {
            rects[4].SetActive(true);
            rects[4].transform.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
            Main.ReadLoacalChildsInfo();
        }
       

    }

    public void remembermeornot()
    {
      if(remember.isOn==true)
        {
            InputPhone.text = PlayerPrefs.GetString("LastAccount");
            // Passwords are keyed by account plus "Password", so account "abc" reads
            // "abcPassword".
            InputPsd.text = PlayerPrefs.GetString(PlayerPrefs.GetString("LastAccount")+"Password");
        }
      else
        {
            InputPhone.text = string.Empty;
            InputPsd.text = string.Empty;
        }
    }

    public static LoginTest GetInstance()
    {
        return _myLogin;
    }

    public void UpdateUserName()
    {
        string UserName = textfield.text;
        UserInfoManager.GetInstance().UserName = UserName;
        // The update string is a comma-separated list of "field|value" pairs, here account then
        // name.
        string update = "t_user_account|" + UserInfoManager.GetInstance().userAccount + ",t_parent_name|" + UserName;
        BackServer.GetInstance().PostToServer_Update("updateUserName", update);
    }
    public void GoBackToPlaySession()
    {
        SceneManager.LoadScene(Ricimi.ChangeScene.gameName);
    }
    public void CheckPhonenum()
    {
        string inputphone = InputPhone.text;
        // The pattern is unanchored, so it matches anywhere in the text. It accepts 13x, 145/147,
        // 15x except 154, 176–178 or 18x followed by eight digits, or 1700/1705/1709 followed by
        // seven digits. A match is only logged.
        string pattern = @"(13\d|14[57]|15[^4,\D]|17[678]|18\d)\d{8}|170[059]\d{7}";
        if (System.Text.RegularExpressions.Regex.IsMatch(inputphone,pattern))
        { 
            Debug.Log(inputphone);

        }
    }


    public void Checkpsd()
    {
        string inputpsd = InputPsd.text;
        // The password needs 6 to 20 letters or digits and may not be all digits or all letters.
        // "abc123" passes and "123456" fails.
        string pattern =  @"^(?![0-9]+$)(?![a-zA-Z]+$)[0-9A-Za-z]{6,20}$";
        if (System.Text.RegularExpressions.Regex.IsMatch(inputpsd, pattern))
        {
            Debug.Log("password format ok");
           
        }
        else
        {
            msg = TTABLE.get("Password format is wrong!");
            isError = true;

        }

    }
    private void OnGUI()
    {
        if (isError)
        {
            BoxGUI(msg, Screen.width/4, Screen.height/4);
            frameCount--;
            if(frameCount == 0)
            {
                isError = false;
                // The count is reset to 300 here and to 1100 below. Because both boxes share it, a
                // box's length depends on which box finished last, and the first box lasts 200
                // calls.
                frameCount = 300;
            }
        }
        if(issucced)
        {
            BoxGUI(succedmsg, Screen.width / 4, Screen.height / 4);
            frameCount--;
            if (frameCount == 0)
            {
                issucced = false;
                frameCount = 1100;
            }
        }
    }

    /// <summary>
    /// A half-screen box at quarter offsets is centred on screen.
    /// </summary>
    private void BoxGUI(string msg, int PosX, int PosY)
    {
        GUIStyle Style = new GUIStyle();
        Style.fontSize = 18;
        Style.normal.textColor = new Color(1, 1, 1);
        Style.normal.background = boxbg;
        Style.alignment = TextAnchor.MiddleCenter;
        GUI.Box(new Rect(PosX, PosY, Screen.width/2, Screen.height / 2), msg, Style);
    }
    public void LogIn()
    {
       string password=null;
       string phonenumber = null;
       
        Debug.Log("LoginTest.Login(): UserStatus = " + UserInfoManager.GetInstance().userStatus);
        // When the user is already logged in, the stored account and password are sent and the
        // input fields are ignored.
        if (UserInfoManager.GetInstance().userStatus == 1)
        {
            phonenumber = UserInfoManager.GetInstance().userAccount;
            password = UserInfoManager.GetInstance().userPassward;
         
        } 
        else
        {
            password = InputPsd.text;
            phonenumber = InputPhone.text;
            
        }
        
      
        string info = "t_user_account|" + phonenumber + ",t_user_password|"+ password;
        Debug.Log("t_user_account|" + phonenumber);
        // The handler is subscribed before posting so that the reply has a listener when it
        // arrives.
        BackServer.GetInstance().LogBackEvent += GetMessageLogin;
        BackServer.GetInstance().PostTo_CheckInfo("loginCheck", info);
    }
    /// <summary>
    ///登录返回函数
    /// </summary>
    /// <param name="message"></param>
    public void GetMessageLogin(string message)
    {
        Debug.Log(message);
        // Success is an exact string match on the server's reply.
        if (message == "登陆成功！")
        {
            string InputPhoneText = InputPhone.text;
            if (UserInfoManager.GetInstance().userStatus == 1)
            {
                InputPhoneText = UserInfoManager.GetInstance().userAccount;
                // Copying the stored password into the field makes the password saved below the
                // stored one rather than whatever was typed.
                InputPsd.text = UserInfoManager.GetInstance().userPassward;
                Debug.Log("LoginTest: GetMessageLogin()   account=" + InputPhoneText);
            }
            else {
                InputPhoneText = InputPhone.text;
                
                // Hides the login-related panels and shows rects[5], which holds the child list
                // MainFrame fills. Every index used here must exist in rects.
                rects[0].SetActive(false);
                rects[3].SetActive(false);
                rects[6].SetActive(false);
                rects[7].SetActive(false);
                rects[8].SetActive(false);
                rects[9].SetActive(false);
                rects[5].SetActive(true);

            }
            string info = "t_user_account|" + InputPhoneText;
            BackServer.GetInstance().PostTo_SelectInfo("selectMyAccount", info);

            UserInfoManager.GetInstance().userStatus = 1; // 使玩家始终登录
            UserInfoManager.GetInstance().userAccount = InputPhoneText;
            PlayerPrefs.SetString("LastAccount", InputPhoneText);

            // Saved under the same account-plus-"Password" key that remembermeornot and
            // whatwedofirstlogin read.
            string password = InputPsd.GetComponent<InputField>().text;
            PlayerPrefs.SetString(InputPhoneText+"Password", password);
        }
        else
        {
            // A failed login clears only the password field and shows the error box.
            InputPsd.text = string.Empty;
            msg = TTABLE.get("Password is wrong");
            isError = true;
        }
        // Runs on both branches, so the next LogIn call starts with a single subscription.
        BackServer.GetInstance().LogBackEvent -= GetMessageLogin;
    }
}
