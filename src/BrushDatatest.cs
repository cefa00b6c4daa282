/*
 * Starts a brush upload session, collects the packets the brush sends, and turns each group of
 * four into per-tooth records posted to the server. brshdatatest sends the start command and
 * subscribes a callback. That callback stores each packet in AlldataList and, on every fourth
 * packet, starts GetBurshdata on the last four. GetBurshdata checks the group's end marker and
 * spreads byte values from the first two packets over three 32-slot arrays. It then hands those
 * arrays, with the first packet's timestamps, to updateEvent, upperUpdaload and lowerUpload.
 * Update compares frameCount with packetCount, the state it shares with the packet callback, and
 * after enough frames without packets it sends the stop command and shows the hint ts.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using FenraRix;
using UnityEngine;
using UnityEngine.Networking;
public class BrushDatatest : MonoBehaviour
{

    public LiveGrushScript LiveGrush;

    public UserInfoManager UserInfoManager;
    /// <summary>
    /// Number of packets received so far; the callback uses it as the index of the packet being
    /// handled, AlldataList[packetCount].
    /// </summary>
    int packetCount;
    /// <summary>
    /// Counts frames only while a session runs; Update compares it with packetCount to
    /// detect when packets stop.
    /// </summary>
    int frameCount;
    /// <summary>
    /// Set by the first packet of a session, not by the start command, so Update counts idle frames
    /// only after data has begun to arrive; cleared when the stop command is sent.
    /// </summary>
    bool isstart;

    public string GrusherId;

    /// <summary>
    /// Shown while packets arrive and hidden when the session is stopped.
    /// </summary>
    public GameObject img; 
    /// <summary>
    /// Hint shown after a stop and hidden again by StartTime about three seconds later.
    /// </summary>
    public GameObject ts;

    /// <summary>
    /// Every packet from every session. As packetCount is never reset, a group of four is always
    /// AlldataList[packetCount-3..packetCount].
    /// </summary>
    public List<byte[]> AlldataList = new List<byte[]>();
    public void brshdatatest()
    {
        // The id is read at each start, so every record of this session carries the id current at
        // that moment.
        GrusherId = UserInfoManager.Grush_ID;
        // Each download starts its idle count afresh.
        frameCount = packetCount;

        // Time since the Unix epoch, measured from local DateTime.Now; UTCdata supplies the four
        // time bytes that lead the command.
        TimeSpan _tiemspan = DateTime.Now - new DateTime(1970, 1, 1);
        byte[] _utc = LiveGrush.UTCdata(_tiemspan);
        //第一个必须发送回放数据 广播
        byte[] _data = new byte[8] { _utc[0], _utc[1], _utc[2], _utc[3], 1, 150, 128, 0 };
        LiveGrush.SendCommandBytes(_data, delegate ()
        {
            Debug.Log("开启上传数据发送成功");
        });
        // The callback runs once per packet and adds the packet before the group test, so
        // AlldataList[packetCount] is the packet just received.
        LiveGrush.SubscribeToUploadData(delegate (byte[] databyte)
        {
            AlldataList.Add(databyte);
            img.SetActive(true);
            isstart = true;
            Debug.Log("" + AlldataList.Count + "这是第" + (packetCount + 1) + "条数据：" + Showdata(databyte));
            // Every fourth packet completes a group: when packetCount is 3, 7, 11 and so on. If one
            // packet is lost, every later group is shifted by one and fails the 0xAA 0x55 check.
            if ((packetCount+1)%4==0)
            {
                // Each group gets its own list, so the coroutine keeps its four entries while
                // further packets are added to AlldataList.
                List<byte[]> _codeList = new List<byte[]>();
                _codeList.Add(AlldataList[packetCount - 3]);
                _codeList.Add(AlldataList[packetCount - 2]);
                _codeList.Add(AlldataList[packetCount - 1]);
                _codeList.Add(AlldataList[packetCount]);
                // Parsing runs in a coroutine, started once per completed group.
                StartCoroutine(GetBurshdata(_codeList));
            }
            // Incremented last, so the index arithmetic above uses the count before this packet.
            // Example: the fourth packet arrives with packetCount 3, the group is
            // AlldataList[0..3], then packetCount becomes 4.
            packetCount++;
        });
    }
    /// <summary>
    /// Formats bytes as two-digit upper-case hex, each followed by a dash: {0x0A, 0xFF} gives
    /// "0A-FF-". It is used only for the log line in the packet callback.
    /// </summary>
    string Showdata(byte[] data)
    {
        string MyString = string.Empty;
        for (int i = 0; i < data.Length; i++)
        {
            MyString += data[i].ToString("X2");
            MyString += "-";
        }
        return MyString;
    }
    /// <summary>
    /// Packets 0 and 1 of the group carry the values and packet 3 carries the end marker; packet 0
    /// also holds the start and end times in its first eight bytes, which is why its value loop
    /// begins at 8.
    /// </summary>
    IEnumerator GetBurshdata(List<byte[]> list)
    {
        // Yielding a plain object makes Unity resume the coroutine on the next frame, so parsing
        // happens one frame after the fourth packet.
        yield return list;
        // A group whose last packet does not end with 0xAA then 0x55 is dropped with a log line,
        // and nothing is uploaded for it.
        if (list[3][list[3].Length-1]== 0x55 && list[3][list[3].Length - 2] == 0xAA)
        {
            //上牙龈数据
            float[] upperinsideData = new float[32];
            //上牙外部数据
            float[] upperinout = new float[32];
            //上牙梳牙数据
            float[] upperup = new float[32];
            //第一次解析数据 上下牙全数据
            for (int i = 8; i < list[0].Length; i++)
            {
                #region 第一条数据
                // Each byte is divided by ten, so a byte of 37 becomes 3.7; the uploads later cast
                // to int and send 3.
                float teethdata = list[0][i] / 10f;
                //开启的区间
                int numberstart = 0;
                int numberend = 0;
                // Bytes 8 to 15 of packet 0 each fill a run of slots in upperinsideData, together
                // covering slots 0 to 24; byte 10, for example, fills slots 7 and 8. A byte past
                // 15 leaves start and end at 0 and writes nothing.
                switch (i)
                {
                    case 8:
                        numberstart = 0;
                        numberend = 4;
                        break;
                    case 9:
                        numberstart = 4;
                        numberend = 7;
                        break;
                    case 10:
                        numberstart = 7;
                        numberend = 9;
                        break;
                    case 11:
                        numberstart = 9;
                        numberend = 12;
                        break;
                    case 12:
                        numberstart = 12;
                        numberend = 16;
                        break;
                    case 13:
                        numberstart = 16;
                        numberend = 20;
                        break;
                    case 14:
                        numberstart = 20;
                        numberend = 23;
                        break;
                    case 15:
                        numberstart = 23;
                        numberend = 25;
                        break;
                }
                for (int a = numberstart; a < numberend; a++)
                {
                    upperinsideData[a] = teethdata;
                }
                #endregion
            }
            #region 第二个数据 外部牙数据
            // Packet 1 continues the layout. Bytes 0 and 1 finish upperinsideData (slots 25 to
            // 31), bytes 2 to 11 fill all 32 slots of upperup, and bytes 12 to 15 fill four groups
            // of upperinout; later bytes write nothing.
            for (int i = 0; i < list[1].Length; i++)
            {
                float teethdata = list[1][i] / 10f;
                //上牙龈
                if (i < 2)
                {
                    //开启的区间
                    int numberstart = 0;
                    int numberend = 0;
                    switch (i)
                    {
                        case 0:
                            numberstart = 25;
                            numberend = 28;
                            break;
                        case 1:
                            numberstart = 28;
                            numberend = 32;
                            break;
                    }
                    for (int a = numberstart; a < numberend; a++)
                    {
                        upperinsideData[a] = teethdata;
                    }
                }
                //梳牙数据
                else if (i < 12)
                {
                    //开启的区间
                    int numberstart = 0;
                    int numberend = 0;
                    switch (i)
                    {
                        case 2:
                            numberstart = 0;
                            numberend = 4;
                            break;
                        case 3:
                            numberstart = 4;
                            numberend = 7;
                            break;
                        case 4:
                            numberstart = 7;
                            numberend = 9;
                            break;
                        case 5:
                            numberstart = 9;
                            numberend = 12;
                            break;
                        case 6:
                            numberstart = 12;
                            numberend = 16;
                            break;
                        case 7:
                            numberstart = 16;
                            numberend = 20;
                            break;
                        case 8:
                            numberstart = 20;
                            numberend = 23;
                            break;
                        case 9:
                            numberstart = 23;
                            numberend = 25;
                            break;
                        case 10:
                            numberstart = 25;
                            numberend = 28;
                            break;
                        case 11:
                            numberstart = 28;
                            numberend = 32;
                            break;
                    }
                    for (int a = numberstart; a < numberend; a++)
                    {
                        upperup[a] = teethdata;
                    }
                }
                else
                {
                    //开启的区间
                    int numberstart = 0;
                    int numberend = 0;
                    // upperinout gets only slots 0-3, 12-15, 16-19 and 28-31, and the rest stay 0.
                    // These are exactly the indices for which upperUpdaload and lowerUpload send
                    // the _up record.
                    switch (i)
                    {
                        case 12:
                            numberstart = 0;
                            numberend = 4;
                            break;
                        case 13:
                            numberstart = 12;
                            numberend = 16;
                            break;
                        case 14:
                            numberstart = 16;
                            numberend = 20;
                            break;
                        case 15:
                            numberstart = 28;
                            numberend = 32;
                            break;
                    }
                    for (int a = numberstart; a < numberend; a++)
                    {
                        upperinout[a] = teethdata;
                    }
                }
            }
            #endregion
            // All three uploads read their times from packet 0, so they build the same t_data_id
            // from the same start time.
            updateEvent(list[0]);
            upperUpdaload(list[0], upperinsideData, upperup, upperinout);
            lowerUpload(list[0], upperinsideData, upperup, upperinout);
            
        }
        else
        {
            Debug.Log("数据错误");
        }

    }

    /// <summary>
    /// Reads bytes 0 to 3 as a big-endian count of seconds: 0x00 0x00 0x01 0x2C gives 300.
    /// </summary>
    int Starttimedata(byte[] data)
    {
        int _starttime = 0;
        for (int j = 0; j < 4; j++)
        {
            // k runs 24, 16, 8, 0, so byte 0 is the most significant.
            int k = (3 - j) * 8;
            _starttime = _starttime + ((data[j] & 0xff) << k);
        }
        return _starttime;
    }
    /// <summary>
    /// Same decoding as Starttimedata, applied to bytes 4 to 7.
    /// </summary>
    int Endtimedata(byte[] data)
    {
        int _endtime = 0;
        int i = 4;
        for (int j = 0; j < 4; j++)
        {
            int k = (3 - j) * 8;
            _endtime = _endtime + ((data[i] & 0xff) << k);
            i++;
        }
        return _endtime;
    }
    public void updateEvent(byte[] data)
    {
        int starttime = Starttimedata(data);
        int endtime = Endtimedata(data);
        // Seconds between the two stamps; the same number is sent as the event duration and as
        // t_point.
        int duration = endtime - starttime;
        DateTime timeStampToDateTime;
        DateTime dtStart = DateTime.Parse("1970-01-01 00:00:00");
        // The stamp is read as seconds after the start of 1970, with no time-zone adjustment.
        timeStampToDateTime = dtStart.AddSeconds(starttime);
        int _timeInterval = 1;
        // The parts are joined as text. For example, 2024-5-6 at 7:08:09 gives "2024567:8:9".
        // This string forms the second half of t_data_id, and the other uploads build it the same
        // way, so they share one id.
        string _datatime = "" + timeStampToDateTime.Year + timeStampToDateTime.Month + timeStampToDateTime.Day + timeStampToDateTime.Hour + ":"
            + (timeStampToDateTime.Minute) + ":" + (timeStampToDateTime.Second);
        // Hours 0 to 12 give interval 1 and hours 13 to 23 give 2, so a start at 12:30 still
        // counts as 1.
        if (timeStampToDateTime.Hour <= 12)
        {
            _timeInterval = 1;
        }
        else
        {
            _timeInterval = 2;
        }

        // Fields go out as comma-separated name|value pairs, and the time is written
        // year-month-day@hour:minute:second without zero padding.
        string info = "t_grusher_id|" + GrusherId +
            ",t_brush_tooth_event_duration|" + duration +
            ",t_point|" + duration +
            ",t_brush_tooth_event_time_interval|" + _timeInterval +
            ",t_brush_tooth_event_time|" + timeStampToDateTime.Year + "-" + timeStampToDateTime.Month + "-" + timeStampToDateTime.Day +
            "@" + timeStampToDateTime.Hour + ":" + timeStampToDateTime.Minute + ":" + timeStampToDateTime.Second +
            ",t_data_id|" + GrusherId + _datatime;
        info += ",t_brush_tooth_game_name|Adult";
        Debug.Log("上传的Even数据："+info);
        BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_event", info);
    }
    /// <summary>
    /// Posts records for tooth ids 1 to 16 (array indices 0 to 15): an _outside record from
    /// TeethNumber and an _inside record from TeethNumberin for each, plus an _up record from
    /// TeethNumberBi for eight of them, 40 posts in all. GetBurshdata passes upperinsideData,
    /// upperup and upperinout in that order.
    /// </summary>
    public void upperUpdaload(byte[] data,float[]TeethNumber,float[]TeethNumberin,float[]TeethNumberBi)
    {
        int starttime = Starttimedata(data);
        DateTime timeStampToDateTime;
        DateTime dtStart = DateTime.Parse("1970-01-01 00:00:00");
        timeStampToDateTime = dtStart.AddSeconds(starttime);


        string _datatime = "" + timeStampToDateTime.Year + timeStampToDateTime.Month + timeStampToDateTime.Day + timeStampToDateTime.Hour + ":"
            + (timeStampToDateTime.Minute) + ":" + (timeStampToDateTime.Second);
        string _durtime = "" + timeStampToDateTime.Year + "-" + timeStampToDateTime.Month + "-" + timeStampToDateTime.Day +
            "@" + timeStampToDateTime.Hour + ":" + timeStampToDateTime.Minute + ":" + timeStampToDateTime.Second;
        // Index i is sent as tooth id i+1, and each duration is the parsed value truncated to int.
        for (int i = 0; i <= 15; i++)
        {
            string _TeethNumber = "" + (int)TeethNumber[i];
            string _TeethNumberin = "" + (int)TeethNumberin[i];
            string _voOutSide = "" + (i + 1)+ "_outside";
            string _voInSide = "" + (i + 1) + "_inside";
            string _voUp= "" + (i + 1) + "_up";
            string info = "t_toooth_id|" + _voOutSide + ",t_grusher_id|" + GrusherId +
            ",t_brush_tooth_time|" + _durtime +
            ",t_brush_tooth_duration|" + _TeethNumber +
            ",t_data_id|" + GrusherId + _datatime;
            string infotwo = "t_toooth_id|" + _voInSide + ",t_grusher_id|" + GrusherId +
                ",t_brush_tooth_time|" + _durtime +
                ",t_brush_tooth_duration|" + _TeethNumberin +
                ",t_data_id|" + GrusherId + _datatime;
            BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", info);
            BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", infotwo);
            if (i == 0 || i == 1 || i == 2 || i == 3 || i == 12 || i == 13 || i == 14 || i == 15)
            {
                string _TeethNumberBi = "" + (int)TeethNumberBi[i];
                string infothree = "t_toooth_id|" + _voUp + ",t_grusher_id|" + GrusherId +
                    ",t_brush_tooth_time|" + _durtime +
                    ",t_brush_tooth_duration|" + _TeethNumberBi +
                    ",t_data_id|" + GrusherId + _datatime;
                BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", infothree);
            }
        }
    }
    /// <summary>
    /// Same as upperUpdaload for array indices 16 to 31, that is tooth ids 17 to 32; the _up record
    /// goes out for indices 16-19 and 28-31.
    /// </summary>
    public void lowerUpload(byte[] data, float[] TeethNumber, float[] TeethNumberin, float[] TeethNumberBi)
    {
        int starttime = Starttimedata(data);
        DateTime timeStampToDateTime;
        DateTime dtStart = DateTime.Parse("1970-01-01 00:00:00");
        timeStampToDateTime = dtStart.AddSeconds(starttime);
        string _datatime = "" + timeStampToDateTime.Year + timeStampToDateTime.Month + timeStampToDateTime.Day + timeStampToDateTime.Hour + ":"
            + (timeStampToDateTime.Minute) + ":" + (timeStampToDateTime.Second);
        string _durtime = "" + timeStampToDateTime.Year + "-" + timeStampToDateTime.Month + "-" + timeStampToDateTime.Day +
            "@" + timeStampToDateTime.Hour + ":" + timeStampToDateTime.Minute + ":" + timeStampToDateTime.Second;
        Debug.Log("刷牙时间：" + _durtime);
        for (int i = 16; i <= 31; i++)
        {
            string _TeethNumber = "" + (int)TeethNumber[i];
            string _TeethNumberin = "" + (int)TeethNumberin[i];
            string _voOutSide = "" + (i + 1) + "_outside";
            string _voInSide = "" + (i + 1) + "_inside";
            string _voUp = "" + (i + 1) + "_up";
            string info = "t_toooth_id|" + _voOutSide + ",t_grusher_id|" + GrusherId +
            ",t_brush_tooth_time|" + _durtime +
            ",t_brush_tooth_duration|" + _TeethNumber +
            ",t_data_id|" + GrusherId + _datatime;
            string infotwo = "t_toooth_id|" + _voInSide + ",t_grusher_id|" + GrusherId +
                ",t_brush_tooth_time|" + _durtime +
                ",t_brush_tooth_duration|" + _TeethNumberin +
                ",t_data_id|" + GrusherId + _datatime;
            BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", info);
            BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", infotwo);
            if (i == 16 || i == 17 || i == 18 || i == 19 || i == 28 || i == 29 || i == 30 || i == 31)
            {
                string _TeethNumberBi = "" + (int)TeethNumberBi[i];
                string infothree = "t_toooth_id|" + _voUp + ",t_grusher_id|" + GrusherId +
                    ",t_brush_tooth_time|" + _durtime +
                    ",t_brush_tooth_duration|" + _TeethNumberBi +
                    ",t_data_id|" + GrusherId + _datatime;
                BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", infothree);
            }
        }
    }

    /// <summary>
    /// frameCount - packetCount grows by one a frame and shrinks by one a packet. When it passes
    /// 600, the session is stopped: a start command is sent with byte 6 set to 0 instead of 128.
    /// </summary>
    private void Update()
    {
        // frameCount advances only while isstart is set; brshdatatest then starts the next session
        // with the gap at zero.
        if (isstart)
        {
            frameCount++;
            // The threshold counts frames, not seconds, so the idle time depends on frame rate: at
            // 60 frames a second it is about ten seconds without packets.
            if (frameCount - packetCount > 600)
            {
                img.SetActive(false);
                ShowHint();
                //停止接收数据
                Debug.Log("此处停止");
                TimeSpan _tiemspan = DateTime.Now - new DateTime(1970, 1, 1);
                byte[] _utc = LiveGrush.UTCdata(_tiemspan);
                byte[] _data = new byte[8] { _utc[0], _utc[1], _utc[2], _utc[3], 1, 150, 0, 0 };
                LiveGrush.SendCommandBytes(_data, delegate ()
                {
                    Debug.Log("停止接收关闭发送成功");
                    });
                // Cleared so the stop command goes out once. A packet arriving later without a new
                // brshdatatest call sets it again while the gap is still about 600, so the stop is
                // sent again within a frame or two.
                isstart = false;
            }
        }
    }

    void ShowHint()
    {
        ts.SetActive(true);
        StartCoroutine(StartTime());
    }

    /// <summary>
    /// Counts 3, 2, 1, 0 in one-second steps and hides ts on reaching 0, three seconds after
    /// ShowHint; the loop then waits one more second before ending.
    /// </summary>
    public IEnumerator StartTime()
    {
        float TotalTime = 3;
        while (TotalTime >= 0)
        {
            yield return new WaitForSeconds(1);
            TotalTime += -1;
            if (TotalTime<= 0)
            {
                ts.SetActive(false);
            }
        }
    }

}
