/*
 * Sends the brush a mode command built from the mode and time toggles when change1 is called with
 * true. The command is eight bytes: four time bytes from UTCdata, the mode number (toggle index
 * plus one), timemode, then 0x20 and 0x00. Nothing is sent unless LiveGrush._charCommandsbool is
 * set.
 */
using FenraRix;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChangeBrushPatterns : MonoBehaviour
{
    public FenraRix.LiveGrushScript LiveGrush;
    private byte[] data;

    private Dropdown drop;

    /// <summary>
    /// Replaced by change1 before each send, as long as timetoggle is not empty.
    /// </summary>
    byte timemode = 0x60;

    public Toggle[] modetoggle;
    public Toggle[] timetoggle;
    void Start()
    {
    }

    /// <summary>
    /// A call with false does nothing. Example: with mode toggle 2 on and the first time toggle
    /// off, Change(2) sends mode byte 0x03 followed by 0x96.
    /// </summary>
    public void change1(bool check)
    {
        if (check)
        {
            int value= 0;
            for (int i=0;i< timetoggle.Length; i++)
            {
                // Each pass checks timetoggle[0], so the result is 0x78 when the first time toggle
                // is on and 0x96 otherwise.
                if (timetoggle[0].isOn)
                {
                    timemode = 0x78;
                }
                else
                {
                    timemode = 0x96;
                }
            }
            // The last toggle that is on wins; with none on, value stays 0 and the first mode is
            // sent.
            for (int i = 0; i < modetoggle.Length; i++)
            {
                if (modetoggle[i].isOn)
                {
                    value = i;
                }
            }
            Change(value);
        }
        
    }

    private void Change(int index)
    {
        Debug.Log(index);
        if (LiveGrush._charCommandsbool)
        {
            TimeSpan _tiemspan = DateTime.Now - new DateTime(1970, 1, 1);
            byte[] _utc = LiveGrush.UTCdata(_tiemspan);

            // An index outside 0 to 4 matches no case, and no command is sent.
            switch (index)
            {

                //清洁模式
                case 0:
                    data = new byte[8] { _utc[0], _utc[1], _utc[2], _utc[3], 0x01, timemode, 0x20, 0x00 };
                    LiveGrush.SendCommandBytes(data, Debugbtlog);
                    break;
                //SentiveMode
                case 1:
                    data = new byte[8] { _utc[0], _utc[1], _utc[2], _utc[3], 0x02, timemode, 0x20, 0x00 };
                    LiveGrush.SendCommandBytes(data, Debugbtlog);
                    break;
                //White模式
                case 2:
                    data = new byte[8] { _utc[0], _utc[1], _utc[2], _utc[3], 0x03, timemode, 0x20, 0x00 };
                    LiveGrush.SendCommandBytes(data, Debugbtlog);
                    break;
                //Polish模式
                case 3:
                    data = new byte[8] { _utc[0], _utc[1], _utc[2], _utc[3], 0x04, timemode, 0x20, 0x00 };
                    LiveGrush.SendCommandBytes(data, Debugbtlog);
                    break;
                //Hard模式
                case 4:
                    data = new byte[8] { _utc[0], _utc[1], _utc[2], _utc[3], 0x05, timemode, 0x20, 0x00 };
                    LiveGrush.SendCommandBytes(data, Debugbtlog);
                    break;



            }
        }

    }

    void Debugbtlog()
    {
        Debug.Log("测试成功发送" + data);
    }
}
