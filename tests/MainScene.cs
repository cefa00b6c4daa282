// The login/main scene for the account tests: the project's scripts on objects laid out as their
// child paths expect, wired as the scene file would wire them, BackServer pointed at the stand-in.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using static BrushingScene;

/// <summary>
/// Holds every object Build makes, so tests reach scripts and panels directly; Build is the only
/// code here that fills these fields.
/// </summary>
public class MainScene
{
    public GameObject Root;
    /// <summary>
    /// Thirty panel slots; UIManager and ChangeScene both get this same array, while LoginTest gets
    /// a copy with slots 4 and 5 swapped.
    /// </summary>
    public GameObject[] Panels = new GameObject[30];
    public BackServer Server;
    public UserInfoManager User;
    public SceneInfoSync Sync;
    public UIManager UI;
    public LoginTest Login;
    public FristLogin First;
    public MainFrame Main;
    public Ricimi.ChangeScene Change;
    public ProfileSeting Profile;
    public mybutton My;
    public SendtoServicer Service;
    public Sendbutton SendButton;
    public Timer SendTimer;
    public DataCenterScript Data;
    public ReadRegister Register;
    public RegNewGrusherScript RegChild;
    public Transform AddPanel;
    public Parentcontrol AddChild;
    public InputCheck_panel09 Check;
    public ShopItem Shop;


    // The node at the child indices below t, adding plain children on the way as the path needs.
    public static Transform At(Transform t, params int[] path)
    {
        // Walks one index at a time, appending plain nodes named c0, c1, ... while the current
        // node has too few children; At(t, 2) on a childless t creates c0, c1 and c2 and returns
        // c2, and a second call with the same path creates nothing.
        foreach (int i in path)
        {
            while (t.childCount <= i) Add("c" + t.childCount, t);
            t = t.GetChild(i);
        }
        return t;
    }

    public static T At<T>(Transform t, params int[] path) where T : Component
    {
        // The path is walked twice, but the first walk has already made every node, so the second
        // only finds them; a component is added only when the node has none of type T.
        return At(t, path).GetComponent<T>() ?? At(t, path).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Builds the whole scene under one root named "main" and returns it with every reference
    /// filled.
    /// </summary>
    public static MainScene Build(AppServer app)
    {
        var s = new MainScene();
        // Clears the static GUI.BoxShown so nothing recorded by an earlier scene in the same
        // process is still set.
        GUI.BoxShown = null;
        s.Root = new GameObject("main");
        // Kept inactive while wiring, so the scripts' Awake and OnEnable, which run on activation,
        // see their references already set rather than nulls.
        s.Root.SetActive(false);
        var root = s.Root.transform;
        s.Server = Add<BackServer>("BackServer", root);
        // The scene's BackServer uses the address the given AppServer listens on.
        s.Server.serverAddress = app.AppAddress;
        s.User = Add<UserInfoManager>("UserInfo", root);
        s.Sync = Add<SceneInfoSync>("SceneInfoSync", root);
        s.Data = Add<DataCenterScript>("DataCenter", root);

        var panels = Add("Panels", root).transform;
        // All thirty panels start hidden under one "Panels" node.
        for (int i = 0; i < s.Panels.Length; i++) (s.Panels[i] = Add("panel" + i, panels)).SetActive(false);
        // Creates the node at 2/0/0 under the parent centre and the child list; in panel 5 that
        // node is the list's own first child, the one ChildRows skips.
        At(s.Panels[4].transform, 2, 0, 0);
        At(s.Panels[5].transform, 2, 0, 0);
        s.UI = Add<UIManager>("UIManager", root);
        s.UI.rects = s.Panels;
        s.UI.AvatarChoose = new Sprite[6];
        // Six sprites with distinct names, avatar0 to avatar5.
        for (int i = 0; i < 6; i++) s.UI.AvatarChoose[i] = new Sprite { name = "avatar" + i };
        var shop = s.Panels[13].transform;
        // Shop panel 13 needs Text at 10/2, 10/4 and 8/3 and an Image at 5; At<T> also creates
        // every plain node on the way.
        At<Text>(shop, 10, 2); At<Text>(shop, 10, 4); At<Image>(shop, 5); At<Text>(shop, 8, 3);
        s.UI.itemsBrush = new GameObject[4];
        s.UI.itemsHero = new GameObject[4];
        // Four brush items under 11 and four hero items under 12, each with its child 6 created
        // and hidden.
        for (int i = 0; i < 4; i++)
        {
            s.UI.itemsBrush[i] = At(shop, 11, i).gameObject;
            s.UI.itemsHero[i] = At(shop, 12, i).gameObject;
            At(s.UI.itemsBrush[i].transform, 6).gameObject.SetActive(false);
            At(s.UI.itemsHero[i].transform, 6).gameObject.SetActive(false);
        }
        var bar = Add("ItemPages", root).transform;
        // itembar is the bar's child 0; the next two calls extend it to 0/0/3 and create children
        // 1 to 7 with a Text at 7/0, so the two page buttons are appended as children 8 and 9.
        s.UI.itembar = At(bar, 0).gameObject;
        At(bar, 0, 0, 3);
        At<Text>(bar, 7, 0);
        s.UI.PageButton = new[] { Add<Button>("brushes", bar), Add<Button>("heroes", bar) };
        s.Shop = Add<ShopItem>("Shop", root);

        // The child row of the main list (avatar at 3/2) and of the parental centre (avatar at 2/2).
        var row = Host.Prefab("childRow");
        row.AddComponent<Childs>();
        At<Text>(row.transform, 0);
        At<Image>(row.transform, 2, 2);
        At<Image>(row.transform, 3, 2);

        var canvas = Add("Canvas", root).transform;
        s.Login = Add<LoginTest>("Login", canvas);
        // LoginTest's panels are the scene's, but its 4 is the child list (UIManager's 5, whose first
        // row it hides) and its 5 the parent centre (UIManager's 4).
        s.Login.rects = (GameObject[])s.Panels.Clone();
        s.Login.rects[4] = s.Panels[5];
        s.Login.rects[5] = s.Panels[4];
        s.Login.InputPhone = Add<InputField>("phone", s.Login.transform);
        s.Login.InputPsd = Add<InputField>("password", s.Login.transform);
        s.Login.textfield = Add<InputField>("name", s.Login.transform);
        s.Login.remember = Add<Toggle>("remember", s.Login.transform);
        s.Main = Add<MainFrame>("MainFrame", canvas);
        s.Main.mainFrameChildPrefabs = row;
        s.Main.parentCenterChildPrefabs = row;
        // MainFrame and LoginTest refer to each other, set in both directions here.
        s.Main.M_UI = s.UI;
        s.Main.loginT = s.Login;
        s.Login.Main = s.Main;
        s.Change = Add<Ricimi.ChangeScene>("ChangeScene", canvas);
        s.Change.rects = s.Panels;
        s.First = Add<FristLogin>("FirstLogin", canvas);
        s.First.rects = new GameObject[5];
        // FristLogin gets five panels of its own, separate from the scene's thirty.
        for (int i = 0; i < 5; i++) s.First.rects[i] = Add("panel" + i, s.First.transform);
        s.First.InputPhone = Add<InputField>("phone", s.First.transform);
        s.First.InputPsd = Add<InputField>("password", s.First.transform);

        // The parent centre: the profile three levels under it, its settings panels at child 5.
        var centre = Add("ParentCentre", canvas).transform;
        s.Profile = At(centre, 0, 0, 0).gameObject.AddComponent<ProfileSeting>();
        At<Text>(s.Profile.transform, 0, 0, 3);
        s.Profile.newNameInput = Add<InputField>("newName", s.Profile.transform);
        s.Profile.newPassWordInput = Add<InputField>("newPassword", s.Profile.transform);
        s.Profile.feedbackInput = Add<InputField>("feedback", s.Profile.transform);
        // Runs before the Add calls on the centre below, so its children 0 to 5 are plain nodes
        // and MyButton, Service, SendButton and Timer follow them as children 6 to 9.
        At(centre, 5, 1);
        var utilities = Add("UI_Utilities", canvas).transform;
        // Creates the utilities' children 0 to 2 and hides 2 and 1; child 0 stays active.
        At(utilities, 2).gameObject.SetActive(false);
        At(utilities, 1).gameObject.SetActive(false);
        s.My = Add<mybutton>("MyButton", centre);
        s.My.user = s.User;
        s.My.name = Add<Text>("name", s.My.transform);
        // Six pages appended to mybutton's list in order, page0 to page5.
        for (int i = 0; i < 6; i++) s.My.myUIgameobject.Add(Add("page" + i, s.My.transform));
        s.Service = Add<SendtoServicer>("Service", centre);
        s.Service.inputfield = Add<InputField>("message", s.Service.transform);
        s.SendButton = Add<Sendbutton>("SendButton", centre);
        // The Sendbutton's own object gets a Button besides its time Text child.
        s.SendButton.gameObject.AddComponent<Button>();
        s.SendButton.TimeText = Add<Text>("time", s.SendButton.transform);
        s.SendTimer = Add<Timer>("Timer", centre);
        s.SendTimer.send = Add<Button>("send", s.SendTimer.transform);
        s.SendTimer.timeText = Add<Text>("time", s.SendTimer.transform);

        // The registration forms kept on the device.
        s.Register = Add<ReadRegister>("Register", canvas);
        s.Register.dataCenter = s.Data;
        // Each Visibility here toggles a separate "form" child, not its own object.
        s.Register.theWindow = Add<Visibility>("window", s.Register.transform);
        s.Register.theWindow.theObject = Add("form", s.Register.transform);
        s.Register.usernameField = Add<InputField>("user", s.Register.transform);
        s.Register.passwordField = Add<InputField>("password", s.Register.transform);
        s.Register.confirmPasswordField = Add<InputField>("password2", s.Register.transform);
        s.Register.emailField = Add<InputField>("email", s.Register.transform);
        s.Register.confirmEmailField = Add<InputField>("email2", s.Register.transform);
        s.RegChild = Add<RegNewGrusherScript>("RegGrusher", canvas);
        s.RegChild.grusherName = Add<InputField>("name", s.RegChild.transform);
        s.RegChild.dateOfBirth = Add<InputField>("birthday", s.RegChild.transform);
        s.RegChild.boy = Add<Toggle>("boy", s.RegChild.transform);
        s.RegChild.girl = Add<Toggle>("girl", s.RegChild.transform);
        s.RegChild.left = Add<Toggle>("left", s.RegChild.transform);
        s.RegChild.right = Add<Toggle>("right", s.RegChild.transform);
        s.RegChild.warningText = Add<Text>("warning", s.RegChild.transform);
        s.RegChild.thisWindow = Add<Visibility>("window", s.RegChild.transform);
        s.RegChild.thisWindow.theObject = Add("form", s.RegChild.transform);

        // The add-a-child panel: name row 8 and age row 9 (input at 3/0, first and second buttons
        // at 4/0 and 4/1), the checks on its child 10, Parentcontrol three levels under it.
        s.AddPanel = Add("AddChildPanel", canvas).transform;
        // Makes children 0 to 7 first, so the row loop below finds 8 and 9 next and the checks
        // land on a new child 10.
        At(s.AddPanel, 7, 3, 0);
        foreach (int r in new[] { 8, 9 })
        {
            At<InputField>(s.AddPanel, r, 3, 0);
            // Each row's first button starts non-interactable; the second keeps its default.
            At<Button>(s.AddPanel, r, 4, 0).interactable = false;
            At<Button>(s.AddPanel, r, 4, 1);
        }
        // InputCheck_panel09 gets the two row inputs as GameObjects, not as InputFields.
        s.Check = At(s.AddPanel, 10).gameObject.AddComponent<InputCheck_panel09>();
        s.Check.GrusherName = At(s.AddPanel, 8, 3, 0).gameObject;
        s.Check.DateofBirth = At(s.AddPanel, 9, 3, 0).gameObject;
        s.AddChild = At(s.AddPanel, 0, 0, 0).gameObject.AddComponent<Parentcontrol>();
        At(s.AddChild.transform, 0);
        s.AddChild.GrusherPrefab = row;
        s.AddChild.AddSession = new[] { Add("session0", canvas), Add("session1", canvas), Add("session2", canvas) };

        // Activation here runs the scripts' startup with every reference in place.
        s.Root.SetActive(true);
        return s;
    }

    // The child rows shown in the main list (its first child is the list's own).
    public List<Childs> ChildRows()
    {
        // Panel 5's node at 2/0 holds the rows; its child 0 is the 2/0/0 node made in Build, so
        // the loop starts at 1.
        var list = At(Panels[5].transform, 2, 0);
        var rows = new List<Childs>();
        // Rows come back in sibling order, and a child without a Childs component adds a null; a
        // list node with three children gives two entries.
        for (int i = 1; i < list.childCount; i++) rows.Add(list.GetChild(i).GetComponent<Childs>());
        return rows;
    }
}
