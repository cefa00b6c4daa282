using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A child's row in the main list or the parental centre, holding the child's profile.
/// </summary>
public class Childs : MonoBehaviour
{
    public string grusherId;
    public string grusherName;
    public string grusherSex = "男";
    /// <summary>
    /// The age field's text as typed (InputCheck_panel09 checks it as an age).
    /// </summary>
    public string grusherbirth;
    public int grusherage;
    public int grusherUseHand = 1;
    public int grusherHeadIndex;
    public string habitId;
    public string parentId;
    public int flowerCount;
    public int totalScore;
    public int gameCountALL;
    public int gameCountSBB;
    public int gameCountXYX;
    public int gameCountXSS;
    public int gameCountXLR;
    public int gameCountYYJ;
    public bool unlockXYX;
    /// <summary>
    /// Brushing times: slot → {hour, minute} (UserInfoManager.ReadBrushScheduleFromLocal).
    /// </summary>
    public Dictionary<int, int[]> BrushSchedule;

    /// <summary>
    /// The server's replies about a child: the new id (insert) and its brushing times
    /// ('@'-joined "H:M", selectChildsDefineTime).
    /// </summary>
    public class GrusherReply
    {
        public string t_grusher_id;
        public string t_define_time;
    }

    // Set by Client's socket threads; the request is sent on the main thread.
    private volatile bool selectDefineTime;

    private void Update()
    {
        if (selectDefineTime)
        {
            selectDefineTime = false;
            BackServer.GetInstance().BackMessageOnSelectDefineTime += GetDefineTime;
            BackServer.GetInstance().PostTo_SelectInfo("selectChildsDefineTime", "t_grusher_id|" + grusherId);
        }
    }

    /// <summary>
    /// 2: a row of the main list (avatar at child 3/2); 3: a row of the parental centre (avatar
    /// at child 2/2). The first Text shows the name. A row with an id is listed in Client for
    /// the server's "updateDefineTime" messages.
    /// </summary>
    public void SetUI(int ui)
    {
        Transform avatar = ui == 2 ? transform.GetChild(3).GetChild(2) : transform.GetChild(2).GetChild(2);
        avatar.GetComponent<Image>().sprite = UIManager.GetInstance().AvatarChoose[grusherHeadIndex];
        GetComponentInChildren<Text>(true).text = grusherName;
        Client client = Client.GetIntance();
        if (client != null && !string.IsNullOrEmpty(grusherId))
        {
            (ui == 2 ? client.childsListMain : client.childsListCenter)[grusherId] = this;
        }
    }

    /// <summary>
    /// The reply to inserting this child: keeps its id and stores the child under the keys that
    /// MainFrame.ReadLoacalChildsInfo reads back.
    /// </summary>
    public void GetInsertInfo(string message)
    {
        BackServer.GetInstance().GrusherInsertInfoEvent -= GetInsertInfo;
        grusherId = JsonMapper.ToObject<GrusherReply>(message).t_grusher_id;
        parentId = UserInfoManager.GetInstance().userId ?? string.Empty;
        int.TryParse(grusherbirth, out grusherage);
        string account = PlayerPrefs.GetString("LastAccount");
        string ids = PlayerPrefs.GetString(account + "Childs");
        PlayerPrefs.SetString(account + "Childs", ids == string.Empty ? grusherId : ids + "|" + grusherId);
        PlayerPrefs.SetString(grusherId + "Name", grusherName);
        PlayerPrefs.SetInt(grusherId + "Age", grusherage);
        PlayerPrefs.SetString(grusherId + "Sex", grusherSex);
        PlayerPrefs.SetInt(grusherId + "UseHand", grusherUseHand);
        PlayerPrefs.SetInt(grusherId + "ChildHeadIndex", grusherHeadIndex);
        PlayerPrefs.SetString(grusherId + "ParentID", parentId);
        SetUI(3);
    }

    /// <summary>
    /// Asks the server for this child's brushing times; safe from any thread.
    /// </summary>
    public void StartToSelectDefineTime()
    {
        selectDefineTime = true;
    }

    private void GetDefineTime(string message)
    {
        GrusherReply reply = JsonMapper.ToObject<GrusherReply>(message);
        if (reply.t_grusher_id != grusherId)
        {
            return;
        }
        BackServer.GetInstance().BackMessageOnSelectDefineTime -= GetDefineTime;
        PlayerPrefs.SetString(grusherId + "DefineTime", reply.t_define_time ?? string.Empty);
        UserInfoManager.GetInstance().ReadBrushScheduleFromLocal(this);
    }
}
