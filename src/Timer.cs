using Ricimi;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public Button send;
    public Text timeText;
    public float timeLeft = 60; //这个时间要让它和显示的时间一致，区别是转换了类型
    public bool clicked = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (clicked == true)//如果点击了开始计时
        {
            timeLeft -= Time.deltaTime;//倒数计时
            // The cast truncates, so 59.7 shows "59", and the final second shows "0".
            timeText.text = ((int)timeLeft).ToString();//文本显示取整后的计时int类型
            if (timeLeft <= 0)
            {
                send.GetComponent<Button>().interactable = true;//按钮变为可交互
                timeText.text = "Send";
                clicked = false;
                // This always resets to 60, whatever the Inspector set initially.
                timeLeft = 60;

            }

        }
    }

    public void checkClicked()
    {
        // Clicks during a countdown are ignored, so it never restarts midway.
        if (clicked == false)
        {
            clicked = true;
            send.GetComponent<Button>().interactable = false;//按钮变为不可交互
        }
    }
}
