/*
 * Builds the on-screen list of children from data held in PlayerPrefs. Start asks
 * LoginTest.whatwedofirstlogin to pick the opening panel, and for a remembered account that calls
 * ReadLoacalChildsInfo. That method clears the list and reads "|"-separated child IDs stored under
 * the account plus "Childs". When online it uploads each child's queued events, then instantiates
 * one prefab per ID. SyncChildInfo copies the values stored under the child ID plus a suffix into
 * the prefab's Childs component and calls SetUI with a panel code. Every list is reached through
 * UIManager.rects indices and fixed child paths.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainFrame : MonoBehaviour
{
    public GameObject mainFrameChildPrefabs;
    public GameObject parentCenterChildPrefabs;

    public UIManager M_UI;
  
    public LoginTest loginT;
    private void Start()
    {
        loginT.whatwedofirstlogin();
        if(PlayerPrefs.GetString("childIdb47b0636-6bd9-49f8-8c18-bc881ec")=="  ")
        {
            Debug.Log("sdsdsdsds");
        }
        string jap = "新しいテキスト";
        Debug.Log(jap.Length+"jap");
        // Only runs when userStatus is 1, which GetMessageLogin sets after a successful login.
        if (UserInfoManager.GetInstance().userStatus == 1)
        {
            SyncMyInfo();
            InstantiateFriends();

        }

    }

    private void setGameSelectPanelPropertys()
    {
        // The guard keeps the keys from becoming bare suffixes such as "Gold". The values are
        // saved per ID, then written in order to the four labels under rects[16]'s thirteenth
        // child.
        if (SceneInfoSync.Instance.GrusherId != null && SceneInfoSync.Instance.GrusherId != string.Empty)
        {
            PlayerPrefs.SetInt(SceneInfoSync.Instance.GrusherId + "Gold", SceneInfoSync.Instance.Gold);
            PlayerPrefs.SetInt(SceneInfoSync.Instance.GrusherId + "SilverMedal", SceneInfoSync.Instance.SilverMedal);
            PlayerPrefs.SetInt(SceneInfoSync.Instance.GrusherId + "GoldMedal", SceneInfoSync.Instance.GoldMedal);
            PlayerPrefs.SetInt(SceneInfoSync.Instance.GrusherId + "Diamond", SceneInfoSync.Instance.Diamond);
            var Gold = SceneInfoSync.Instance.Gold.ToString();
            var SilverMedal = SceneInfoSync.Instance.SilverMedal.ToString();
            var GoldMedal = SceneInfoSync.Instance.GoldMedal.ToString();
            var Diamond = SceneInfoSync.Instance.Diamond.ToString();
            //gameselectpanel

            UIManager.GetInstance().rects[16].transform.GetChild(12).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = Gold;
            UIManager.GetInstance().rects[16].transform.GetChild(12).transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = SilverMedal;
            UIManager.GetInstance().rects[16].transform.GetChild(12).transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = GoldMedal;
            UIManager.GetInstance().rects[16].transform.GetChild(12).transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text = Diamond;

        }
    }

    private void Update()
    {

    }

    private void SyncMyInfo()
    {
        var lastAccount = PlayerPrefs.GetString("LastAccount", string.Empty);
       
       if(lastAccount==string.Empty)
        {
            return;
        }
    }

    private void InstantiateFriends()
    {
    }

    public void ReadLoacalChildsInfo()
    {
        // The loop starts at 1, so the first child of the list is kept.
        var childListTransform = UIManager.GetInstance().rects[5].transform.GetChild(2).GetChild(0);// 是玩家自己的親人 
        for (int i = 1; i < childListTransform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount and the indices stay
            // stable during this loop.
            Destroy(childListTransform.GetChild(i).gameObject);
        }

      
        var mainParentID = PlayerPrefs.GetString("LastAccount", string.Empty);
        
        if (mainParentID == string.Empty)
        {
            return;
        }
        var childIDs = PlayerPrefs.GetString(mainParentID + "Childs", string.Empty);
        Debug.Log("who the hell is that: " + childIDs);
        // Empty pieces are dropped, so "a||b|" yields "a" and "b".
        string[] ids = childIDs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var id in ids)
        {
            string cid = id;
            // Null, newline, carriage-return and tab characters are stripped, because the ID is
            // used as a key prefix below.
            cid = cid.Replace("\0", string.Empty);
            cid = cid.Replace("\n", string.Empty);
            cid = cid.Replace("\r", string.Empty);
            cid = cid.Replace("\t", string.Empty);
            // Queued events are sent only when the network is reachable. With an EventCount of 2,
            // Event1 and Event2 are posted and empty entries are skipped.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // once one 同期第一次　ネットまだ念によう　再ログインよう
                int count = PlayerPrefs.GetInt(cid + "EventCount", 0);
                if (count > 0)
                {
                    for (int i = 1; i <= count; i++) //iは1 だからチェックする
                    {
                        var info = PlayerPrefs.GetString(cid + "Event" + i, string.Empty);
                        if (info != string.Empty)
                        {
                            BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_event", info);
                        }
                    }
                }
                // Resetting the count stops the same stored entries from being read and sent on
                // the next call.
                PlayerPrefs.SetInt(cid + "EventCount", 0);

                // 最初の1回　ネットへのイベント回数

            }

            // Runs whether or not the device is online.
            InstantiateChildsMainFrame(cid);
        }
    }

    public void afterlogininitateprefab()
    {

    }

    private void InstantiateChildsMainFrame(string childId)
    {
        var childListTransform = UIManager.GetInstance().rects[5].transform.GetChild(2).GetChild(0);// 是玩家自己的親人 
        var child = Instantiate(mainFrameChildPrefabs, childListTransform);
        var childCount = childListTransform.childCount;
        // The name is "child" plus childCount − 1, so the first item after the kept child becomes
        // "child1". Objects still waiting to be destroyed in this frame are included in
        // childCount.
        child.transform.name = "child" + (childCount - 1);
        // Panel code 2 is used for the main-frame list and 3 for the parent-centre list.
        SyncChildInfo(child, childId, 2);

        Debug.Log(child.GetComponent<Childs>().grusherName);
        Debug.Log("avatatr index" + child.GetComponent<Childs>().grusherHeadIndex);
        var childDetail = child.GetComponent<Childs>();
        // 设置头像
        var  avatarIndex = PlayerPrefs.GetInt(childId + "ChildHeadIndex");
        Debug.Log(avatarIndex);
        // Only avatar indices 0 to 5 replace the sprite. Any other stored value keeps the prefab's
        // image.
        for (int i = 0; i < 6; i++)
        {
            if (avatarIndex == i)
            {
                child.transform.GetChild(3).GetChild(2).GetComponent<Image>().sprite = M_UI.AvatarChoose[i];
            }
        }
        // 读取日程
        UserInfoManager.GetInstance().ReadBrushScheduleFromLocal(childDetail);
    }

    /// <summary>
    /// 把parent的親child也添加прфабルに顯示
    /// </summary>
    /// <param name="childID"></param>
    private void InstantiateParentCenterChilds(string childID) 
    {
        var childCenterPos = new Vector3(-100, -100, -100);
        // The prefab is spawned off to the side and then parented and positioned below.
        var childGO = Instantiate(parentCenterChildPrefabs, childCenterPos, Quaternion.identity);// 初期位置 見えないところにする
        var childListTransform = UIManager.GetInstance().rects[4].transform.GetChild(6).GetChild(0);// 是玩家自己的親人 
        var number = childListTransform.childCount;
        childGO.transform.parent = childListTransform;
        childGO.transform.localScale = new Vector3(2, 2, 1);
        // Rows stack downward. With two existing rows 100 units tall, the new one is placed at y =
        // −200.
        var y = -number * childGO.GetComponent<RectTransform>().rect.height;
        childGO.transform.localPosition = new Vector3(0, y, 0);
        // The name is "child" plus the row count plus 2, so the first row becomes "child2".
        childGO.transform.name = "child" + (number + 2);
        SyncChildInfo(childGO, childID, 3);
        var childDetail = childGO.GetComponent<Childs>();
        UserInfoManager.GetInstance().ReadBrushScheduleFromLocal(childDetail);

    }

    /// <summary>
    /// Each value is read from the key childId plus a suffix. When a key is missing the defaults
    /// apply: hand 1, sex "男", empty strings and zero counts. SetUI(ui) runs last, after every
    /// field is filled.
    /// </summary>
    private void SyncChildInfo(GameObject child, string childId, int ui)
    {
        var childDetail = child.GetComponent<Childs>();
        childDetail.grusherId = childId;
        childDetail.grusherUseHand = PlayerPrefs.GetInt(childId + "UseHand",1);
        childDetail.grusherName = PlayerPrefs.GetString(childId + "Name", string.Empty);
        childDetail.grusherage = PlayerPrefs.GetInt(childId + "Age", 0);
        childDetail.grusherSex = PlayerPrefs.GetString(childId + "Sex", "男");
        childDetail.grusherHeadIndex = PlayerPrefs.GetInt(childId + "ChildHeadIndex", 0);
        childDetail.habitId = PlayerPrefs.GetString(childId + "HabitID", string.Empty);
        childDetail.parentId = PlayerPrefs.GetString(childId + "ParentID", string.Empty);
        childDetail.flowerCount = PlayerPrefs.GetInt(childId + "FlowerCount", 0);
        childDetail.gameCountALL = PlayerPrefs.GetInt(childId + "CountALL", 0);
        childDetail.gameCountSBB = PlayerPrefs.GetInt(childId + "CountSBB", 0);
        childDetail.gameCountXYX = PlayerPrefs.GetInt(childId + "CountXYX", 0);
        childDetail.gameCountXSS = PlayerPrefs.GetInt(childId + "CountXSS", 0);
        childDetail.gameCountXLR = PlayerPrefs.GetInt(childId + "CountXLR", 0);
        childDetail.gameCountYYJ = PlayerPrefs.GetInt(childId + "CountYYJ", 0);
        childDetail.totalScore = PlayerPrefs.GetInt(childId + "TotalScore", 0);
        childDetail.SetUI(ui);
    }
}
