/*
 * On each press, disables its Button and counts a label down once per second from 60. When the
 * count reaches zero, it shows "Send" again and re-enables the button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class Sendbutton : MonoBehaviour {
    public Text TimeText;
    private int TotalTime = 60;
    public void Send() {
        StartCoroutine(StartTime());
    }

    public IEnumerator StartTime()
    {
        // Disabled first, so the button cannot be pressed again and start a second countdown while
        // one is running.
        GetComponent<Button>().interactable = false;

        TotalTime = 60;
        // Each pass waits one second and then decrements, so the label reads 59 down to 1 and
        // turns back to "Send" after about 60 seconds.
        while (TotalTime >= 0) {
            yield return new WaitForSeconds(1.0f);
            TotalTime--;
            TimeText.text = (TotalTime).ToString();
            if (TotalTime <= 0)
            {
                TimeText.text ="Send";
                GetComponent<Button>().interactable = true;
            }       
        }
    }
}
