using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The logged-in parent, kept for every scene: account, status (0 guest, 1 logged in), name,
/// friends ('@'-joined lists) and the selected child.
/// </summary>
public class UserInfoManager : MonoBehaviour
{
    private static UserInfoManager _myInfo;

    public string userId;
    public string userAccount;
    public int userStatus;
    public string UserName;
    public int GamePlayed;
    public GameState gameState;
    public string friendsInfo;
    public string parentFriendsName;
    public string ParentFriendLisetIds;

    /// <summary>
    /// The password kept on the device for this account by the login (LoginTest, FristLogin).
    /// </summary>
    public string userPassward
    {
        get { return PlayerPrefs.GetString(userAccount + "Password"); }
    }

    /// <summary>
    /// The selected child's id: the one held by SceneInfoSync.
    /// </summary>
    public string Grush_ID
    {
        get { return SceneInfoSync.Instance.GrusherId; }
        set { SceneInfoSync.Instance.GrusherId = value; }
    }

    /// <summary>
    /// The selectMyAccount reply: the parent's row.
    /// </summary>
    public class AccountInfo
    {
        public string t_parent_id;
        public string t_parent_name;
    }

    private void Awake()
    {
        if (_myInfo == null)
        {
            _myInfo = this;
        }
    }

    private void Start()
    {
        BackServer.GetInstance().OnSelectUserInfoBackEvent += GetMyAccountInfo;
    }

    public static UserInfoManager GetInstance()
    {
        return _myInfo;
    }

    public void GetMyAccountInfo(string message)
    {
        AccountInfo info = JsonMapper.ToObject<AccountInfo>(message);
        userId = info.t_parent_id;
        UserName = info.t_parent_name;
    }

    /// <summary>
    /// Fills the child's BrushSchedule (slot → {hour, minute}) from the times stored under
    /// "<childId>DefineTime" ('@'-joined "H:M"). The dictionary is refilled in place, so a copy
    /// of the reference (SceneInfoSync.BrushSchedule) sees the new times.
    /// </summary>
    public void ReadBrushScheduleFromLocal(Childs child)
    {
        if (child.BrushSchedule == null)
        {
            child.BrushSchedule = new Dictionary<int, int[]>();
        }
        child.BrushSchedule.Clear();
        foreach (string time in PlayerPrefs.GetString(child.grusherId + "DefineTime").Split('@'))
        {
            string[] hm = time.Split(':');
            int hour, minute;
            if (hm.Length == 2 && int.TryParse(hm[0], out hour) && int.TryParse(hm[1], out minute))
            {
                child.BrushSchedule[child.BrushSchedule.Count] = new int[] { hour, minute };
            }
        }
    }
}
