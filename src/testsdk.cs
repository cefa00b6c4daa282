/*
 * Shows debug data from the brushing SDK on screen. Start subscribes to tooth updates and sizes a
 * text area over the bottom quarter of the screen. Update writes the follow script's jump state
 * and its last X and Y into the first two message lines, and OnGUI prints all five lines.
 */
using UnityEngine;
using FenraRix;

public class testsdk : MonoBehaviour
{

    public float WhiteMultiplier = 1.05f;

    public int MaxMessages = 3;

    public LiveGrushScript translation;
    public FollowTranslationScript follow;

    void Start()
    {
        GrushAPIScript.OnToothUpdate += OnToothUpdate;

        float messageBoxHeight = Screen.height * 0.25f;

        // The rectangle starts a quarter of the screen height above the bottom edge and is 40
        // pixels shorter than that band.
        _messageRectangle = new Rect(5, Screen.height - messageBoxHeight, Screen.width - 5, messageBoxHeight - 40);
    }

    void OnDestroy()
    {
        GrushAPIScript.OnToothUpdate -= OnToothUpdate;
    }

    void Update()
    {
        _messageList[0] = "JumpMode= "+follow.BigJump + "TimeCOunter "+follow.TimeCounter;

        _messageList[1] = "X = "+ follow.LastX + " Y = "+ follow.LastY;
       
    }


    /// <summary>
    /// The tooth's colour is scaled by WhiteMultiplier on every update, so the effect compounds: at
    /// 1.05, ten updates give about 1.63 times the start value.
    /// </summary>
    void OnToothUpdate(ToothUpdateScript toothUpdate)
    {

        string message = toothUpdate.ToString();
        Debug.Log(message);

        // update the tooth material inside the tooth brush
        toothUpdate.Tooth.ToothColor = toothUpdate.Tooth.ToothColor * WhiteMultiplier;
    }

    private Rect _messageRectangle;
    private string[] _messageList = new string[5];

    void OnGUI()
    {
        GUI.skin.textArea.fontSize = 30;

        if (_messageList != null)
        {
            string output = _messageList[0] + "\n" + _messageList[1] + "\n" + _messageList[2] + "\n" + _messageList[3] + "\n" + _messageList[4];

            GUI.TextArea(_messageRectangle, output);
        }
    }
}
