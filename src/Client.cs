/*
 * Keeps one TCP connection to a game server and turns its text messages into friend-request,
 * add-result, dentist-advice and PK (invite, response, result) notices in the Unity UI. UI
 * handlers on the main thread send UTF-8 strings shaped like "tag:payload=". ReceiveMessage runs
 * on its own thread and parses each read into shared fields, then sets a flag or pkmsg. Update, on
 * the main thread, turns those into panels and list rows and then clears them. While the game
 * state is Gaming, received text is queued instead, and MessageQueueHandle parses it on a second
 * thread once play ends. Start must run before ConnectToServer, which connects, starts both
 * threads, sends the account and schedules HeartBeat.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Only the first instance whose Awake runs is stored in _client; later instances stay alive, but
/// GetIntance never returns them.
/// </summary>
public class Client : MonoBehaviour
{
    //单例
    private static Client _client;

    //任意类对象获得此类实例，方便调用
    public static Client GetIntance()
    {
        // Returns null until some instance's Awake has run.
        return _client;
    }

    //服务器IP地址
    public string ipAdress = "203.0.113.14";
    //端口号
    public int port = 18877;
    /// <summary>
    /// Kind of PK notice that a background thread has left pending for Update to draw; None means
    /// nothing is pending.
    /// </summary>
    public enum pkMessage
    {
        None,
        PkInvite,//pk邀请
        PkResponse,//pk响应
        PkResult//pk结果
    }
    void Awake()
    {
        if (_client == null)
        {
            _client = this;
        }

    }

    //客户端Socket
    Socket clientSocket;
    //接收数据存储
    byte[] data = new byte[1024];
    /// <summary>
    /// Read by SearchAccount and AddAccount as the account to look up or add.
    /// </summary>
    public InputField serachAccount;
    public Button serachBtn, addBtn;
    public Text infoText, requestInfo;
    public Transform friendList;
    //声明接受线程
    Thread tReceive, tMessageQueue;

    //存储请求好友方账号
    string requestFriend = string.Empty, backinfoFriend = string.Empty, dentistName = string.Empty, proposeMsg = string.Empty,
        hospital = string.Empty, phoneNum = string.Empty, dentistEmail = string.Empty, pkInviterAccount = string.Empty,
            pkInviterId = string.Empty, pkInviterName = string.Empty, pkInviterGameModeIns = string.Empty, pkInviterGameMode = string.Empty,
            childId = string.Empty;
    /// <summary>
    /// Maps the game-mode text of a PK invite to gameMode and, for five of the modes, to the
    /// display word used in pkReceiveMsg. "Course" sets only gameMode, so pkInviterGameModeIns
    /// keeps its earlier value, which is empty before any match. Any other unmatched text changes
    /// neither field.
    /// </summary>
    public string PkInviterGameMode
    {
        get
        {
            return pkInviterGameMode;
        }
        set
        {
            pkInviterGameMode = value;
            if (value == "Course")
            {
                gameMode = GameMode.Course;
            }
            else if (value.Equals("Shuabaibai"))
            {
                gameMode = GameMode.Shuabaibai;
                pkInviterGameModeIns = "刷白白";
            }
            else if (value.Equals("Xiaoyaxian"))
            {
                gameMode = GameMode.Xiaoyaxian;
                pkInviterGameModeIns = "小牙仙";
            }
            else if (value.Equals("Xunshoushi"))
            {
                gameMode = GameMode.Xunshoushi;
                pkInviterGameModeIns = "驯兽师";
            }
            else if (value.Equals("Xiaolieren"))
            {
                gameMode = GameMode.Xiaolieren;
                pkInviterGameModeIns = "小猎人";
            }
            else if (value.Equals("Yinyuejia"))
            {
                gameMode = GameMode.Yinyuejia;
                pkInviterGameModeIns = "音乐家";
            }
        }
    }

    /// <summary>
    /// This list is written by the receive thread and read and changed by the queue thread, both
    /// under a lock on it.
    /// </summary>
    [HideInInspector]
    public List<string> messageQueue = new List<string>();

    // Use this for initialization
    void Start()
    {
        // Overrides any Inspector value, so requestPanel needs at least two children, with a Text
        // on the one at index 1.
        requestInfo = requestPanel.transform.GetChild(1).GetComponent<Text>();
        // Both threads are only created here. They are started after a successful connect.
        tMessageQueue = new Thread(MessageQueueHandle);
        // A Thread can be started only once, so a second ConnectToServer on this instance fails at
        // tReceive.Start, and its catch logs that as a failed connect.
        tReceive = new Thread(ReceiveMessage);
    }

    /// <summary>
    /// Polls without sleeping and ends once the socket reports not connected. During Gaming it only
    /// spins. Otherwise each pass handles at most one queued item: the first whose text contains a
    /// known tag, after a 2 or 3 second pause. The parsing mirrors ReceiveMessage, so a change to a
    /// message format has to be made in both methods. Items that match no tag are never removed.
    /// </summary>
    void MessageQueueHandle()
    {
        while (true)
        {
            if (!clientSocket.Connected)
            {
                break;
            }
            if (UserInfoManager.GetInstance().gameState is GameState.Gaming)
            {
                continue;
            }
            // The lock has no braces, so it spans the whole foreach, including the Thread.Sleep
            // pauses; any Add from the receive thread waits for that time.
            lock (messageQueue)
            foreach (var item in messageQueue)
            {
                // Tags are tested with Contains in this fixed order, so a text holding two tags is
                // handled by the first test that matches.
                if (item.Contains("AcceptAdd"))
                {
                    Thread.Sleep(2000);
                    // Token 1 after splitting on ':' is the other account: for "AcceptAdd:abc",
                    // backinfoFriend becomes "abc", which Update then adds to the friend lists.
                    string[] strArry = item.Split(new char[1] { ':' });
                    message = "添加成功,账号：" + strArry[1] + "接受了您的添加\n";
                    backinfoFriend = strArry[1];
                    //打开更新好友信息线程
                    updateMsgBackInfo = true;
                    // Removing the item invalidates the List enumerator, so the break right after
                    // it is needed to avoid an InvalidOperationException on the next MoveNext.
                    messageQueue.Remove(item);
                    break;
                }
                else if (item.Contains("RefuseAdd"))
                {

                    Thread.Sleep(2000);
                    string[] strArry = item.Split(new char[1] { ':' });
                    message = "添加失败,账号：" + strArry[1] + "拒绝您的添加\n";
                    backinfoFriend = strArry[1];
                    updateMsgBackInfo = true;
                    messageQueue.Remove(item);
                    break;
                }
                else if (item.Contains("requestFriend"))
                {
                    Thread.Sleep(3000);
                    // A dentist request carries comma-separated fields after the first ':'. Fields
                    // 1 to 5 are account, name, hospital, phone and email, and Update's panel text
                    // uses the name and hospital.
                    string[] strArry = item.Split(new char[1] { ':' });
                    isDentist = false;
                    if (strArry[1].Contains("dentist"))
                    {
                        isDentist = true;
                        string[] info = strArry[1].Split(new char[1] { ',' });
                        requestFriend = info[1];
                        dentistName = info[2];
                        hospital = info[3];
                        phoneNum = info[4];
                        dentistEmail = info[5];
                    }
                    else
                    {
                        requestFriend = strArry[1];
                    }
                    updateActive = true;
                    messageQueue.Remove(item);
                    break;
                }
                else if (item.Contains("proposeMsg"))
                {
                    isDentist = true;
                    // Splitting on both ':' and ',' yields flat tokens. For
                    // "proposeMsg:a,b,c,d,e,f" the tokens are proposeMsg, a, b, c, d, e, f, so
                    // recvChildId is "b", proposeMsg is "c" and dentistName is "f". A ':' or ','
                    // inside the advice text shifts every later token.
                    string[] infomation = item.Split(new char[2] { ':', ',' });
                    proposeMsg = infomation[3];
                    dentistName = infomation[6];
                    message = "牙医" + dentistName + "向你发送了建议:\n" + proposeMsg;
                    dentistSug = string.Format("来自牙医{0}的建议:\n{1}", dentistName, proposeMsg);
                    recvChildId = infomation[2];
                    updateMsgBackInfo = true;
                    messageQueue.Remove(item);
                    break;
                }
                else if (item.Contains("updateDefineTime"))
                {
                    Thread.Sleep(3000);
                    string[] childToDefineTime = item.Split(new char[2] { ':', ',' });
                    // Token 1 is the child id. The same id may be in both dictionaries, and each
                    // match has StartToSelectDefineTime called on this background thread.
                    if (childsListCenter.ContainsKey(childToDefineTime[1]))
                        childsListCenter[childToDefineTime[1]].StartToSelectDefineTime();
                    if (childsListMain.ContainsKey(childToDefineTime[1]))
                        childsListMain[childToDefineTime[1]].StartToSelectDefineTime();
                    messageQueue.Remove(item);
                    break;
                }
                else if (item.Contains("PKInvite"))
                {
                    Thread.Sleep(2000);
                    string[] pk = item.Split(new char[1] { ':' });
                    // The payload after ':' is '#'-separated: inviter account, inviter id, inviter
                    // name, game mode, child id. The mode goes through PkInviterGameMode before
                    // pkReceiveMsg is built, because the setter fills the pkInviterGameModeIns
                    // used in that text.
                    string[] pkInfo = pk[1].Split(new char[1] { '#' });
                    pkInviterAccount = pkInfo[0];
                    pkInviterId = pkInfo[1];
                    pkInviterName = pkInfo[2];
                    PkInviterGameMode = pkInfo[3];
                    childId = pkInfo[4];
                    pkReceiveMsg = pkInviterName + "邀请你进行" + pkInviterGameModeIns + "游戏";
                    pkmsg = pkMessage.PkInvite;
                    messageQueue.Remove(item);
                    break;

                }
                else if (item.Contains("PKResponse"))
                {
                    Thread.Sleep(2000);
                    // The text before '%' holds the verdict, and the text after it holds the
                    // responder's '#' fields as PKResponse builds them: account, id, name. Only
                    // "PKAce" counts as accepted; any other verdict is shown as a refusal.
                    string[] pkR = item.Split(new char[1] { '%' });
                    string[] pk = pkR[0].Split(new char[1] { ':' });
                    string[] pkInfo = pkR[1].Split(new char[1] { '#' });
                    if (pk[1].Equals("PKAce"))
                    {
                        pkReceiveMsg = pkInfo[2] + "接受了你的pk邀请";
                    }
                    else
                    {
                        pkReceiveMsg = pkInfo[2] + "拒绝了你的邀请";
                    }
                    pkmsg = pkMessage.PkResponse;
                    messageQueue.Remove(item);
                    break;

                }
                else if (item.Contains("PKResult"))
                {
                    Thread.Sleep(2000);
                    // After ':' come '%'-separated entries "account#name#score". int.Parse throws
                    // on a score that is not an integer, and nothing here catches it.
                    string[] pkR = item.Split(new char[1] { ':' });
                    string[] pkInfos = pkR[1].Split(new char[1] { '%' });
                    string[] mAccount = new string[pkInfos.Length];
                    string[] mName = new string[pkInfos.Length];
                    int[] mScore = new int[pkInfos.Length];
                    for (int i = 0; i < pkInfos.Length; i++)
                    {
                        string[] pkInfo = pkInfos[i].Split(new char[1] { '#' });
                        mScore[i] = int.Parse(pkInfo[2]);
                        mAccount[i] = pkInfo[0];
                        mName[i] = pkInfo[1];
                    }
                    // Exchange sort into descending score order, swapping all three arrays
                    // together so names stay with their scores. Scores 3, 9, 5 become 9, 3, 5 when
                    // i is 0, then 9, 5, 3 when i is 1.
                    for (int i = 0; i < mScore.Length - 1; i++)
                    {
                        for (int j = i + 1; j < mScore.Length; j++)
                        {

                            if (mScore[i] < mScore[j])
                            {
                                int temp = mScore[i];
                                string tempAccount = mAccount[i];
                                string tempName = mName[i];
                                mScore[i] = mScore[j];
                                mScore[j] = temp;
                                mAccount[i] = mAccount[j];
                                mAccount[j] = tempAccount;
                                mName[i] = mName[j];
                                mName[j] = tempName;
                            }
                        }
                    }
                    // Only scores and names are kept for Update; the sorted accounts are dropped.
                    scoreRank = mScore;
                    nameRank = mName;
                    pkmsg = pkMessage.PkResult;
                    messageQueue.Remove(item);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Set when the latest request or advice came from a dentist. Update, AccectAdd and RefuseAdd
    /// read it, and Update's advice branch, AccectAdd and RefuseAdd set it back to false.
    /// </summary>
    bool isDentist;
    public GameMode gameMode;
    /// <summary>
    /// Holds one pending PK notice, so a second PK message parsed before the next frame replaces
    /// the first.
    /// </summary>
    pkMessage pkmsg = pkMessage.None;
    int[] scoreRank;
    string[] nameRank;
    public GameObject pkResultPrefab, pkInvatePrefab, friendRankPrefab, pkResponsePrefab;
    /// <summary>
    /// Text of the pending PK notice; Update copies it into the new row and then empties it.
    /// </summary>
    public string pkReceiveMsg = string.Empty;
    /// <summary>
    /// PKResponse accepts only when this equals "accpet" exactly; any other value sends a refusal.
    /// </summary>
    public string response = "accpet";
    /// <summary>
    /// Sends "heartTime:&lt;seconds since 1970 UTC&gt;=", for example "heartTime:1000000000=" once
    /// one billion seconds have passed. ConnectToServer schedules it 20 seconds after connecting
    /// and every 300 seconds after that, and it needs clientSocket to exist. If Send throws, the
    /// socket is disconnected and shut down and the repeating call is cancelled.
    /// </summary>
    public void HeartBeat()//心跳包
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        string timestamp;
        timestamp = ((int)ts.TotalSeconds).ToString();
        byte[] heartBeat = System.Text.Encoding.UTF8.GetBytes("heartTime:" + timestamp + "=");
        Debug.Log("心跳：" + clientSocket.Connected);
        try
        {
            Debug.Log("证明我还活着：" + DateTime.Now);
            clientSocket.Send(heartBeat);
        }
        catch (Exception)
        {
            Debug.Log("客户端断开连接");
            clientSocket.Disconnect(true);
            clientSocket.Shutdown(SocketShutdown.Both);
            CancelInvoke("HeartBeat");
        }
    }
    public GameObject requestPanel;
    public GameObject infoPanel, friendPrefabs, background;
    /// <summary>
    /// dentistSug and recvChildId are set together by the advice parser and read only by Update's
    /// dentist branch, which saves dentistSug under a key built from recvChildId.
    /// </summary>
    string message, listinfo, dentistSug = string.Empty, recvChildId = string.Empty;
    /// <summary>
    /// Each flag is raised by a background thread or a UI handler and lowered by the Update block
    /// that applies it.
    /// </summary>
    bool updateMsginfo, updateMsgRequestInfo, updateMsgBackInfo;
    /// <summary>
    /// Keyed by child id; an updateDefineTime message looks up the same id in both dictionaries.
    /// </summary>
    public Dictionary<string, Childs> childsListMain = new Dictionary<string, Childs>();
    public Dictionary<string, Childs> childsListCenter = new Dictionary<string, Childs>();
    // Update is called once per frame
    void Update()
    {
        // Refreshed every frame from the active scene's build index.
        sceneIndex = SceneManager.GetActiveScene().buildIndex;
        if (updateMsginfo)
        {
            infoText.text = message;
            updateMsginfo = false;
            message = string.Empty;
        }
        // Opens the request panel with text for either a dentist (name and hospital) or a parent
        // account, using the fields the request parser left.
        if (updateActive)
        {
            requestPanel.SetActive(true);
            background.SetActive(true);
            string info = string.Empty;
            if (isDentist)
            {
                info = " Dr." + dentistName + " at " + hospital + " would like to track your progress";
            }
            else
            {
                info = "账号：" + requestFriend + "请求添加您为好友，是否接受？";
            }
            requestInfo.text = info;
            updateActive = false;
        }
        // A message containing "添加成功" marks an accepted add; every other message on this flag,
        // refusals and dentist advice alike, goes to the else branch.
        if (updateMsgBackInfo)
        {

            //显示添加详情
            if (message.Contains("添加成功"))
            {
                infoPanel.SetActive(true);
                infoPanel.transform.GetChild(0).GetComponent<Text>().text = message;
                // This return leaves updateMsgBackInfo set, so this block runs again on the next
                // frame. The empty-string test runs first, so a null backinfoFriend is
                // compared with string.Empty before the null test.
                if (backinfoFriend == string.Empty || backinfoFriend == null)
                    return;

                // SelectAccountName is subscribed and the name query is posted before the
                // duplicate check below, so both happen even when the account is already listed;
                // the check only skips the friendsInfo update and the server post.
                BackServer.GetInstance().OnSelectFriendName += SelectAccountName;

                BackServer.GetInstance().PostTo_SelectInfo("selectAccountName", "t_user_account|" + backinfoFriend);

                // friendsInfo is an '@'-joined account list: "a@b" plus "c" becomes "a@b@c", and
                // an empty list becomes just "c".
                var info = UserInfoManager.GetInstance().friendsInfo;
                if (info != string.Empty && info != null)
                {
                    var temp = info.Split(new char[1] { '@' });
                    if (temp.Length >= 1)
                    {
                        bool found = false;
                        foreach (var item in temp)
                        {
                            if (item.Equals(backinfoFriend))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            updateMsgBackInfo = false;
                            return;
                        }
                    }
                }
                if (info == string.Empty || info == null)
                {
                    info = backinfoFriend;
                }
                else
                {
                    info = info + "@" + backinfoFriend;
                }
                UserInfoManager.GetInstance().friendsInfo = info;
                {
                    // The whole joined list is posted, as "t_user_account|<own
                    // account>,t_parent_friends|<list>".
                    string msg = "t_user_account|" + UserInfoManager.GetInstance().userAccount
                  + ",t_parent_friends|" + info;
                    BackServer.GetInstance().PostToServer_Update("updateParentFriends", msg);
                    Debug.Log("更新好友信息:" + info);
                }

            }
            else
            {
                if (isDentist)
                {
                    // Newlines, returns and tabs are stripped so the PlayerPrefs key "<child
                    // id>_lastAdvise" holds only the id; "b\r" gives "b_lastAdvise".
                    recvChildId = recvChildId.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty);
                    PlayerPrefs.SetString(recvChildId + "_lastAdvise", dentistSug);
                    isDentist = false;
                }
                infoPanel.SetActive(true);
                infoPanel.GetComponentInChildren<Text>().text = message;
            }
            updateMsgBackInfo = false;
            message = string.Empty;
        }

        //pk的更新
        if (pkmsg != pkMessage.None)
        {
            if (pkmsg.Equals(pkMessage.PkInvite))
            {
                // A fixed child path under the object tagged "Canvas": invites go under its child
                // 2, responses under child 1 and results under child 3, so the hierarchy must keep
                // this shape.
                Transform main = GameObject.FindWithTag("Canvas").transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0);
                int temp = main.childCount;
                Vector3 pos = new Vector3(-100, -100, -100);
                GameObject newFriend = Instantiate(pkInvatePrefab, pos, Quaternion.identity);
                // Assigning transform.parent keeps world placement, so scale and local position
                // are reset after it. Each row sits one row height below the last: with two rows
                // of height 80, the new one gets y = -160.
                newFriend.transform.parent = main;
                newFriend.transform.localScale = new Vector3(1, 1, 1);
                float y = -temp * newFriend.GetComponent<RectTransform>().rect.height;
                newFriend.transform.localPosition = new Vector3(0, y, 0);
                newFriend.GetComponentInChildren<Text>(true).text = pkReceiveMsg;
                // Three parents up from main is Canvas child 2 itself, the panel that PKResponse
                // hides again after the player answers.
                main.parent.parent.parent.gameObject.SetActive(true);
                pkmsg = pkMessage.None;
                pkReceiveMsg = string.Empty;
            }
            else if (pkmsg.Equals(pkMessage.PkResponse))
            {
                Transform main = GameObject.FindWithTag("Canvas").transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0);
                int temp = main.childCount;
                Vector3 pos = new Vector3(-100, -100, -100);
                GameObject newFriend = Instantiate(pkResponsePrefab, pos, Quaternion.identity);
                newFriend.transform.parent = main;
                newFriend.transform.localScale = new Vector3(1, 1, 1);
                float y = -temp * newFriend.GetComponent<RectTransform>().rect.height;
                newFriend.transform.localPosition = new Vector3(0, y, 0);
                newFriend.GetComponentInChildren<Text>(true).text = pkReceiveMsg;
                // Three parents up from main is Canvas child 1, which holds the response list.
                main.parent.parent.parent.gameObject.SetActive(true);
                pkmsg = pkMessage.None;
                pkReceiveMsg = string.Empty;
            }
            else if (pkmsg.Equals(pkMessage.PkResult))
            {

                // Rows are added below any rows already there; nothing here clears earlier
                // results.
                Transform main = GameObject.FindWithTag("Canvas").transform.GetChild(3).GetChild(0).GetChild(2).GetChild(1).GetChild(0);

                // One result row is created per ranked entry, showing its name and score.
                for (int i = 0; i < scoreRank.Length; i++)
                {
                    int temp = main.childCount;
                    Vector3 pos = new Vector3(-100, -100, -100);
                    GameObject newFriend = Instantiate(pkResultPrefab, pos, Quaternion.identity);
                    newFriend.transform.parent = main;
                    newFriend.transform.localScale = new Vector3(1, 1, 1);
                    float y = -temp * newFriend.GetComponent<RectTransform>().rect.height;
                    newFriend.transform.localPosition = new Vector3(0, y, 0);
                    newFriend.GetComponentInChildren<Text>(true).text = nameRank[i] + " " + scoreRank[i];
                }
                // Four parents up from main is Canvas child 3, the result panel.
                main.parent.parent.parent.parent.gameObject.SetActive(true);
                pkmsg = pkMessage.None;
                pkReceiveMsg = string.Empty;
            }
        }

    }

    //连接请求
    public void ConnectToServer()
    {

        // Lets the player and Update keep running while the app is unfocused, so flags set by the
        // threads are still shown.
        Application.runInBackground = true;
        clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // IPAddress.Parse sits outside the try, so a malformed ipAdress throws to the caller
        // instead of being logged.
        IPAddress ip = IPAddress.Parse(ipAdress);
        IPEndPoint point = new IPEndPoint(ip, port);
        try
        {
            // Connect blocks the calling thread until it succeeds or fails. The threads start only
            // after it, because both loops stop as soon as Connected is false. Any exception from
            // here to InvokeRepeating, including a failed account Send, lands in the catch and is
            // logged as a failed connect.
            clientSocket.Connect(point);
            //开启接收永线程
            tReceive.Start();
            tMessageQueue.Start();
            //提交自己的id
            CommitMyAccount();
            InvokeRepeating("HeartBeat", 20, 300);
        }
        catch (Exception)
        {
            Debug.Log("连接失败");
        }
    }

    //提交自己的账户，当自己登录时候使用
    public void CommitMyAccount()
    {
        // Sends "myAccount:<account>,firstHeart:<seconds since 1970 UTC>=" and assumes the socket
        // is connected.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        //名字存储在userAccount
        int timestamp = (int)ts.TotalSeconds;
        string requestMes = "myAccount:" + UserInfoManager.GetInstance().userAccount + ",firstHeart:" + timestamp + "=";
        byte[] commitAccount = System.Text.Encoding.UTF8.GetBytes(requestMes);
        clientSocket.Send(commitAccount);
        Debug.Log("我提交了我的账号：" + UserInfoManager.GetInstance().userAccount);
    }

    //在addPanel中寻找指定账号
    public void SearchAccount()
    {
        // An empty box shows a warning through updateMsginfo on the next frame instead of
        // querying.
        if (serachAccount.text.Equals(string.Empty) || serachAccount.text.Equals(null))
        {
            message = "搜索不能为空！";
            updateMsginfo = true;
            return;
        }
        // GetSelectAccountCallBack removes itself from the event when a reply arrives.
        BackServer.GetInstance().FindPassBackEvent += GetSelectAccountCallBack;
        BackServer.GetInstance().PostTo_CheckInfo("findbackPassword", "t_user_account|" + serachAccount.text);
    }

    //获得查找账号的回调
    public void GetSelectAccountCallBack(string msg)
    {
        // Only the exact reply "账号已经存在!" counts as found and enables the add button in rects[15];
        // any other reply is reported as not found.
        if (msg.Equals("账号已经存在!"))
        {
            message = "查找成功！";
            updateMsginfo = true;
            //添加按钮可以响应
            UIManager.GetInstance().rects[15].transform.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
        }
        else
        {
            message = "查找的账号不存在！";
            updateMsginfo = true;
        }
        BackServer.GetInstance().FindPassBackEvent -= GetSelectAccountCallBack;
    }

    //发送添加好友请求
    public void AddAccount()
    {
        // The request "addAccount:<account>=" is built first but sent only after three checks
        // pass: the box is not empty, the account is not already in the '@'-joined friendsInfo,
        // and it is not the user's own account.
        string addMsg = serachAccount.text;
        byte[] data = System.Text.Encoding.UTF8.GetBytes("addAccount:" + addMsg + "=");
        if (serachAccount.text.Equals(string.Empty) || serachAccount.text.Equals(null))
        {
            message = "添加不能为空！";
            updateMsginfo = true;
            return;
        }
        //判断重复添加
        var info = UserInfoManager.GetInstance().friendsInfo;
        if (info != null && info != string.Empty)
        {
            var temp = info.Split(new char[1] { '@' });

            foreach (var item in temp)
            {
                if (item.Equals(addMsg))
                {
                    message = "该用户已经是您的好友！";
                    updateMsginfo = true;
                    return;
                }
            }
        }


        //判断自己添加自己
        var perAccount = UserInfoManager.GetInstance().userAccount;
        if (perAccount != null && perAccount != string.Empty)
        {
            if (addMsg.Equals(perAccount))
            {
                message = "不可以添加自己为好友！";
                updateMsginfo = true;
                return;
            }
        }


        clientSocket.Send(data);
        Debug.Log("trying to add");
        UIManager.GetInstance().OnbackListener();

    }

    //接受服务器的消息:同意添加
    public void AccectAdd()
    {
        // Sends "acceptAdd:<account>=", or "acceptAdd:dentist,<account>=", for the last request
        // parsed, since requestFriend and isDentist hold only the most recent one.
        string acceptmsg = "acceptAdd:";
        if (isDentist)
        {
            acceptmsg = acceptmsg + "dentist,";
        }
        acceptmsg = acceptmsg + requestFriend;
        byte[] acceptmes = System.Text.Encoding.UTF8.GetBytes(acceptmsg + "=");
        clientSocket.Send(acceptmes);
        Console.WriteLine(acceptmsg);
        requestPanel.SetActive(false);
        background.SetActive(false);
        //更新家长好友列表
        if (isDentist)
        {
            isDentist = false;
        }
        else
        {
            //添加成功的回调，双方将彼此更新
            Debug.Log(requestFriend);
            // For a parent request, the name query adds the new friend's row through
            // SelectAccountName; an empty requestFriend skips it.
            if (requestFriend == null || requestFriend == string.Empty)
                return;
            BackServer.GetInstance().OnSelectFriendName += SelectAccountName;
            BackServer.GetInstance().PostTo_SelectInfo("selectAccountName", "t_user_account|" + requestFriend);
        }

    }

    /// <summary>
    /// Expects "name,id,..." from the name query: info[0] becomes the row text and info[1] the id.
    /// A reply without a comma throws when info[1] is read, after the row and the name are already
    /// added. For "abc,42", a row "abc" is added, and "abc" and "42" are appended to the '@'-joined
    /// name and id lists.
    /// </summary>
    public void SelectAccountName(string backinfo)
    {
        string[] info = backinfo.Split(new char[1] { ',' });
        string selectUser = info[0];
        Debug.Log(selectUser);
        if (selectUser == string.Empty || selectUser == null)
        {
            // An empty name is shown as "Friend".
            selectUser = "Friend";
        }
        int count = friendList.childCount;
        Vector3 pos = new Vector3(-100, -100, -100);
        GameObject newFriend = Instantiate(friendPrefabs, pos, Quaternion.identity);
        newFriend.transform.parent = friendList;
        newFriend.transform.localScale = new Vector3(1, 1, 1);
        // Rows stack downward by count times row height, like the PK rows in Update.
        float y = -count * newFriend.GetComponent<RectTransform>().rect.height;
        newFriend.transform.localPosition = new Vector3(0, y, 0);
        newFriend.GetComponentInChildren<Text>(true).text = selectUser;

        string all = UserInfoManager.GetInstance().parentFriendsName;
        if (all == string.Empty || all == null)
        {
            all = selectUser;
        }
        else
        {
            all = all + "@" + selectUser;
        }
        UserInfoManager.GetInstance().parentFriendsName = all;
        string allId = UserInfoManager.GetInstance().ParentFriendLisetIds;
        if (allId == null || allId == string.Empty)
        {
            allId = info[1];
        }
        else
        {
            allId = allId + "@" + info[1];
        }
        UserInfoManager.GetInstance().ParentFriendLisetIds = allId;
        // Unsubscribes so a later name reply does not add another row here.
        BackServer.GetInstance().OnSelectFriendName -= SelectAccountName;
    }



    //拒绝服务器的消息:拒绝添加
    public void RefuseAdd()
    {
        // Sends "refuseAdd:<account>=", with "dentist," before the account for a dentist, clearing
        // isDentist first; the friend lists are left unchanged.
        string refuseMes = "refuseAdd:";
        if (isDentist)
        {
            isDentist = false;
            refuseMes = refuseMes + "dentist,";
        }
        refuseMes = refuseMes + requestFriend;
        byte[] data = System.Text.Encoding.UTF8.GetBytes(refuseMes + "=");
        clientSocket.Send(data);
        requestPanel.SetActive(false);
        background.SetActive(false);

    }

    bool updateActive;

    public int sceneIndex;
    //接收服务器发送的消息
    void ReceiveMessage()
    {
        // Loops on this thread until the socket closes. Text read while Gaming goes to
        // messageQueue under its lock for MessageQueueHandle. All other text is parsed at once,
        // with the same tags, order and formats as that method but without its pauses. The data
        // buffer is a field reused by every read.
        while (true)
        {
            // Connected only reflects the last operation. A closed peer makes Receive return 0,
            // which ends this loop below.
            if (!clientSocket.Connected)
            {
                break;
            }
            // Receive returns however many bytes arrived, up to 1024, so one read can hold part of
            // a message or several messages. The server ends each message with "=", but this code
            // does not split on it; only the trailing "=" is dropped.
            int length;
            try
            {
                length = clientSocket.Receive(data);
            }
            catch (Exception)
            {
                // Closing the socket in OnDestroy ends a Receive in progress with an exception.
                break;
            }
            if (length == 0)
            {
                // The server closed the connection.
                break;
            }
            // TrimEnd removes every trailing '=', so "AcceptAdd:abc=" becomes "AcceptAdd:abc".
            string recTemp = System.Text.Encoding.UTF8.GetString(data, 0, length).TrimEnd('=');
            if (UserInfoManager.GetInstance().gameState is GameState.Gaming)
            {
                lock (messageQueue) messageQueue.Add(recTemp);
                continue;
            }
            //更新添加好友的ui

            if (recTemp.Contains("AcceptAdd"))
            {
                string[] strArry = recTemp.Split(new char[1] { ':' });
                message = "添加成功,账号：" + strArry[1] + "接受了您的添加\n";
                backinfoFriend = strArry[1];
                //打开更新好友信息线程
                updateMsgBackInfo = true;
            }
            else if (recTemp.Contains("RefuseAdd"))
            {
                string[] strArry = recTemp.Split(new char[1] { ':' });
                message = "添加失败,账号：" + strArry[1] + "拒绝您的添加\n";
                backinfoFriend = strArry[1];
                updateMsgBackInfo = true;
            }
            else if (recTemp.Contains("requestFriend"))
            {
                string[] strArry = recTemp.Split(new char[1] { ':' });
                isDentist = false;
                if (strArry[1].Contains("dentist"))
                {
                    isDentist = true;
                    string[] info = strArry[1].Split(new char[1] { ',' });
                    requestFriend = info[1];
                    dentistName = info[2];
                    hospital = info[3];
                    phoneNum = info[4];
                    dentistEmail = info[5];
                }
                else
                {
                    requestFriend = strArry[1];
                }
                updateActive = true;

            }
            //牙医或者指定孩子的建议
            else if (recTemp.Contains("proposeMsg"))
            {
                isDentist = true;
                string[] infomation = recTemp.Split(new char[2] { ':', ',' });
                foreach (var item in infomation)
                {
                    Debug.Log(item);
                }
                proposeMsg = infomation[3];
                dentistName = infomation[6];
                message = "牙医" + dentistName + "向你发送了建议:\n" + proposeMsg;
                dentistSug = string.Format("来自牙医{0}的建议:\n{1}", dentistName, proposeMsg);
                recvChildId = infomation[2];
                //打开更新好友信息线程
                updateMsgBackInfo = true;
            }
            else if (recTemp.Contains("updateDefineTime"))
            {
                // StartToSelectDefineTime is called here on the receive thread, not in Update.
                string[] childToDefineTime = recTemp.Split(new char[2] { ':', ',' });
                if (childsListCenter.ContainsKey(childToDefineTime[1]))
                    childsListCenter[childToDefineTime[1]].StartToSelectDefineTime();
                if (childsListMain.ContainsKey(childToDefineTime[1]))
                    childsListMain[childToDefineTime[1]].StartToSelectDefineTime();
            }

            else if (recTemp.Contains("PKInvite"))
            {
                Debug.Log("收到服务器消息：" + recTemp);
                string[] pk = recTemp.Split(new char[1] { ':' });
                string[] pkInfo = pk[1].Split(new char[1] { '#' });
                pkInviterAccount = pkInfo[0];
                pkInviterId = pkInfo[1];
                pkInviterName = pkInfo[2];
                Debug.Log("gameMode:" + pkInfo[3]);
                PkInviterGameMode = pkInfo[3];
                childId = pkInfo[4];
                pkReceiveMsg = pkInviterName + "邀请你进行" + pkInviterGameModeIns + "游戏";
                Debug.Log(pkReceiveMsg);
                pkmsg = pkMessage.PkInvite;
            }
            else if (recTemp.Contains("PKResponse"))
            {
                Debug.Log("收到服务器消息：" + recTemp);
                string[] pkR = recTemp.Split(new char[1] { '%' });
                string[] pk = pkR[0].Split(new char[1] { ':' });
                string[] pkInfo = pkR[1].Split(new char[1] { '#' });
                if (pk[1].Equals("PKAce"))
                {
                    pkReceiveMsg = pkInfo[2] + "接受了你的pk邀请";
                    Debug.Log(pkReceiveMsg);
                }
                else
                {
                    pkReceiveMsg = pkInfo[2] + "拒绝了你的邀请";
                    Debug.Log(pkReceiveMsg);
                }
                pkmsg = pkMessage.PkResponse;
            }
            else if (recTemp.Contains("PKResult"))
            {
                Debug.Log("收到服务器消息：" + recTemp);
                string[] pkR = recTemp.Split(new char[1] { ':' });
                string[] pkInfos = pkR[1].Split(new char[1] { '%' });
                string[] mAccount = new string[pkInfos.Length];
                string[] mName = new string[pkInfos.Length];
                int[] mScore = new int[pkInfos.Length];
                for (int i = 0; i < pkInfos.Length; i++)
                {
                    string[] pkInfo = pkInfos[i].Split(new char[1] { '#' });
                    mScore[i] = int.Parse(pkInfo[2]);
                    mAccount[i] = pkInfo[0];
                    mName[i] = pkInfo[1];
                }
                for (int i = 0; i < mScore.Length - 1; i++)
                {
                    for (int j = i + 1; j < mScore.Length; j++)
                    {

                        if (mScore[i] < mScore[j])
                        {
                            int temp = mScore[i];
                            string tempAccount = mAccount[i];
                            string tempName = mName[i];
                            mScore[i] = mScore[j];
                            mScore[j] = temp;
                            mAccount[i] = mAccount[j];
                            mAccount[j] = tempAccount;
                            mName[i] = mName[j];
                            mName[j] = tempName;
                        }
                    }
                }
                scoreRank = mScore;
                nameRank = mName;
                pkmsg = pkMessage.PkResult;
            }
        }
    }

    /// <summary>
    /// Sends "MyScore:&lt;pkInviterAccount&gt;%&lt;child id&gt;#&lt;last score&gt;=".
    /// pkInviterAccount is the inviter's account after a received PKInvite, or the user's own
    /// account after SponsorPKResponse, so the score is tied to whoever started the PK.
    /// </summary>
    public void CommitMyScore()
    {
        string msg = "MyScore:" + pkInviterAccount + "%" + SceneInfoSync.Instance.GrusherId
            + "#" + SceneInfoSync.Instance._lastScore + "=";
        byte[] result = System.Text.Encoding.UTF8.GetBytes(msg);
        clientSocket.Send(result);
    }
    //邀请玩伴pk
    public void SponsorPKResponse(string childsInfo)
    {
        // Returns without sending when ConnectToServer never created a socket.
        if (clientSocket == null)
        {
            return;
        }
        // Request format: "PKReQuest:<child id>+<child name>+<game mode>%<childsInfo>=".
        string msgString = "PKReQuest:" + SceneInfoSync.Instance.GrusherId + "+" + SceneInfoSync.Instance.grusherName + "+" + SceneInfoSync.Instance.gameMode.ToString();
        msgString = msgString + "%" + childsInfo;
        // Recording the user's own account here makes CommitMyScore address the score to this side
        // as the starter.
        pkInviterAccount = UserInfoManager.GetInstance().userAccount;
        byte[] data = System.Text.Encoding.UTF8.GetBytes(msgString + "=");
        clientSocket.Send(data);
    }
    public void PKResponse()
    {
        Debug.Log("====================================接受");
        if (response.Equals("accpet"))
        {
            // When accepting, the child under this fixed path in rects[0] whose grusherId equals
            // the invite's childId is copied into SceneInfoSync first, so the reply carries that
            // child's id and name. With no match, SceneInfoSync keeps its earlier values.
            Transform main = UIManager.GetInstance().rects[0].transform.GetChild(0).GetChild(1).GetChild(0);
            int count = main.childCount;
            for (int i = 0; i < count; i++)
            {
                Childs child = main.GetChild(i).GetComponent<Childs>();
                if (child.grusherId == childId)
                {
                    SyncChildInfo(child);
                    break;
                }
            }
            // Canvas child 2 is the invite list that Update opened.
            GameObject.FindWithTag("Canvas").transform.GetChild(2).gameObject.SetActive(false);
            // The reply "PKResponse:PKAce%<inviter account>#<child id>#<child name>=" is split on
            // '%' and '#' by the receiving side, which reads the name at index 2.
            string requestMes = "PKResponse:PKAce%" + pkInviterAccount + "#" + SceneInfoSync.Instance.GrusherId
                + "#" + SceneInfoSync.Instance.grusherName + "=";
            byte[] commitAccount = System.Text.Encoding.UTF8.GetBytes(requestMes);
            clientSocket.Send(commitAccount);
            Debug.Log(gameMode.ToString());
        }

        else
        {
            // A refusal uses the same layout with "PKRef" and carries whichever child
            // SceneInfoSync already holds.
            string requestMes = "PKResponse:PKRef%" + pkInviterAccount + "#" + SceneInfoSync.Instance.GrusherId
                + "#" + SceneInfoSync.Instance.grusherName + "=";
            byte[] commitAccount = System.Text.Encoding.UTF8.GetBytes(requestMes);
            clientSocket.Send(commitAccount);
            GameObject.FindWithTag("Canvas").transform.GetChild(2).gameObject.SetActive(false);
        }
    }

    public void SyncChildInfo(Childs child)
    {
        // Sets Identity to 1 and copies the child's profile and game counters into the shared
        // SceneInfoSync instance.
        SceneInfoSync.Instance.Identity = 1;
        SceneInfoSync.Instance.GrusherId = child.grusherId;
        SceneInfoSync.Instance.grusherSex = child.grusherSex;
        SceneInfoSync.Instance.parentId = child.parentId;
        SceneInfoSync.Instance.grusherUseHand = child.grusherUseHand;
        SceneInfoSync.Instance.grusherName = child.grusherName;
        SceneInfoSync.Instance.grusherAge = child.grusherage;
        SceneInfoSync.Instance.unlockXYX = child.unlockXYX;
        SceneInfoSync.Instance.BrushSchedule = child.BrushSchedule;
        SceneInfoSync.Instance.totalScore = child.totalScore;
        SceneInfoSync.Instance.gameCountALL = child.gameCountALL;
        SceneInfoSync.Instance.gameCountSBB = child.gameCountSBB;
        SceneInfoSync.Instance.gameCountXYX = child.gameCountXYX;
        SceneInfoSync.Instance.flowerCount = child.flowerCount;
    }

    public void CloseInfo()
    {
        // Clears the text before hiding, so the next show starts empty.
        infoPanel.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        infoPanel.SetActive(false);
    }

    void OnDisable()
    {
        // Unity calls OnDisable before OnDestroy, so "Close=" goes out before the socket is shut
        // down; a Send on a socket that never connected throws, and that is caught and logged.
        if (clientSocket != null)
        {
            byte[] exitData = System.Text.Encoding.UTF8.GetBytes("Close=");
            try
            {
                clientSocket.Send(exitData);
            }
            catch (Exception)
            {
                Debug.Log("客户端未连接");
            }
        }
    }
    //退出时关闭连接
    private void OnDestroy()
    {
        if (clientSocket != null)
        {

            try
            {
                // Shutdown throws on a socket that never connected; that case is caught and
                // logged.
                clientSocket.Shutdown(SocketShutdown.Both);
                clientSocket.Close();
            }
            catch (Exception)
            {
                Debug.Log("客户端未连接");
            }
        }
    }


}
