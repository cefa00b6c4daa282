/*
 * Button handlers for a personal settings menu. Each handler activates one entry of myUIgameobject
 * by a fixed index, and the personal info handler also copies the user's name into a Text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class mybutton : MonoBehaviour
{
    //個人
    public UserInfoManager user;

    //UI
    public Text name;
    /// <summary>
    /// Order matters: index 0 is personal info, 1 change password, 2 feedback, 3 settings, 4
    /// versions and 5 about us. All six entries must be set in the inspector, or the handlers throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public List<GameObject> myUIgameobject=new List<GameObject>();
     /// <summary>
     /// 個人資訊
     /// </summary>
    public void Personalinformationbutton()
    {
        myUIgameobject[0].SetActive(true);
        // The name is read from the user field assigned in the inspector, not from
        // UserInfoManager.GetInstance().
        name.text = user.UserName;
    }
    public void dentlistlinformationbutton()
    {
       
    }
    public void changePasswordbutton()
    {
        myUIgameobject[1].SetActive(true);
    }
    public void feedbackbutton()
    {
         myUIgameobject[2].SetActive(true);
    }
    public void settingsbutton()
    {
         myUIgameobject[3].SetActive(true);
    }

    public void settingVersionsbutton()
    {
         myUIgameobject[4].SetActive(true);
    }
     public void settingsaboutusbutton()
    {
         myUIgameobject[5].SetActive(true);
    }


}
