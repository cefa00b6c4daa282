/*
 * Each test instance starts its own HTTP and social test servers. It builds the scene under an
 * inactive root, creates two Client apps that share one row template, and only then activates the
 * root and runs a frame. Tests drive the clients through their public methods, or make the social
 * server send raw "verb:args" lines. They then wait on polled conditions: panels turning active,
 * queue counts, rows added, or lines and HTTP requests the servers recorded. Parent, Connect,
 * Request and Challenge build the shared preconditions in order. Dispose resets the host before it
 * stops either server.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BrushingScene;

// The social client: two parents' apps on one engine host, each with its Client and the panels it
// shows, against the social server stand-in (and the HTTP stand-in). BackServer, the parent's and
// child's data, the UI manager and the tagged Canvas are the scene's single ones, so a test sets the
// parent's account before each app acts. Everything is kept across scene loads, as the client is.
public class SocialTests : TestHost, IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own pair of servers.
    /// </summary>
    readonly AppServer app = AppServer.Start();
    readonly SocialServer social = SocialServer.Start();
    readonly BackServer server;
    readonly UserInfoManager user;
    readonly SceneInfoSync sync;
    readonly UIManager ui;
    readonly Transform root, canvas;
    readonly Client a, b;

    public SocialTests()
    {
        root = new GameObject("Social").transform;
        // Unity holds back Awake and OnEnable on an inactive object, so the root stays off until
        // every field below is set.
        root.gameObject.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(root);
        server = Add<BackServer>("BackServer", root);
        server.serverAddress = app.AppAddress;
        user = Add<UserInfoManager>("UserInfo", root);
        sync = Add<SceneInfoSync>("SceneInfoSync", root);
        ui = Add<UIManager>("UIManager", root);
        ui.AvatarChoose = new Sprite[1];
        // Sixteen panels for the UI manager. Panel 15's button at child path 0,2 starts
        // non-interactable, so the search test can see the add button switch on.
        ui.rects = Enumerable.Range(0, 16).Select(i => Add("panel" + i, root)).ToArray();
        MainScene.At<Button>(ui.rects[15].transform, 0, 2).interactable = false;
        canvas = Add("Canvas", root).transform;
        canvas.tag = "Canvas";
        // The challenge's panels: responses 1, invites 2, results 3 (rows deep under each).
        MainScene.At(canvas, 1, 0, 0, 0);
        MainScene.At(canvas, 2, 0, 0, 0);
        MainScene.At(canvas, 3, 0, 2, 1, 0);
        // The three challenge panels start hidden; a test knows a message was handled when its
        // panel turns active.
        for (int i = 1; i < 4; i++) canvas.GetChild(i).gameObject.SetActive(false);
        // One 100×40 row with a Text, kept across loads, serves as the template for the friend,
        // invite, response and result rows.
        var row = new GameObject("row", typeof(RectTransform));
        ((RectTransform)row.transform).rect = new Rect(0, 0, 100, 40);
        row.AddComponent<Text>();
        UnityEngine.Object.DontDestroyOnLoad(row);
        a = App("A", row);
        b = App("B", row);
        root.gameObject.SetActive(true);
        Host.Frame(0.05f);
    }

    Client App(string name, GameObject row)
    {
        // Each app dials the social server on the loopback address.
        var c = Add<Client>("Client" + name, root);
        c.ipAdress = "127.0.0.1";
        c.port = social.Port;
        c.serachAccount = Add<InputField>("search", c.transform);
        c.infoText = Add<Text>("info", c.transform);
        c.requestPanel = Add("request", c.transform);
        // The request panel's text is child 1 and the info panel's is child 0, the one the Text
        // helper reads.
        MainScene.At<Text>(c.requestPanel.transform, 1);
        c.infoPanel = Add("infoPanel", c.transform);
        MainScene.At<Text>(c.infoPanel.transform, 0);
        c.background = Add("background", c.transform);
        c.friendList = Add("friends", c.transform).transform;
        c.friendPrefabs = c.pkInvatePrefab = c.pkResponsePrefab = c.pkResultPrefab = row;
        // The panels start hidden, so an active panel shows a message arrived.
        c.requestPanel.SetActive(false);
        c.infoPanel.SetActive(false);
        c.background.SetActive(false);
        return c;
    }

    // The apps are closed before the servers, as when the phone leaves the app.
    public void Dispose()
    {
        Host.Reset();
        social.Dispose();
        app.Dispose();
    }

    static void Wait(Func<bool> done)
    {
        // Until polls for the condition; asserting afterwards turns a timeout into a test failure.
        Until(done);
        Assert.True(done());
    }

    // A parent registered on the HTTP server; returns the parent's id.
    string Parent(string account, string name)
    {
        string id = null;
        // The reply's JSON carries the new parent id. The insert body is comma-separated
        // "column|value" pairs.
        server.UserInsertInfoEvent += m => id = JsonMapper.ToObject<UserInfoManager.AccountInfo>(m).t_parent_id;
        server.PostToServer_Insert("t_parent_info", "t_user_account|" + account + ",t_parent_name|" + name);
        Wait(() => id != null);
        return id;
    }

    void Connect(Client c, string account)
    {
        user.userAccount = account;
        c.ConnectToServer();
        // The connection counts as made once the server has the announcement
        // "myAccount:<account>,firstHeart:".
        Wait(() => social.Got("myAccount:" + account + ",firstHeart:"));
    }

    // Both apps connected; A asks B to be friends and B's app shows the request.
    void Request()
    {
        Connect(a, "A");
        Connect(b, "B");
        // Connect(b) left the shared account at B, so it is set back before A acts.
        user.userAccount = "A";
        a.serachAccount.text = "B";
        a.AddAccount();
        // After AddAccount, panel 15 is inactive.
        Assert.False(ui.rects[15].activeSelf);
        Wait(() => b.requestPanel.activeSelf);
        // The request text embeds the requester's account, A.
        Assert.Equal("账号：A请求添加您为好友，是否接受？", b.requestInfo.text);
        Assert.True(b.background.activeSelf);
    }

    static string Text(GameObject panel) { return panel.transform.GetChild(0).GetComponent<Text>().text; }

    /// <summary>
    /// Holds the lock on the HTTP server's request list while counting calls to one path.
    /// </summary>
    int Asked(string path) { lock (app.Requests) return app.Requests.Count(r => r.Path == path); }

    [Fact]
    public void ConnectAnnouncesTheAccountBeatsAfter20SecondsAndDisablingSendsClose()
    {
        Connect(a, "A");
        // Any line from the server proves the read loop runs; here a refusal shows the info panel.
        social.Send("A", "RefuseAdd:B");
        Wait(() => a.infoPanel.activeSelf);
        // No heartbeat by 19 s, then one once 20 s have passed.
        Run(19);
        Assert.False(social.Got("heartTime:"));
        Run(1.1f);
        Wait(() => social.Got("heartTime:"));
        // Disabling the client's object makes it send Close to the server.
        a.gameObject.SetActive(false);
        Wait(() => social.Got("Close"));
    }

    [Fact]
    public void SearchAccountAsksWhetherTheAccountExistsAndEnablesTheAddButton()
    {
        // Registers B on the HTTP server, so a search for B succeeds and one for Z fails.
        Parent("B", "Bob");
        var add = ui.rects[15].transform.GetChild(0).GetChild(2).GetComponent<Button>();
        a.SearchAccount();
        // An empty search is answered on the client, within one frame.
        Host.Frame(0.05f);
        Assert.Equal("搜索不能为空！", a.infoText.text);
        a.serachAccount.text = "Z";
        a.SearchAccount();
        Wait(() => a.infoText.text == "查找的账号不存在！");
        Assert.False(add.interactable);
        a.serachAccount.text = "B";
        a.SearchAccount();
        Wait(() => a.infoText.text == "查找成功！");
        Assert.True(add.interactable);
    }

    [Fact]
    public void AddAccountSendsNothingForAnEmptyBoxAFriendOrOneself()
    {
        // Not connected: sending would throw.
        user.userAccount = "A";
        // Friends are '@'-separated, so B counts as already a friend.
        user.friendsInfo = "C@B";
        foreach (var c in new[] { Tuple.Create("", "添加不能为空！"), Tuple.Create("B", "该用户已经是您的好友！"), Tuple.Create("A", "不可以添加自己为好友！") })
        {
            a.serachAccount.text = c.Item1;
            a.AddAccount();
            Host.Frame(0.05f);
            Assert.Equal(c.Item2, a.infoText.text);
        }
    }

    [Fact]
    public void AFriendRequestShowsTheRequestAndARefusalComesBackUntilClosed()
    {
        Request();
        // Refusing hides B's panel and sends refuseAdd with the requester's account. A's app shows
        // a newline-terminated failure text and adds no row.
        b.RefuseAdd();
        Assert.False(b.requestPanel.activeSelf);
        Wait(() => a.infoPanel.activeSelf);
        Assert.True(social.Got("refuseAdd:A"));
        Assert.Equal("添加失败,账号：B拒绝您的添加\n", Text(a.infoPanel));
        Assert.Equal(0, a.friendList.childCount);
        // Closing hides the info panel and empties its text.
        a.CloseInfo();
        Assert.False(a.infoPanel.activeSelf);
        Assert.Equal("", Text(a.infoPanel));
    }

    [Fact]
    public void AnAcceptedRequestAddsRowsAndTheRequesterPlayingSavesItsFriendsOnceTheGameIsLeft()
    {
        string idA = Parent("A", "Ann"), idB = Parent("B", "Bob");
        Request();
        // A's child is playing: A's app keeps what arrives for later.
        user.gameState = GameState.Gaming;
        // B's app adds the row and stores A's name and id in the shared UserInfoManager.
        b.AccectAdd();
        Assert.False(b.requestPanel.activeSelf);
        Wait(() => b.friendList.childCount == 1);
        Assert.Equal("Ann", user.parentFriendsName);
        Assert.Equal(idA, user.ParentFriendLisetIds);
        // A's reply is queued rather than shown; a further second passes with the info panel still
        // hidden.
        Wait(() => a.messageQueue.Count == 1);
        Run(1);
        Assert.False(a.infoPanel.activeSelf);

        user.userAccount = "A";
        // Confirming a leave lets A's app work through its queue.
        Add<Gamebutton>("Leave", root).SureClick();
        Wait(() => a.friendList.childCount == 1);
        // The single UserInfoManager now holds both apps' additions.
        Assert.Equal("添加成功,账号：B接受了您的添加\n", Text(a.infoPanel));
        // Names and ids are '@'-joined in the order added: B's addition of Ann first, then A's of
        // Bob.
        Assert.Equal("Ann@Bob", user.parentFriendsName);
        Assert.Equal(idA + "@" + idB, user.ParentFriendLisetIds);
        Assert.Equal("B", user.friendsInfo);
        // A's app posts its friends once, with account A and friend list B.
        Wait(() => Asked("login/updateParentFriends.do") == 1);
        lock (app.Requests)
        {
            var update = app.Requests.Last(r => r.Path == "login/updateParentFriends.do").Form;
            Assert.Equal("A B", update["t_user_account"] + " " + update["t_parent_friends"]);
        }
    }

    [Fact]
    public void AReplyForAFriendAlreadyListedIsShownAndAskedOnce()
    {
        Parent("B", "Bob");
        Connect(a, "A");
        // B is already listed when the acceptance arrives. The row and the message still appear,
        // B's name is looked up once, and no friend-list update is posted.
        user.friendsInfo = "B";
        social.Send("A", "AcceptAdd:B");
        Wait(() => a.friendList.childCount == 1);
        Run(1);
        Assert.True(a.infoPanel.activeSelf);
        Assert.Equal(1, a.friendList.childCount);
        Assert.Equal(1, Asked("login/selectNameByAccount.do"));
        Assert.Equal(0, Asked("login/updateParentFriends.do"));
    }

    [Fact]
    public void AFriendsRowShowsTheFriendsName()
    {
        Parent("B", "Bob");
        Connect(a, "A");
        social.Send("A", "AcceptAdd:B");
        Wait(() => a.friendList.childCount == 1);
        Assert.Equal("Bob", MainScene.At<Text>(a.friendList, 0).text);
    }

    [Fact]
    public void ADentistsRequestShowsItsDetailsAndTheAnswersCarryTheDentistTag()
    {
        Connect(a, "A");
        foreach (var answer in new Action[] { a.AccectAdd, a.RefuseAdd })
        {
            // A dentist's request names a doctor and a clinic. Both the accept and the refuse
            // reply carry "dentist,doc1", and neither adds a row.
            social.Send("A", "requestFriend:dentist,doc1,Lee,City Clinic,555,lee@clinic");
            Wait(() => a.requestPanel.activeSelf);
            Assert.Equal(" Dr.Lee at City Clinic would like to track your progress", a.requestInfo.text);
            answer();
            Assert.False(a.requestPanel.activeSelf);
        }
        Wait(() => social.Got("refuseAdd:dentist,doc1"));
        Assert.True(social.Got("acceptAdd:dentist,doc1"));
        Assert.Equal(0, a.friendList.childCount);
    }

    [Fact]
    public void ADentistsAdviceIsShownAndKeptUnderTheChild()
    {
        Connect(a, "A");
        // The advice is shown with one prefix and stored under "<childId>_lastAdvise", here
        // c1_lastAdvise, with another.
        social.Send("A", "proposeMsg:childId:c1,Brush longer,dentist:doc1,Lee");
        Wait(() => a.infoPanel.activeSelf);
        Assert.Equal("牙医Lee向你发送了建议:\nBrush longer", Text(a.infoPanel));
        Assert.Equal("来自牙医Lee的建议:\nBrush longer", PlayerPrefs.GetString("c1_lastAdvise"));
    }

    [Fact]
    public void ADentistsAdviceDuringAGameIsKeptUnderTheChildOnceTheGameIsLeft()
    {
        Connect(a, "A");
        user.gameState = GameState.Gaming;
        // The queue thread sees the game before the advice comes.
        Thread.Sleep(100);
        social.Send("A", "proposeMsg:childId:c1,Brush longer,dentist:doc1,Lee");
        // Advice arriving mid-game waits in the queue until the game state is NotGaming.
        Wait(() => a.messageQueue.Count == 1);
        user.gameState = GameState.NotGaming;
        Wait(() => a.infoPanel.activeSelf);
        Assert.Equal("来自牙医Lee的建议:\nBrush longer", PlayerPrefs.GetString("c1_lastAdvise"));
    }

    [Fact]
    public void UpdateDefineTimeMakesThatChildAskForItsBrushingTimes()
    {
        string id = null;
        server.GrusherInsertInfoEvent += m => id = JsonMapper.ToObject<Childs.GrusherReply>(m).t_grusher_id;
        // Define times are '@'-separated hour:minute pairs: 7:30 and 20:0.
        server.PostToServer_Insert("t_grusher_info", "t_grusher_name|Tom,t_define_time|7:30@20:0");
        Wait(() => id != null);
        var child = Add<Childs>("Tom", root);
        child.grusherId = id;
        // The child's UI needs an Image at path 3,2 and a Text at 0 before SetUI.
        MainScene.At<Image>(child.transform, 3, 2);
        MainScene.At<Text>(child.transform, 0);
        child.SetUI(2);
        Connect(a, "A");
        // The message names the child's id. The child stores the times under "<id>DefineTime", and
        // its second schedule entry is {20, 0}.
        social.Send("A", "updateDefineTime:" + id);
        Wait(() => child.BrushSchedule != null);
        Assert.Equal("7:30@20:0", PlayerPrefs.GetString(id + "DefineTime"));
        Assert.Equal(new[] { 20, 0 }, child.BrushSchedule[1]);
    }

    // A's child Al challenges B's child Bea (a row of B's main list) at Shuabaibai; B sees the invite.
    void Challenge()
    {
        Connect(a, "A");
        Connect(b, "B");
        // B's child is a row nested under the main panel at path 0,1,0.
        var kid = Add<Childs>("Bea", MainScene.At(ui.rects[0].transform, 0, 1, 0));
        kid.grusherId = "cB";
        kid.grusherName = "Bea";
        kid.totalScore = 300;
        sync.GrusherId = "cA";
        sync.grusherName = "Al";
        sync.gameMode = GameMode.Shuabaibai;
        user.userAccount = "A";
        // The target is "account#childId"; sync holds A's child and the chosen game.
        a.SponsorPKResponse("B#cB");
        // The message lives until B's next frame turns it into the invite's row.
        Assert.True(SpinWait.SpinUntil(() => b.pkReceiveMsg != "", 10000));
        // The invite text uses A's child's name and the game's display name.
        Assert.Equal("Al邀请你进行刷白白游戏", b.pkReceiveMsg);
        Assert.Equal(GameMode.Shuabaibai, b.gameMode);
        Wait(() => canvas.GetChild(2).gameObject.activeSelf);
        // B's invite list holds exactly one row.
        Assert.Equal(1, MainScene.At(canvas, 2, 0, 0, 0).childCount);
    }

    [Fact]
    public void AnAcceptedChallengeTakesBothScoresAndBothSeeTheResult()
    {
        Challenge();
        // With the response left at its default, this accepts. The invite panel hides and sync
        // switches to B's child, with Identity 1.
        b.PKResponse();
        Assert.False(canvas.GetChild(2).gameObject.activeSelf);
        // The invited child became the one playing.
        Assert.Equal("cB", sync.GrusherId);
        Assert.Equal("Bea", sync.grusherName);
        Assert.Equal(300, sync.totalScore);
        Assert.Equal(1, sync.Identity);
        Assert.True(SpinWait.SpinUntil(() => a.pkReceiveMsg != "", 10000));
        Assert.Equal("Bea接受了你的pk邀请", a.pkReceiveMsg);
        Wait(() => canvas.GetChild(1).gameObject.activeSelf);

        // B commits 95 as cB; sync then switches to cA and A commits 80.
        sync._lastScore = 95;
        b.CommitMyScore();
        sync.GrusherId = "cA";
        sync._lastScore = 80;
        a.CommitMyScore();
        // Both lines carry account A, the value left in the shared UserInfoManager, in the form
        // "MyScore:<account>%<childId>#<score>".
        Wait(() => social.Got("MyScore:A%cA#80") && social.Got("MyScore:A%cB#95"));
        // Each app adds a row per player to the result list.
        Wait(() => MainScene.At(canvas, 3, 0, 2, 1, 0).childCount == 4);
        Assert.True(canvas.GetChild(3).gameObject.activeSelf);
    }

    [Fact]
    public void ARefusedChallengeTellsTheInviter()
    {
        Challenge();
        sync.GrusherId = "cB";
        sync.grusherName = "Bea";
        // "no" turns the response into a refusal.
        b.response = "no";
        b.PKResponse();
        Assert.False(canvas.GetChild(2).gameObject.activeSelf);
        Assert.True(SpinWait.SpinUntil(() => a.pkReceiveMsg != "", 10000));
        Assert.Equal("Bea拒绝了你的邀请", a.pkReceiveMsg);
    }

    [Fact]
    public void ChallengeInviteAndResponseRowsShowTheirMessages()
    {
        Connect(a, "A");
        // An invite fills panel 2's row, and an accepted response fills panel 1's.
        social.Send("A", "PKInvite:B#cM#Mira#Xiaoyaxian#cA");
        Wait(() => canvas.GetChild(2).gameObject.activeSelf);
        social.Send("A", "PKResponse:PKAce%B#cJ#Jonah");
        Wait(() => canvas.GetChild(1).gameObject.activeSelf);
        Assert.Equal("Mira邀请你进行小牙仙游戏", MainScene.At<Text>(canvas, 2, 0, 0, 0, 0).text);
        Assert.Equal("Jonah接受了你的pk邀请", MainScene.At<Text>(canvas, 1, 0, 0, 0, 0).text);
    }

    [Fact]
    public void ChallengeResultRowsShowTheRankedNamesAndScores()
    {
        Connect(a, "A");
        // Rows are ranked by score, highest first: Jonah 412 comes before Mira 388.
        social.Send("A", "PKResult:B#Mira#388%C#Jonah#412");
        Wait(() => canvas.GetChild(3).gameObject.activeSelf);
        Assert.Equal("Jonah 412", MainScene.At<Text>(canvas, 3, 0, 2, 1, 0, 0).text);
        Assert.Equal("Mira 388", MainScene.At<Text>(canvas, 3, 0, 2, 1, 0, 1).text);
        // The server's "=" after the last score is not part of it.
        social.Send("A", "PKResult:B#Mira#90%C#Jonah#80=");
        // The second result adds two more rows to the same list. Jonah 80 sits at index 3 after
        // Mira 90, so the ranking holds and the '=' is dropped.
        Wait(() => MainScene.At(canvas, 3, 0, 2, 1, 0).childCount == 4);
        Assert.Equal("Jonah 80", MainScene.At<Text>(canvas, 3, 0, 2, 1, 0, 3).text);
    }

    [Fact]
    public void AServerClosingTheConnectionEndsTheReading()
    {
        // A bare listener on a free port stands in place of the social server, so the test
        // controls when the connection closes.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        a.port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // While gaming, any line read would be queued, so an empty queue after the server shuts
        // its send side shows nothing was read.
        user.gameState = GameState.Gaming;
        a.ConnectToServer();
        using (var s = listener.AcceptSocket())
        {
            s.Shutdown(SocketShutdown.Send);
            Thread.Sleep(200);
        }
        listener.Stop();
        Assert.Empty(a.messageQueue);
    }
}
