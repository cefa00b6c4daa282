/*
 * Runs the shop panel for one selected user. SetValueToShop stores the user's name, age and avatar
 * and asks the server for their shop data. The reply arrives through the OnSelectGoldInfo event in
 * GetUserGold, which parses it into GoldInfo and copies it onto the singleton. Gold, owned
 * toothbrushes and owned avatars are kept as strings and shown by switching child markers on the
 * UIManager item lists. ClosePanel posts the four values back with updateShopGold and returns the
 * item bar to its toothbrush page.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

[System.Serializable]
public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// Awake stores the first instance that wakes here, and later instances never replace it;
    /// GetInstance returns it.
    /// </summary>
    static ShopItem _ShopItem;

    public string Grushername = string.Empty;

    public int GrusherAge,GrusherAvatar;

    void Awake()
    {
        if (_ShopItem == null)
        {
            _ShopItem = this;
        }
    }

    private void OnEnable()
    {
    }

    void Start()
    {
        // Start subscribes and this class never unsubscribes, so every reply raised through this
        // event reaches GetUserGold.
        BackServer.GetInstance().OnSelectGoldInfo += GetUserGold;
    }

    /// <summary>
     /// 存储点击的数据
     /// </summary>
     /// <param name="child"></param>
    public void SetValueToShop(Childs child)
    {
        t_GrushId = child.grusherId;
        this.Grushername = child.grusherName;
        this.GrusherAge = child.grusherage;
        this.GrusherAvatar = child.grusherHeadIndex;
        // The request body is one name|value pair, and the reply comes back through
        // OnSelectGoldInfo to GetUserGold.
        BackServer.GetInstance().PostTo_SelectInfo("selectShopInfo", "t_grusher_id|" + t_GrushId);
    }
    public static ShopItem GetInstance() { return _ShopItem; }
    public class GoldInfo
    {
        public string t_grusher_id;
        public string grusher_gold;
        public string t_toothbrush;
        public string t_gameavatar;
        /// <summary>
        /// Writes onto the singleton rather than onto the ShopItem that parsed the message, so the
        /// values end up on whichever instance GetInstance returns.
        /// </summary>
        public void SetValue()
        {
            ShopItem.GetInstance().t_GrushId = t_grusher_id;
            ShopItem.GetInstance().t_UserGold = grusher_gold;
            ShopItem.GetInstance().t_Toothbrush = t_toothbrush;
            ShopItem.GetInstance().t_Avatar = t_gameavatar;
            try
            {
            }catch(Exception)
            {
                Debug.Log("GoldDataError!");
            }
            
        }
    }

    public string t_GrushId = string.Empty;
    public string t_UserGold = string.Empty;
    public string t_Toothbrush = string.Empty;
    public string t_Avatar = string.Empty;
    public bool isError;
    public bool issucced;

    public void GetUserGold(string message)//获取用户数据
    {
        // When _fromMain is set, the reply is only parsed and stored; otherwise it also refreshes
        // the shop panel.
        if(_fromMain == false)
        { 
        Debug.Log("getusergold" + message);
        GoldInfo info = JsonMapper.ToObject<GoldInfo>(message);
        info.SetValue();
            Debug.Log("tootbrush" + t_Toothbrush + "!");
        Debug.Log("shopitem" + GetInstance().t_UserGold);
        //check the state of toothbrush and avatar
        if (t_Toothbrush != null && t_Toothbrush != string.Empty)
        {
            // Owned items are stored as indexes joined by '-', and the loop stops before the last
            // piece. For "0-2-", Split gives "0", "2" and "", so indexes 0 and 2 are marked and
            // the trailing empty piece is skipped. Each piece must parse as an int within
            // itemsBrush.
            string[] toolState = GetInstance().t_Toothbrush.Split('-');
            //show the bought brush
            for (int k = 0; k < toolState.Length-1; k++)
            {
                    UIManager.GetInstance().itemsBrush[int.Parse(toolState[k])].transform.GetChild(6).gameObject.SetActive(true);
            }
        }

        if(t_Avatar != null && t_Avatar != string.Empty )
        {
            string[] heroState = GetInstance().t_Avatar.Split('-');
            for(int j = 0; j < heroState.Length - 1; j++)
            {
                    UIManager.GetInstance().itemsHero[int.Parse(heroState[j])].transform.GetChild(6).gameObject.SetActive(true);
            }
        }
        // Fills the profile area of rects[13] with name, age, avatar sprite and gold;
        // GrusherAvatar must be a valid index into AvatarChoose.
        UIManager.GetInstance().rects[13].transform.GetChild(10).GetChild(2).GetComponent<Text>().text = Grushername;
        UIManager.GetInstance().rects[13].transform.GetChild(10).GetChild(4).GetComponent<Text>().text = GrusherAge.ToString();
        UIManager.GetInstance().rects[13].transform.GetChild(5).GetComponent<Image>().sprite = UIManager.GetInstance().AvatarChoose[GrusherAvatar];
        UIManager.GetInstance().rects[13].transform.GetChild(8).GetChild(3).GetComponent<Text>().text = t_UserGold;
            //close the win
        UIManager.GetInstance().rects[12].gameObject.SetActive(false);
            
            }
            else
        { GoldInfo info = JsonMapper.ToObject<GoldInfo>(message);
          info.SetValue();
       }  
    }

    public void ClosePanel()//点击关闭按钮时触发
    {
        //clear brush
        for (int i=0;i< UIManager.GetInstance().itemsBrush.Length;i++)
        {  //make it off
                // Every owned marker is switched off, so the next user's data starts from a blank
                // list.
                UIManager.GetInstance().itemsBrush[i].transform.GetChild(6).gameObject.SetActive(false);
        }
        //clear avatar
        for (int k=0;k< UIManager.GetInstance().itemsHero.Length;k++)
        {//make it off
                UIManager.GetInstance().itemsHero[k].transform.GetChild(6).gameObject.SetActive(false);
        }
        //if haven't update,then update them here
        
        string keys = "t_grusher_id|"+GetInstance().t_GrushId+",grusher_gold|"+GetInstance().t_UserGold+",t_toothbrush|"+t_Toothbrush+",t_gameavatar|"+t_Avatar;
        Debug.Log(keys);
        // The keys string joins four name|value pairs with commas, and each stored string is sent
        // as it is, so an empty item list posts an empty value.
        BackServer.GetInstance().PostToServer_Update("updateShopGold", keys);
        UIManager.GetInstance().rects[12].gameObject.SetActive(true);
        UIManager.GetInstance().rects[11].gameObject.SetActive(false);
        UIManager.GetInstance().rects[9].gameObject.SetActive(false);
        //set the main title

        UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
        UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
        // Leaves the bar on the toothbrush page, the same state the else branch of ChangeItemPage
        // sets.
        UIManager.GetInstance().PageButton[0].interactable = false;
        UIManager.GetInstance().PageButton[1].interactable = true;
        UIManager.GetInstance().itembar.transform.parent.GetChild(7).GetChild(0).GetComponent<Text>().text = "ToothBrush";
    }

    //switch the pages of item(Item page state is split from shopitem when setting shop)
    public void ChangeItemPage(int i)
    {   //toothbrush to hero
        // Only 1 switches to the hero page; any other value shows the toothbrush page.
        if(i==1)
        {
            UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);

            UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
            UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
            UIManager.GetInstance().PageButton[1].interactable = false;
            UIManager.GetInstance().PageButton[0].interactable = true;
            UIManager.GetInstance().itembar.transform.parent.GetChild(7).GetChild(0).GetComponent<Text>().text = "Hero";
        }
        //hero to toothbrush
        else
        {
            UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);

            UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
            UIManager.GetInstance().itembar.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);

            UIManager.GetInstance().PageButton[0].interactable = false;
            UIManager.GetInstance().PageButton[1].interactable = true;
            UIManager.GetInstance().itembar.transform.parent.GetChild(7).GetChild(0).GetComponent<Text>().text = "ToothBrush";
        }
    }

    

    public bool _fromMain;
    /// <summary>
    /// Counts OnGUI calls, not rendered frames, and both message boxes share it. The first box
    /// lasts 200 calls; after that the counter is reset to 300 when an error box ends and to 1100
    /// when a success box ends, so the next box's length depends on which one ended last.
    /// </summary>
    int frameCount = 200;
    public Texture2D boxbg;
    public string msg = string.Empty,succedmsg = string.Empty;
    private void OnGUI()
    {
        if (isError == true)
        {
            BoxGUI(msg, Screen.width / 4, Screen.height / 4);
            frameCount -= 1;
            if (frameCount == 0)
            {
                isError = false;
                frameCount = 300;
            }
        }
        if (issucced == true)
        {
            BoxGUI(succedmsg, Screen.width / 4, Screen.height / 4);
            frameCount -= 1;
            if (frameCount == 0)
            {
                issucced = false;
                frameCount = 1100;
            }
        }
    }
    /// <summary>
    /// Draws a box half the screen's size at the given offset. On a 1920x1080 screen, the
    /// quarter-screen offsets passed from OnGUI put it at 480,270 with a size of 960x540, which
    /// centres it.
    /// </summary>
    private void BoxGUI(string msg, int PosX, int PosY)
    {
        GUIStyle msgstyle = new GUIStyle();
        msgstyle.fontSize = 22;
        msgstyle.normal.textColor = new Color(1, 1, 1);
        msgstyle.normal.background = boxbg;
        msgstyle.alignment = TextAnchor.MiddleCenter;
        GUI.Box(new Rect(PosX, PosY, Screen.width / 2, Screen.height / 2), msg, msgstyle);
    }
}
