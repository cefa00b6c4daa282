using UnityEngine;

public class DropDownList : MonoBehaviour
{
	public GameObject panel;

    // Use this for initialization
    void Start()
    {
		//先让下拉菜单隐藏
        panel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    //点击隐藏和显示下拉菜单
    public void HideOrShow()
    {
        // Toggles from the panel's own active flag, so no separate open state is kept.
        panel.SetActive(!panel.activeSelf);
    }
}
