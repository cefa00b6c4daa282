using UnityEngine;
using UnityEngine.UI;
public class FristLogin : MonoBehaviour
{
/// <summary>
    /// 登录成功后显示出的界面数组
    /// </summary>
    public GameObject[] rects;
 
    /// <summary>
    /// 输入的账号
    /// </summary>
    public InputField InputPhone;
 
    /// <summary>
    /// 输入的密码
    /// </summary>
    public InputField InputPsd;
 

 
    /// <summary>
    /// Start is called just before any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
 
    }
 
    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
 
    }
 
    /// <summary>
    ///登录返回函数
    /// </summary>
    /// <param name="message"></param>
    public void GetMessageLogin(string message)
    {
        Debug.Log(message);
        // Only this exact server text counts as success; any other reply clears the password
        // field.
        if (message == "登陆成功！")
        {
            string InputPhoneText = InputPhone.text;
            // Status 1 means already logged in: the stored account is reused and the panels stay
            // unchanged.
            if (UserInfoManager.GetInstance().userStatus == 1)
            {
                InputPhoneText = UserInfoManager.GetInstance().userAccount;
                Debug.Log("LoginTest: GetMessageLogin()   account=" + InputPhoneText);
            }
            else
            {
                InputPhoneText = InputPhone.text;
                // Needs at least five panels; only index 4 stays visible.
                rects[0].SetActive(false);
                rects[1].SetActive(false);
                rects[2].SetActive(false);
                rects[3].SetActive(false);
                rects[4].SetActive(true);

            }
            string info = "t_user_account|" + InputPhoneText;
            BackServer.GetInstance().PostTo_SelectInfo("selectMyAccount", info);

            UserInfoManager.GetInstance().userStatus = 1; // 使玩家始终登录
            UserInfoManager.GetInstance().userAccount = InputPhoneText;
            PlayerPrefs.SetString("LastAccount", InputPhoneText);

            string password = InputPsd.GetComponent<InputField>().text;
            // Key is the account plus "Password", e.g. "138Password".
            PlayerPrefs.SetString(InputPhoneText + "Password", password);
        }
        else
        {
            InputPsd.text = string.Empty;
        }
        // Unsubscribes after any reply, so each login attempt must subscribe again.
        BackServer.GetInstance().LogBackEvent -= GetMessageLogin;
    }
}
