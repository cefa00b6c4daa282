/*
 * Builds a new child entry from the parent-control form. InstantiatePrefab runs SetPropreity,
 * which clones GrusherPrefab into a fixed container under UIManager rects[4] and copies the typed
 * name and birthday from the form. It reads gender and handedness from which toggle button is
 * disabled, then clears the form and resets the toggles. When userStatus is 1, it posts the child
 * through InsertToServer, and finally switches from panel 3 to panel 4. GetIndexofAvatar should be
 * called before this, because the stored Avatarindex becomes the child's head index.
 */
using UnityEngine;
using UnityEngine.UI;

public class Parentcontrol : MonoBehaviour
{
    /// <summary>
    /// 家长控制出来的家长输入的孩子信息
    /// </summary>
    public GameObject prefab;
    /// <summary>
    /// 孩子人物图像
    /// </summary>
    public GameObject GrusherPrefab;
    /// <summary>
    /// 家长控制界面计数
    /// </summary>
    public GameObject[] AddSession;
    /// <summary>
    /// 选择的头像图片的下标
    /// </summary>
    public int Avatarindex;

    /// <summary>
    ///  实例化孩子人物信息预制体，并为铅笔图片添加点击事件
    /// </summary>  
    public void InstantiatePrefab()
    {
        SetPropreity();
    }

    /// <summary>
    ///把数据添加到服务器
    /// </summary>
    private void InsertToServer(Childs childs)
    {
        Debug.Log("parentcontrol de userid: " + childs.grusherSex);
        // The row is sent as comma-separated "column|value" pairs, the typed name and birthday passed
        // apart as data. A new child starts with 20 flowers and zero points, game counts, coins,
        // medals and diamonds.
        string data = "t_grusher_type|0,t_grusher_parent_id|" + UserInfoManager.GetInstance().userId
                        + ",t_grusher_gender|" + childs.grusherSex
                         + ",t_grusher_flower|20,t_total_point|0,t_count_sbb|0,t_count_xyx|0,t_count_all|0,t_use_hand_habit|" + childs.grusherUseHand
                        + ",t_grusher_headindex|" + childs.grusherHeadIndex + ",t_grusher_gold|0,t_grusher_silvermedal|0,t_grusher_goldmedal|0,t_grusher_diamond|0" ;
        
        // The child goes into table t_grusher_info, with name and birthday as two extra
        // column/value pairs.
        BackServer.GetInstance().PostToServer_Insert("t_grusher_info", data, "t_grusher_name", childs.grusherName, "t_grusher_birthday", childs.grusherbirth);
    }

    /// <summary>
    /// 获取选中头像的下标
    /// </summary>
    public void GetIndexofAvatar(int x)
    {
        // The value stays until the next pick and is reused by every later child, since
        // SetPropreity never clears it.
        Avatarindex = x;
    }

    /// <summary>
    /// 为新生成的孩子赋给属性
    /// </summary>
    private void SetPropreity()
    {
        //当前孩子团体内孩子数量
        Transform t = UIManager.GetInstance().rects[4].transform.GetChild(2).GetChild(0);
        int count = t.childCount;
        GameObject grusher = Instantiate(GrusherPrefab, t);
        // Names follow the current count; with two children already in the container, the new one
        // is "Child3".
        grusher.name = "Child" + (count + 1);
        int xxxx = transform.GetChild(0).childCount;
        Childs childs = grusher.GetComponent<Childs>();
        //输入框对象
        Transform inputPanel = transform.parent.parent.parent;

        Debug.Log(inputPanel.GetChild(7).GetChild(3).GetChild(0).name + "!!!!!");
        childs.grusherName = inputPanel.GetChild(8).GetChild(3).GetChild(0).GetComponent<InputField>().text;
        childs.grusherbirth = inputPanel.GetChild(9).GetChild(3).GetChild(0).GetComponent<InputField>().text;
        inputPanel.GetChild(8).GetChild(3).GetChild(0).GetComponent<InputField>().text = string.Empty;
        inputPanel.GetChild(9).GetChild(3).GetChild(0).GetComponent<InputField>().text = string.Empty;
        //性别。
        bool maleButtonInteractable = inputPanel.GetChild(8).GetChild(4).GetChild(0).GetComponent<Button>().interactable;
        // The disabled button marks the chosen option, so a non-interactable first button means
        // male.
        if (maleButtonInteractable == false)
        {
            childs.grusherSex = "男";
            childs.grusherHeadIndex = 0;
        }
        else
        {
            childs.grusherSex = "女";
            childs.grusherHeadIndex = 1;
        }
        bool firstHandButtonInteractable = inputPanel.GetChild(9).GetChild(4).GetChild(0).GetComponent<Button>().interactable;
        if (firstHandButtonInteractable)
        {
            childs.grusherUseHand = 1;
        }
        else
        {
            childs.grusherUseHand = 0;
        }
        // This replaces the gender-based index set just above, so the picked avatar decides the
        // head image.
        childs.grusherHeadIndex = Avatarindex;//下标
        // Restores the default selection of first button disabled in each pair, so the next child
        // starts as male with grusherUseHand 0.
        inputPanel.GetChild(8).GetChild(4).GetChild(0).GetComponent<Button>().interactable = false;
        inputPanel.GetChild(8).GetChild(4).GetChild(1).GetComponent<Button>().interactable = true;
        inputPanel.GetChild(9).GetChild(4).GetChild(0).GetComponent<Button>().interactable = false;
        inputPanel.GetChild(9).GetChild(4).GetChild(1).GetComponent<Button>().interactable = true;
        childs.SetUI(3);
        // Only for userStatus 1; the handler is attached before the post so the server reply
        // reaches this child's GetInsertInfo.
        if (UserInfoManager.GetInstance().userStatus == 1)
        {
            BackServer.GetInstance().GrusherInsertInfoEvent += childs.GetInsertInfo;
            InsertToServer(childs);
        }

        UIManager.GetInstance().rects[3].SetActive(false);
        UIManager.GetInstance().rects[4].SetActive(true);
        // AddSession must hold at least three entries, or this throws.
        AddSession[0].SetActive(false);
        AddSession[1].SetActive(false);
        AddSession[2].SetActive(false);
    }
}
