/*
 * Profile settings panel. It shows the user's name and sends name, password and feedback changes
 * through BackServer. Awake registers the first instance as a static singleton and finds the name
 * Text by a fixed child path, which must happen before Start fills it from UserInfoManager.
 * Updates are sent as "column|value" pairs joined by commas. The other handlers open or close
 * panels found by fixed indices.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ProfileSeting : MonoBehaviour {

	///姓名
	public Text userName;
		
	void Awake()
	{	
		// Only the first instance registers; later instances leave the static field pointing at
		// the first.
		if (_ProfileSeting == null)
		{
			_ProfileSeting = this;
		}

		// Fixed path: child 0, then child 0, then child 3. Any change to the hierarchy breaks this
		// lookup, and it replaces whatever Text was assigned in the inspector.
		userName = transform.GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>();
	}

		
	public static ProfileSeting _ProfileSeting;
	public static ProfileSeting GetInstance()
	{
		return _ProfileSeting;
	}		

	// Use this for initialization
	void Start () {
			setUserName();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public InputField newNameInput;
	public void updateName(){
		string newName = newNameInput.text;
		// Produces "t_user_account|<account>,t_parent_name|<name>"; the account pair identifies
		// the row.
		string setValueAr = "t_user_account|"+UserInfoManager.GetInstance().userAccount+",t_parent_name|"+newName;
		BackServer.GetInstance().PostToServer_Update ("updateUserName",setValueAr);
	}

	public InputField newPassWordInput;
	public void updatePassWord()
	{
		string newPassWord = newPassWordInput.text;
		string setValueAr = "t_user_account|"+UserInfoManager.GetInstance().userAccount+",t_user_password|"+newPassWord;
		BackServer.GetInstance().PostToServer_Update ("updatePassword",setValueAr);
		// The new password is also stored locally under the key account + "Password" once the
		// update call returns.
		PlayerPrefs.SetString(UserInfoManager.GetInstance().userAccount+"Password", newPassWord);
	}

	///意見回饋
	public InputField feedbackInput;
	public void updateFeedBack(){
		Debug.Log (feedbackInput.text);
		string newFeedback = feedbackInput.text;
		string setValueAr = "t_feedback_people_id|"+UserInfoManager.GetInstance().userId;
		// The feedback text is passed as a separate column and value, not inside the comma-joined
		// string.
		BackServer.GetInstance().PostToServer_Insert ("t_feedback_info",setValueAr,"t_feedback_content",newFeedback);
	}


	public void closePanel(){
		// Climbs three parents and takes child 5, then hides every child under it.
		Transform parentPanel = transform.parent.parent.parent.GetChild(5).transform;
		for (int i = 0; i < parentPanel.childCount; i++) {
			parentPanel.GetChild(i).gameObject.SetActive(false);
		}
	}
	public void openChangeSetting()
	{
		UIManager.GetInstance().rects[7].SetActive(true);
	}


    public void setUserName()
    {
        userName.text = UserInfoManager.GetInstance().UserName;
    }  
    /// <summary>
    /// Only 1 or 2 activate the child with that index under UI_Utilities; any other value does
    /// nothing.
    /// </summary>
    public void openService(int i){
		GameObject utilities = GameObject.Find("UI_Utilities");
		if (i == 1) {
			utilities.transform.GetChild (1).gameObject.SetActive (true);
		}
		else if (i == 2) {
			utilities.transform.GetChild (2).gameObject.SetActive (true);
		} else {
			return;
		}   
	}    
    
    public void test1(int i)
    {
        Debug.Log("button1 pushed");
    } 
    public void test2()
    {
        Debug.Log("button2 pushed");
    }
    public void test3()
    {
        Debug.Log("button3 pushed");
    }
    public void test4()
    {
        Debug.Log("button4 pushed");
    }

}
