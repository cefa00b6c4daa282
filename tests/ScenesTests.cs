/*
 * Tests the app's scene flow by calling the handlers its buttons use and checking the active
 * scene, the panels shown and the state kept in SceneInfoSync, UserInfoManager, Glob and
 * PlayerPrefs. MainPanels builds a stand-alone main scene with a ChangeScene over 30 inactive
 * slots, and LoadingScene builds the Loading scene whose loader opens the scene named in
 * Glob.loadScenename. Scene loads take effect on the next Host.Frame, so each call that changes
 * scenes is followed by a frame before the check. Static flags such as Game.mBlueToothOpened,
 * Panel_Chnage.counter and Application.QuitCalled carry over between tests, so each test sets them
 * before use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static BrushingScene;

// The app around the games: the main panels and the scene changes, the Loading scene, the splash,
// the windows and the avatar steps, each through the handlers its buttons call.
public class ScenesTests : TestHost
{
    /// <summary>
    /// The name of the scene active now, read again on each access.
    /// </summary>
    static string Active { get { return SceneManager.GetActiveScene().name; } }

    // The main scene's panel switcher over its 30 slots, with the account, the child and the UI kept
    // as the scene keeps them; the profile's level text sits at 24/1/0 of slot 12.
    static Ricimi.ChangeScene MainPanels(out GameObject[] panels)
    {
        // Everything is added under an inactive root and activated once wired, so the components
        // start up with their references already set.
        var root = new GameObject("main");
        root.SetActive(false);
        Add<BackServer>("BackServer", root.transform);
        Add<UserInfoManager>("UserInfo", root.transform);
        Add<SceneInfoSync>("SceneInfoSync", root.transform).grusherId = "kid";
        Add<UIManager>("UIManager", root.transform);
        var change = Add<Ricimi.ChangeScene>("ChangeScene", root.transform);
        change.rects = panels = new GameObject[30];
        for (int i = 0; i < 30; i++) (panels[i] = Add("panel" + i, root.transform)).SetActive(false);
        // The profile's level text is set to "3" at child path 24/1/0 of slot 12, where
        // CloseProfile reads it.
        MainScene.At<Text>(panels[12].transform, 24, 1, 0).text = "3";
        root.SetActive(true);
        Host.Frame(0.05f);
        return change;
    }

    // The Loading scene: the loader and the spinning ring.
    static Transform LoadingScene()
    {
        // Built inactive like the main scene, so the loader starts with the ring already in place.
        var root = new GameObject("Loading");
        root.SetActive(false);
        Add<Loading>("Loader", root.transform);
        var ring = Add<quanUpdata>("Ring", root.transform).transform;
        root.SetActive(true);
        return ring;
    }

    [Fact]
    public void ThePanelsOpenAndCloseTheProfileKeepsItsLevelAndAConnectedBrushEntersTheGameThroughLoading()
    {
        GameObject[] panels;
        var change = MainPanels(out panels);
        // The profile opens slot 0 with slot 12; closing it copies the level text "3" into
        // defaultLevel.
        change.ChangeToProfile();
        Assert.True(panels[0].activeSelf && panels[12].activeSelf);
        change.CloseProfile();
        Assert.False(panels[12].activeSelf);
        Assert.Equal("3", SceneInfoSync.Instance.defaultLevel);
        change.CloseSelf(0);
        Assert.False(panels[0].activeSelf);

        // The brush counts as connected, so the game goes straight through Loading; the flag is
        // cleared again at the end because it is static.
        Game.mBlueToothOpened = true;
        var sync = SceneInfoSync.Instance;
        var user = UserInfoManager.GetInstance();
        change.EnterYachengbao();
        Host.Frame(0.05f);
        Assert.Equal("Loading", Active);
        Assert.Equal("adultToothScene", Glob.loadScenename);
        Assert.Equal(GameMode.Yachengbao, sync.gameMode);
        Assert.Equal(ChildState.Gaming, sync.childState);
        Assert.Equal(GameState.Gaming, user.gameState);
        Assert.Equal(1, user.GamePlayed);
        // The last game is stored under a key ending in the child's id "kid": 1 for this game and
        // 2 for the Doodle game below.
        Assert.Equal(1, PlayerPrefs.GetInt("LastGamekid"));
        Game.mBlueToothOpened = false;
    }

    [Fact]
    public void ScrollToTopMovesTheParentalCentersListToItsTop()
    {
        GameObject[] panels;
        var change = MainPanels(out panels);
        // The list is found under an object named "ParentalCenterScene"; a vertical position of 1
        // is the top of a ScrollRect.
        var list = Add<ScrollRect>("List", Add("ParentalCenterScene", null).transform);
        change.ScrollToTop();
        Assert.Equal(1f, list.verticalNormalizedPosition);
    }

    [Fact]
    public void WithoutTheBrushTheGameAsksToConnectFirstUnlessAGameWasPlayed()
    {
        GameObject[] panels;
        var change = MainPanels(out panels);
        Game.mBlueToothOpened = false;
        string before = Active;
        // With no brush and no game played, slot 29 is shown and the scene stays as it was.
        change.EnterDafeiji();
        Host.Frame(0.05f);
        Assert.True(panels[29].activeSelf);
        Assert.Equal(before, Active);

        // One game played is enough to let the game start without the brush.
        UserInfoManager.GetInstance().GamePlayed = 1;
        change.EnterDafeiji();
        Host.Frame(0.05f);
        Assert.Equal("Loading", Active);
        Assert.Equal("Doodle", Glob.loadScenename);
        Assert.Equal(2, PlayerPrefs.GetInt("LastGamekid"));
    }

    [Fact]
    public void TheStartButtonsLoadTheirScenesAndEndGameQuits()
    {
        GameObject[] panels;
        // Each handler gets a fresh MainPanels, since the previous scene change replaced the
        // active scene.
        MainPanels(out panels).StartGame2();
        Host.Frame(0.05f);
        Assert.Equal("Doodle", Active);
        MainPanels(out panels).StartMain();
        Host.Frame(0.05f);
        Assert.Equal("main", Active);
        // QuitCalled is reset first, so only EndGame can set it.
        Application.QuitCalled = false;
        MainPanels(out panels).EndGame();
        Assert.True(Application.QuitCalled);
    }

    [Fact]
    public void TheLoadingSceneSpinsItsRingAndLoadsTheNamedGame()
    {
        Glob.loadScenename = "Doodle";
        var ring = LoadingScene();
        Host.Frame(0.1f);
        // One 0.1 s frame turns the ring to 35°, and the loader opens the named scene in the same
        // frame.
        Assert.Equal(35f, ring.localEulerAngles.z, 1);
        Assert.Equal("Doodle", Active);
    }

    [Fact]
    public void TheTabsShowOnePageTheBrushGoesThroughLoadingAndAfterTheGameTheOverviewIsShownOnce()
    {
        // counter is static and is reset first; its value carries across the two builds below.
        Panel_Chnage.counter = 0;
        GameObject[] pages = null;
        System.Func<Panel_Chnage> build = () =>
        {
            var root = new GameObject("newMain");
            var p = Add<Panel_Chnage>("Panels", root.transform);
            pages = new GameObject[9];
            for (int i = 0; i < 9; i++) pages[i] = Add("page" + i, root.transform);
            p.overView = pages[0]; p.dataanalyst = pages[1]; p.setting = pages[2]; p.myToothbrush = pages[3];
            p.cover_overview = pages[4]; p.cover_data = pages[5]; p.cover_setting = pages[6];
            p.Video_play = pages[7]; p.Login = pages[8];
            return p;
        };
        var panel = build();
        panel.changeScencetodataAnayst();
        Host.Frame(0.05f);
        // The data tab shows its page (1) and its cover (5) and hides the overview, setting and
        // toothbrush pages.
        Assert.True(pages[1].activeSelf && pages[5].activeSelf);
        Assert.False(pages[0].activeSelf || pages[2].activeSelf || pages[3].activeSelf || pages[4].activeSelf);

        panel.chageTobrush();
        Host.Frame(0.05f);
        Assert.Equal("Loading", Active);
        // The Loading scene built here opens adultToothScene, the name the brush tab left in
        // Glob.loadScenename.
        LoadingScene();
        Host.Frame(0.05f);
        Assert.Equal("adultToothScene", Active);

        // Back from the game: the video and login are skipped for the overview, and then the tabs work.
        panel = build();
        Host.Frame(0.05f);
        Assert.True(pages[0].activeSelf);
        Assert.False(pages[7].activeSelf || pages[8].activeSelf);
        panel.changeScencetosetting();
        Host.Frame(0.05f);
        Assert.True(pages[2].activeSelf && pages[6].activeSelf);
        Assert.False(pages[0].activeSelf);
    }

    [Fact]
    public void TheSplashGoesToNewMainAfterFiveSeconds()
    {
        SceneManager.LoadScene("Splash");
        Host.Frame(0.05f);
        Add<GotonewMain>("Splash", null);
        // After 5 s the splash is still active; by 5.5 s newMain is.
        Host.Run(5f);
        Assert.NotEqual("newMain", Active);
        Host.Run(0.5f);
        Assert.Equal("newMain", Active);
    }

    [Fact]
    public void TheStartSceneButtonLoadsTheGame()
    {
        Add<StartSceneButton>("Start", null).changeScene();
        Host.Frame(0.05f);
        Assert.Equal("adultToothScene", Active);
    }

    [Fact]
    public void VisibilityStartsAsSetShowsHidesTogglesAndGoesToLogin()
    {
        var root = new GameObject("scene");
        root.SetActive(false);
        var v = Add<Visibility>("Window", root.transform);
        v.theObject = Add("Panel", v.transform);
        // visible false is set before the object is activated, so the panel starts hidden.
        v.visible = false;
        root.SetActive(true);
        Host.Frame(0.05f);
        Assert.False(v.theObject.activeSelf);
        v.CangeVisibility();
        Assert.True(v.theObject.activeSelf && v.visible);
        v.MakeInvisible();
        Assert.False(v.theObject.activeSelf);
        // MakeVisible shows the panel without setting visible, so the toggle that follows hides it
        // and leaves visible false.
        v.MakeVisible();
        v.CangeVisibility();
        Assert.False(v.theObject.activeSelf || v.visible);
        v.GoToLogin();
        Host.Frame(0.05f);
        Assert.Equal("LogIn", Active);
    }

    [Fact]
    public void SpaceOpensThePlayerSelectionWindow()
    {
        var root = new GameObject("scene");
        root.SetActive(false);
        var events = Add<EventController>("Events", root.transform);
        var window = Add<PlayerSelectionWindowScript>("PlayerSelection", root.transform);
        // The window and the TestingScript share one EventController; pressing Space through it
        // opens the window.
        window.eventController = events;
        window.thisWindow = Add<Visibility>("Window", window.transform);
        window.thisWindow.theObject = Add("Panel", window.transform);
        window.thisWindow.visible = false;
        Add<TestingScript>("Testing", root.transform).eventController = events;
        root.SetActive(true);
        Host.Frame(0.05f);
        Assert.False(window.thisWindow.theObject.activeSelf);
        Input.Press(KeyCode.Space);
        Host.Frame(0.05f);
        Assert.True(window.thisWindow.theObject.activeSelf);
    }

    [Fact]
    public void TheAgreementWindowWarnsUntilAgreedThenClosesAndKeepsTheAgreement()
    {
        var ui = Add<UELAreadScript>("Agreement", null);
        ui.statementToggle = Add<Toggle>("Agree", ui.transform);
        ui.warningText = Add<Text>("Warning", ui.transform);
        ui.dataCenter = Add<DataCenterScript>("DataCenter", null);
        ui.thisWindow = Add<Visibility>("Window", ui.transform);
        ui.thisWindow.theObject = Add("Panel", ui.transform);
        // Confirming without the toggle only writes the warning: the window stays open and the
        // agreement stays false.
        ui.confirmAction();
        Assert.Equal("You have to agree to the agreement to use the game", ui.warningText.text);
        Assert.True(ui.thisWindow.theObject.activeSelf);
        Assert.False(ui.dataCenter.userAgreement);
        ui.statementToggle.isOn = true;
        ui.confirmAction();
        Assert.True(ui.dataCenter.userAgreement);
        Assert.False(ui.thisWindow.theObject.activeSelf);
    }

    [Fact]
    public void TheAvatarsStepForwardAndBackWithTheirAnimationsAndButtonStates()
    {
        var root = new GameObject("scene");
        root.SetActive(false);
        var avatars = Add<Ricimi.AvatarScene>("Avatars", root.transform);
        var animator = Add<Animator>("AvatarGroup", root.transform);
        avatars.avatarGroup = animator.gameObject;
        System.Func<string, GameObject> button = n =>
        {
            var b = Add<Image>(n, root.transform).gameObject;
            b.AddComponent<Ricimi.AnimatedButton>();
            Add<Image>("Icon", b.transform);
            return b;
        };
        avatars.prevAvatarButton = button("Prev");
        avatars.nextAvatarButton = button("Next");
        root.SetActive(true);
        Host.Frame(0.05f);
        System.Func<GameObject, bool> on = b => b.GetComponent<Ricimi.AnimatedButton>().interactable;

        // Two steps forward play Animation1 and Animation2; after the second, Next is no longer
        // interactable, its image is fully transparent and its icon is at alpha 40/255.
        avatars.ShowNextAvatar();
        Host.Frame(0.05f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Animation1"));
        Assert.True(on(avatars.prevAvatarButton) && on(avatars.nextAvatarButton));
        avatars.ShowNextAvatar();
        Host.Frame(0.05f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Animation2"));
        Assert.False(on(avatars.nextAvatarButton));
        var images = avatars.nextAvatarButton.GetComponentsInChildren<Image>();
        Assert.Equal(0f, images[0].color.a);
        Assert.Equal(40f / 255f, images[1].color.a, 4);

        // Animation3 is checked without a frame, so the state changes as soon as
        // ShowPreviousAvatar is called; two steps back leave Prev not interactable.
        avatars.ShowPreviousAvatar();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Animation3"));
        Assert.True(on(avatars.nextAvatarButton));
        avatars.ShowPreviousAvatar();
        Host.Frame(0.05f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Animation4"));
        Assert.False(on(avatars.prevAvatarButton));
    }

    // Reached through the login, which hides the main panel: leaving the deleted account shows it again.
    [Fact]
    public void AfterDeletingTheAccountTheMainPanelIsShownAgain()
    {
        GameObject[] panels;
        var change = MainPanels(out panels);
        // Slot 1 is shown first so the test can see the login hide it and the account deletion
        // show it again, while slots 2 and 25 end up hidden.
        panels[1].SetActive(true);
        change.ChangeToParentalCenter_login();
        change.openSelf(25);
        change.BackToMainDelAccount();
        Assert.True(panels[1].activeSelf);
        Assert.False(panels[2].activeSelf || panels[25].activeSelf);
    }
}
