using UnityEngine;
using UnityEngine.UI;
public class SendtoServicer : MonoBehaviour
{
    string text;
    public InputField inputfield;
    public void Sendmessage()
    {
        // Uses the same "column|value" comma-joined format as the child insert, the typed text passed apart as data.
        text = "t_feedback_people_id|" + UserInfoManager.GetInstance().userId;
        BackServer.GetInstance().PostToServer_Insert("t_feedback_info", text, "t_feedback_content", inputfield.text);
    }
}
