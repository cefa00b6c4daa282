using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The parent's account, the children and the shop, in the main scene against the server stand-in.
public class AccountTests : TestHost
{
    /// <summary>
    /// The parent's credentials: Scene registers them on the server, and the device keys
    /// "LastAccount" and Phone + "Password" hold them wherever a remembered parent is needed.
    /// </summary>
    const string Phone = "13800000000", Pass = "abc123";

    // The main scene with the parent registered on the stand-in; parentId is the id it was given.
    static MainScene Scene(AppServer app, out string parentId)
    {
        var s = MainScene.Build(app);
        string id = null;
        // The handler is attached before the insert is posted, so it is in place when the reply
        // comes; it parses the reply JSON as AccountInfo and keeps only t_parent_id.
        s.Server.UserInsertInfoEvent += m => id = JsonMapper.ToObject<UserInfoManager.AccountInfo>(m).t_parent_id;
        // Insert data is a comma-separated list of field|value pairs, here the account, password
        // and name of the parent.
        s.Server.PostToServer_Insert("t_parent_info", "t_user_account|" + Phone + ",t_user_password|" + Pass + ",t_parent_name|Ann");
        // The reply comes back asynchronously, so this polls until the handler above has set id.
        TestHost.Until(() => id != null);
        parentId = id;
        return s;
    }

    // A logged-in parent, as the login leaves it.
    static MainScene LoggedIn(AppServer app, out string parentId)
    {
        var s = Scene(app, out parentId);
        // Status 1 is what a successful login leaves (the first test asserts 1 after logging in
        // and 0 after a rejected password), and the two PlayerPrefs keys below are the ones the
        // login writes.
        s.User.userStatus = 1;
        s.User.userAccount = Phone;
        s.User.userId = parentId;
        s.User.UserName = "Ann";
        PlayerPrefs.SetString("LastAccount", Phone);
        PlayerPrefs.SetString(Phone + "Password", Pass);
        return s;
    }

    static List<Dictionary<string, string>> Sent(AppServer app, string path)
    {
        lock (app.Requests) return app.Requests.Where(r => r.Path == path).Select(r => r.Form).ToList();
    }

    [Fact]
    public void LogInRejectsAWrongPasswordThenShowsTheParentsPanelsFetchesTheAccountAndRemembersIt()
    {
        using (var app = AppServer.Start())
        {
            string parentId;
            var s = Scene(app, out parentId);
            // Nobody remembered: the first-login check opened the login panel.
            Assert.True(s.Panels[0].activeSelf);
            s.Login.InputPhone.text = Phone;
            s.Login.InputPsd.text = "wrong1";
            s.Login.LogIn();
            // A wrong password's reply is reported in a GUI box, so the test waits for the box
            // rather than for a field change.
            TestHost.Until(() => GUI.BoxShown != null);
            Assert.Equal("Password is wrong", GUI.BoxShown);
            // After the rejection the password field is emptied and the status stays 0, so nothing
            // of the failed attempt is kept.
            Assert.Equal("", s.Login.InputPsd.text);
            Assert.Equal(0, s.User.userStatus);

            s.Login.InputPsd.text = Pass;
            s.Login.LogIn();
            // userId is set only once the account info has been fetched after a good login, so
            // this waits for the whole chain.
            TestHost.Until(() => s.User.userId != null);
            // Last, because login.do was sent twice: first with the wrong password, then with the
            // right one.
            Assert.Equal(Pass, Sent(app, "login/login.do").Last()["t_user_password"]);
            Assert.False(s.Panels[0].activeSelf);
            Assert.True(s.Panels[4].activeSelf);
            // Single: the account info was requested once, only after the successful login and not
            // after the rejected one.
            Assert.Equal(Phone, Sent(app, "login/selectAccountInfo.do").Single()["t_user_account"]);
            Assert.Equal(parentId, s.User.userId);
            Assert.Equal("Ann", s.User.UserName);
            Assert.Equal(1, s.User.userStatus);
            Assert.Equal(Phone, s.User.userAccount);
            // A successful login remembers the account and its password on the device, which the
            // remember-me and auto-login tests rely on.
            Assert.Equal(Phone, PlayerPrefs.GetString("LastAccount"));
            Assert.Equal(Pass, PlayerPrefs.GetString(Phone + "Password"));
        }
    }

    [Fact]
    public void RememberMeFillsTheLoginFieldsFromTheDeviceOnlyWhenOn()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            PlayerPrefs.SetString("LastAccount", Phone);
            PlayerPrefs.SetString(Phone + "Password", Pass);
            // Switching the object off and on again runs the login's enable path, which fills the
            // fields from the remembered keys while remember is on.
            s.Login.remember.isOn = true;
            s.Login.gameObject.SetActive(false);
            s.Login.gameObject.SetActive(true);
            Assert.Equal(Phone, s.Login.InputPhone.text);
            Assert.Equal(Pass, s.Login.InputPsd.text);
            s.Login.remember.isOn = false;
            s.Login.gameObject.SetActive(false);
            s.Login.gameObject.SetActive(true);
            // With remember off the fields are cleared on enable, not just left with their earlier
            // values.
            Assert.Equal("", s.Login.InputPhone.text);
            Assert.Equal("", s.Login.InputPsd.text);
        }
    }

    [Fact]
    public void ARememberedParentGoesStraightToTheChildList()
    {
        using (var app = AppServer.Start())
        {
            // The keys are written before Build so that start-up finds a remembered parent with
            // one child id, c1, whose name is stored under c1Name.
            PlayerPrefs.SetString("LastAccount", Phone);
            PlayerPrefs.SetString(Phone + "Password", Pass);
            PlayerPrefs.SetString(Phone + "Childs", "c1");
            PlayerPrefs.SetString("c1Name", "Mia");
            var s = MainScene.Build(app);
            // One frame lets start-up logic run; afterwards the login panel is closed and
            // Panels[5] is shown with no login step.
            Host.Frame(0.05f);
            Assert.False(s.Panels[0].activeSelf);
            Assert.True(s.Panels[5].activeSelf);
            Assert.False(MainScene.At(s.Panels[5].transform, 2, 0, 0).gameObject.activeSelf);
            // The single row is built from the stored child list, with its name read from c1Name.
            Assert.Equal("Mia", s.ChildRows().Single().grusherName);
        }
    }

    [Fact]
    public void FristLoginTakesAFirstLoginAndTheParentalCentreLogsInAgainWithTheStoredAccount()
    {
        using (var app = AppServer.Start())
        {
            string parentId;
            var s = Scene(app, out parentId);
            // The login-check reply is routed to the first-login handler, and the check is then
            // posted directly with the typed account and password.
            s.Server.LogBackEvent += s.First.GetMessageLogin;
            s.First.InputPhone.text = Phone;
            s.First.InputPsd.text = Pass;
            s.Server.PostTo_CheckInfo("loginCheck", "t_user_account|" + Phone + ",t_user_password|" + Pass);
            TestHost.Until(() => s.User.userId != null);
            // After a successful first login only the fifth of First.rects is active.
            Assert.Equal(new[] { false, false, false, false, true }, s.First.rects.Select(r => r.activeSelf));
            Assert.Equal(1, s.User.userStatus);
            Assert.Equal(Pass, PlayerPrefs.GetString(Phone + "Password"));

            // userId is cleared so that the Until below can only pass once the parental centre's
            // own login has come back.
            s.User.userId = null;
            s.Panels[9].SetActive(true);
            // The panel switch happens at once (Panels[9] hidden, Panels[2] shown), while the
            // login it starts finishes asynchronously.
            s.Change.ChangeToParentalCenter();
            Assert.False(s.Panels[9].activeSelf);
            Assert.True(s.Panels[2].activeSelf);
            TestHost.Until(() => s.User.userId != null);
            // The centre logs in with the account and password kept on the device, which the first
            // login stored.
            var again = Sent(app, "login/login.do").Last();
            Assert.Equal(Phone, again["t_user_account"]);
            Assert.Equal(Pass, again["t_user_password"]);
            Assert.Equal(parentId, s.User.userId);
        }
    }

    [Fact]
    public void TheParentChangesNameAndPasswordAndSendsFeedbackFromTheParentCentre()
    {
        using (var app = AppServer.Start())
        {
            string parentId;
            var s = LoggedIn(app, out parentId);
            // setUserName copies the user's stored name, Ann, into the profile text;
            // UpdateUserName then takes Bea from the login's text field, and the
            // personal-information panel shows it.
            s.Profile.setUserName();
            Assert.Equal("Ann", s.Profile.userName.text);
            s.Login.textfield.text = "Bea";
            s.Login.UpdateUserName();
            s.My.Personalinformationbutton();
            Assert.True(s.My.myUIgameobject[0].activeSelf);
            Assert.Equal("Bea", s.My.name.text);
            s.Profile.openChangeSetting();
            Assert.True(s.Panels[7].activeSelf);
            s.Profile.openService(2);
            // openService(2) activates child 2 of the UI_Utilities object.
            Assert.True(GameObject.Find("UI_Utilities").transform.GetChild(2).gameObject.activeSelf);
            // The rename is checked by waiting for exactly one updateParentName.do request on the
            // server.
            TestHost.Until(() => Sent(app, "login/updateParentName.do").Count == 1);

            s.Profile.newNameInput.text = "Cid";
            s.Profile.updateName();
            s.Profile.newPassWordInput.text = "xyz789";
            s.Profile.updatePassWord();
            s.Profile.feedbackInput.text = "great";
            s.Profile.updateFeedBack();
            s.Service.inputfield.text = "help";
            s.Service.Sendmessage();
            // Two feedback posts (profile and service) and one password post are awaited together,
            // since they may arrive in any order.
            TestHost.Until(() => Sent(app, "feedback/createNewFeedback.do").Count == 2 && Sent(app, "login/findbackPassword.do").Count == 1);
            // The contents are sorted before comparing for the same reason: the request order is
            // not fixed.
            Assert.Equal(new[] { "great", "help" }, Sent(app, "feedback/createNewFeedback.do").Select(f => f["t_feedback_content"]).OrderBy(c => c));
            // Both feedback posts carry the logged-in parent's id as the person giving feedback.
            Assert.All(Sent(app, "feedback/createNewFeedback.do"), f => Assert.Equal(parentId, f["t_feedback_people_id"]));

            // The server keeps the new name and password.
            string reply = null;
            s.Server.LogBackEvent += m => reply = m;
            // Logging in with the new password and selecting the account show what the server
            // kept, not what the scene holds locally.
            s.Server.PostTo_CheckInfo("loginCheck", "t_user_account|" + Phone + ",t_user_password|xyz789");
            s.Server.PostTo_SelectInfo("selectMyAccount", "t_user_account|" + Phone);
            // Both the login reply and the name refreshed from selectMyAccount are awaited, since
            // they arrive separately.
            TestHost.Until(() => reply != null && s.User.UserName == "Cid");
            Assert.Equal("登陆成功！", reply);
            Assert.Equal("Cid", s.User.UserName);
        }
    }

    [Fact]
    public void TheSendButtonCoolsDownForSixtySeconds()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            var button = s.SendButton.GetComponent<Button>();
            // Two separate countdowns are started on the same scene: the send button's and the
            // send timer's.
            s.SendButton.Send();
            s.SendTimer.checkClicked();
            Run(30.5f);
            Assert.False(button.interactable);
            Assert.False(s.SendTimer.send.interactable);
            // The send button's count is checked only within 29 to 31, while the send timer's must
            // read exactly 29.
            Assert.InRange(int.Parse(s.SendButton.TimeText.text), 29, 31);
            Assert.Equal("29", s.SendTimer.timeText.text);
            // Each second resumes on the first frame after it, so the count takes a little over 60 s.
            Run(35);
            // After a little over 65 s in total both buttons are interactable again and both
            // labels are back to Send.
            Assert.True(button.interactable);
            Assert.True(s.SendTimer.send.interactable);
            Assert.Equal("Send", s.SendButton.TimeText.text);
            Assert.Equal("Send", s.SendTimer.timeText.text);
        }
    }

    [Fact]
    public void TheRegistrationFormsAreKeptOnTheDeviceAndAChildNeedsAHand()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            Host.Frame(0.05f);
            var r = s.Register;
            r.usernameField.text = "ann";
            r.passwordField.text = r.confirmPasswordField.text = "p1";
            r.emailField.text = "a@b.c";
            r.confirmEmailField.text = "x@b.c";
            r.ReadFields();
            // The confirm email differs from the email, yet the user is still taken, with email
            // stored as NAN, and the window closes.
            Assert.Equal(new[] { "ann", "p1", "NAN" }, new[] { s.Data.theUser.username, s.Data.theUser.password, s.Data.theUser.email });
            Assert.False(r.theWindow.theObject.activeSelf);

            var c = s.RegChild;
            c.grusherName.text = "Mia";
            c.dateOfBirth.text = "2018-05-01";
            // The girl and right toggles become the gender female and the main hand right in the
            // stored child.
            c.girl.isOn = true;
            c.right.isOn = true;
            c.ReadFields();
            var child = s.Data.theGrusherDatas.Single();
            Assert.Equal(new[] { "Mia", "2018-05-01", "female", "right" }, new[] { child.grusherName, child.birthDay, child.gender, child.mainHand });
            Assert.False(c.thisWindow.theObject.activeSelf);

            // With no main hand selected ReadFields shows a warning and adds no second child, so
            // the list still holds one.
            c.right.isOn = false;
            c.ReadFields();
            Assert.Equal(", please select main hand", c.warningText.text);
            Assert.Single(s.Data.theGrusherDatas);
        }
    }

    [Fact]
    public void AddingAChildFillsItsRowInsertsItOnTheServerAndTheListShowsItNextTime()
    {
        using (var app = AppServer.Start())
        {
            string parentId;
            var s = LoggedIn(app, out parentId);
            // The child's name field sits at path 8,3,0 of the add panel and the age field at
            // 9,3,0.
            var name = MainScene.At<InputField>(s.AddPanel, 8, 3, 0);
            var age = MainScene.At<InputField>(s.AddPanel, 9, 3, 0);
            name.text = "Mia";
            age.text = "6";
            MainScene.At<Button>(s.AddPanel, 8, 4, 0).interactable = true;
            s.Check.ChildNameCheck();
            s.Check.AgeInputCheck();
            // Both checks passed, so isError stays false before the child is created.
            Assert.False(s.Check.isError);
            // The avatar index is picked before InstantiatePrefab, which reads it into the new
            // row.
            s.AddChild.GetIndexofAvatar(3);
            s.AddChild.InstantiatePrefab();

            var row = MainScene.At(s.Panels[4].transform, 2, 0, 1).GetComponent<Childs>();
            // The new row is named Child2 and its sex is 女, the same value that is posted as
            // t_grusher_gender below.
            Assert.Equal(new[] { "Child2", "Mia", "6", "女" }, new[] { row.name, row.grusherName, row.grusherbirth, row.grusherSex });
            Assert.Equal(3, row.grusherHeadIndex);
            Assert.Equal("avatar3", MainScene.At<Image>(row.transform, 2, 2).sprite.name);
            Assert.Equal("Mia", row.GetComponentInChildren<Text>().text);
            // The name field is emptied once the row has been made.
            Assert.Equal("", name.text);
            Assert.True(s.Panels[4].activeSelf);
            // grusherId is filled only when the server's insert reply arrives.
            TestHost.Until(() => row.grusherId != null);
            var sent = Sent(app, "grusher/insertGrusherInfofortoothy.do").Single();
            // The insert carries the parent id, the name, the age as the birthday field, the
            // gender, hand habit 0 and avatar index 3.
            Assert.Equal(new[] { parentId, "Mia", "6", "女", "0", "3" }, new[] { sent["t_grusher_parent_id"], sent["t_grusher_name"], sent["t_grusher_birthday"],
                sent["t_grusher_gender"], sent["t_use_hand_habit"], sent["t_grusher_headindex"] });
            // The device's child list for this phone now holds exactly the new id.
            Assert.Equal(row.grusherId, PlayerPrefs.GetString(Phone + "Childs"));

            // Rereading the list from the device parses the age into the int 6 and gives the row
            // the parent's id; in this row the avatar image sits at path 3,2, not at 2,2 as in the
            // added row.
            s.Main.ReadLoacalChildsInfo();
            var listed = s.ChildRows().Single();
            Assert.Equal(new object[] { row.grusherId, "Mia", 6, parentId }, new object[] { listed.grusherId, listed.grusherName, listed.grusherage, listed.parentId });
            Assert.Equal("avatar3", MainScene.At<Image>(listed.transform, 3, 2).sprite.name);
        }
    }

    [Fact]
    public void TheChildChecksShowTheirErrorBoxes()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            MainScene.At<InputField>(s.AddPanel, 8, 3, 0).text = "7up";
            s.Check.ChildNameCheck();
            Host.Frame(0.05f);
            Assert.Equal("Name format is wrong!", GUI.BoxShown);
            MainScene.At<InputField>(s.AddPanel, 9, 3, 0).text = "30";
            s.Check.AgeInputCheck();
            Host.Frame(0.05f);
            Assert.Equal("Age is not right!", GUI.BoxShown);
            Run(10);
            Assert.False(s.Check.isError);
        }
    }

    [Fact]
    public void TheChildListShowsEachStoredChildWithItsScheduleAndPostsOfflineEvents()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            PlayerPrefs.SetString("LastAccount", Phone);
            // Child ids are joined with a bar, and each child's data sits under keys that begin
            // with its id.
            PlayerPrefs.SetString(Phone + "Childs", "c1|c2");
            PlayerPrefs.SetString("c1Name", "Mia");
            PlayerPrefs.SetInt("c1ChildHeadIndex", 2);
            // DefineTime holds hour:minute times joined by @, so "7:30@19:0" becomes the schedule
            // entries 7,30 and 19,0 checked below.
            PlayerPrefs.SetString("c1DefineTime", "7:30@19:0");
            PlayerPrefs.SetString("c2Name", "Leo");
            PlayerPrefs.SetInt("c2EventCount", 1);
            // A stored offline event is a comma-separated list of field|value pairs, in the same
            // form as the server inserts.
            PlayerPrefs.SetString("c2Event1", "t_grusher_id|c2,t_brush_tooth_event_duration|120,t_point|80,t_brush_tooth_event_time_interval|1,t_brush_tooth_event_time|2026-3-5@8:1:2,t_data_id|c2a");
            s.Main.ReadLoacalChildsInfo();
            Host.Frame(0.05f);
            // The list is read twice, yet the rows below are exactly two names, so a reread
            // replaces rows rather than appending them.
            s.Main.ReadLoacalChildsInfo();
            Host.Frame(0.05f);

            var rows = s.ChildRows();
            Assert.Equal(new[] { "Mia", "Leo" }, rows.Select(r => MainScene.At<Text>(r.transform, 0).text));
            Assert.Equal("avatar2", MainScene.At<Image>(rows[0].transform, 3, 2).sprite.name);
            Assert.Equal(new[] { new[] { 7, 30 }, new[] { 19, 0 } }, rows[0].BrushSchedule.Values);
            Assert.Empty(rows[1].BrushSchedule);
            TestHost.Until(() => Sent(app, "tooth/insertBrushEvent.do").Count > 0);
            // Single: the stored event is posted once even though the list was read twice, and its
            // count is then reset to 0.
            Assert.Equal("80", Sent(app, "tooth/insertBrushEvent.do").Single()["t_point"]);
            Assert.Equal(0, PlayerPrefs.GetInt("c2EventCount"));
        }
    }

    [Fact]
    public void TheShopShowsTheChildsCoinsAndItemsSavesThemOnCloseAndSwitchesPages()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            string id = null;
            s.Server.GrusherInsertInfoEvent += m => id = JsonMapper.ToObject<Childs.GrusherReply>(m).t_grusher_id;
            // The child is inserted with 7 coins so that the shop has a server record to show and
            // update.
            s.Server.PostToServer_Insert("t_grusher_info", "t_grusher_name|Mia,t_grusher_gold|7");
            TestHost.Until(() => id != null);
            var child = Object.Instantiate(s.Main.mainFrameChildPrefabs, s.Root.transform).GetComponent<Childs>();
            child.grusherId = id;
            child.grusherName = "Mia";
            child.grusherage = 6;
            child.grusherHeadIndex = 2;
            var profile = s.Panels[13].transform;
            // Panels[12] is opened first because SetValueToShop hides it, which the Until waits
            // for.
            s.Panels[12].SetActive(true);

            s.Shop.SetValueToShop(child);
            TestHost.Until(() => !s.Panels[12].activeSelf);
            // Name and age come from profile paths 10,2 and 10,4, the coins from 8,3.
            Assert.Equal(new[] { "Mia", "6", "7" }, new[] { 2, 4 }.Select(i => MainScene.At<Text>(profile, 10, i).text).Concat(new[] { MainScene.At<Text>(profile, 8, 3).text }));
            Assert.Equal("avatar2", MainScene.At<Image>(profile, 5).sprite.name);
            Assert.False(s.UI.itemsBrush[1].transform.GetChild(6).gameObject.activeSelf);

            // Page 1 of the items shows the Hero heading and a marked first item.
            s.Shop.ChangeItemPage(1);
            Assert.Equal("Hero", s.UI.itembar.transform.parent.GetChild(7).GetChild(0).GetComponent<Text>().text);
            Assert.True(s.UI.itembar.transform.GetChild(0).GetChild(3).gameObject.activeSelf);
            // Coins and owned brushes are set as strings; "1-2-" lists brush indices 1 and 2.
            s.Shop.t_UserGold = "12";
            s.Shop.t_Toothbrush = "1-2-";
            // Closing reopens Panels[12], resets the heading to ToothBrush, disables the first
            // page button and posts the coins once to updategold.do.
            s.Shop.ClosePanel();
            Assert.True(s.Panels[12].activeSelf);
            Assert.Equal("ToothBrush", s.UI.itembar.transform.parent.GetChild(7).GetChild(0).GetComponent<Text>().text);
            Assert.False(s.UI.PageButton[0].interactable);
            TestHost.Until(() => Sent(app, "grusher/updategold.do").Count == 1);

            s.Shop.SetValueToShop(child);
            TestHost.Until(() => !s.Panels[12].activeSelf);
            Assert.Equal("12", MainScene.At<Text>(profile, 8, 3).text);
            // Reopening shows the saved 12 coins and marks exactly brushes 1 and 2, the indices in
            // "1-2-".
            Assert.Equal(new[] { false, true, true, false }, s.UI.itemsBrush.Select(b => b.transform.GetChild(6).gameObject.activeSelf));
        }
    }

    [Fact]
    public void CoinsTurnIntoSilverAndGoldMedalsAndDiamondsKeptOnTheDevice()
    {
        // No server is involved: setting a property also stores it in PlayerPrefs under the child
        // id followed by the property name.
        var go = new GameObject("SceneInfoSync");
        var sync = go.AddComponent<SceneInfoSync>();
        sync.GrusherId = "c1";
        sync.SilverMedal = 4;
        sync.GoldMedal = 2;
        sync.Gold = 3;
        Assert.Equal(3, PlayerPrefs.GetInt("c1Gold"));
        // Five coins with 4 silver and 2 gold medals carry all the way up, leaving only one
        // diamond, and the stored keys show the same.
        sync.Gold = 5;
        Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { sync.Gold, sync.SilverMedal, sync.GoldMedal, sync.Diamond });
        Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { "Gold", "SilverMedal", "GoldMedal", "Diamond" }.Select(k => PlayerPrefs.GetInt("c1" + k)));
        // A negative coin count is raised to 0.
        sync.Gold = -2;
        Assert.Equal(0, sync.Gold);
    }

    [Fact]
    public void AChangedPasswordIsKeptOnTheDeviceForTheParentalCentresLogin()
    {
        using (var app = AppServer.Start())
        {
            string parentId;
            var s = LoggedIn(app, out parentId);
            s.Profile.newPassWordInput.text = "fresh77";
            s.Profile.updatePassWord();
            TestHost.Until(() => Sent(app, "login/findbackPassword.do").Count == 1);
            // userId is cleared so that only the centre's login can set it again.
            s.User.userId = null;
            s.Change.ChangeToParentalCenter();
            // The wait also ends on an error box, so a rejected login fails at the asserts instead
            // of waiting on.
            TestHost.Until(() => s.User.userId != null || GUI.BoxShown != null);
            // Single: this is the only login.do sent, and it carries the changed password read
            // from the device.
            Assert.Equal("fresh77", Sent(app, "login/login.do").Single()["t_user_password"]);
            Assert.Equal(parentId, s.User.userId);
        }
    }

    [Fact]
    public void EachRegisteredChildKeepsItsOwnData()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            Host.Frame(0.05f);
            var c = s.RegChild;
            c.right.isOn = true;
            c.grusherName.text = "Lena";
            // Each accepted ReadFields appends a new child record, and the one without a main hand
            // is not added.
            c.ReadFields();
            c.grusherName.text = "Tomek";
            c.ReadFields();
            c.right.isOn = false;
            c.grusherName.text = "Rejected";
            c.ReadFields();
            Assert.Equal(new[] { "Lena", "Tomek" }, s.Data.theGrusherDatas.Select(d => d.grusherName));
        }
    }

    [Fact]
    public void ClosingTheShopClearsItemZerosMarks()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            // The mark at child 6 is set on the first brush item and the first hero item, and
            // ClosePanel must clear both.
            s.UI.itemsBrush[0].transform.GetChild(6).gameObject.SetActive(true);
            s.UI.itemsHero[0].transform.GetChild(6).gameObject.SetActive(true);
            s.Shop.ClosePanel();
            Assert.False(s.UI.itemsBrush[0].transform.GetChild(6).gameObject.activeSelf);
            Assert.False(s.UI.itemsHero[0].transform.GetChild(6).gameObject.activeSelf);
        }
    }

    [Fact]
    public void AStoredChildsAvatarIsRestoredWithItsOtherFields()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            PlayerPrefs.SetString("LastAccount", Phone);
            PlayerPrefs.SetString(Phone + "Childs", "c1");
            PlayerPrefs.SetInt("c1ChildHeadIndex", 4);
            s.Main.ReadLoacalChildsInfo();
            // The avatar index is restored from c1ChildHeadIndex even though no name is stored for
            // the child.
            Assert.Equal(4, s.ChildRows().Single().grusherHeadIndex);
        }
    }

    [Fact]
    public void AParentWithNoChildrenGetsNoChildRow()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            PlayerPrefs.SetString("LastAccount", Phone);
            // A remembered account with no stored child list gives no rows at all.
            s.Main.ReadLoacalChildsInfo();
            Assert.Empty(s.ChildRows());
        }
    }

    [Fact]
    public void FeedbackWithACommaIsSentWhole()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            s.Service.inputfield.text = "Great app, thanks";
            s.Service.Sendmessage();
            TestHost.Until(() => Sent(app, "feedback/createNewFeedback.do").Count == 1);
            // A comma inside the feedback text reaches the server as one value, though commas
            // separate fields in the insert strings used elsewhere.
            Assert.Equal("Great app, thanks", Sent(app, "feedback/createNewFeedback.do").Single()["t_feedback_content"]);
        }
    }

    [Fact]
    public void ARegistrationWhosePasswordsDifferIsNotTaken()
    {
        using (var app = AppServer.Start())
        {
            var s = MainScene.Build(app);
            Host.Frame(0.05f);
            var r = s.Register;
            r.usernameField.text = "ann";
            r.passwordField.text = "p1";
            r.confirmPasswordField.text = "p2";
            r.ReadFields();
            // With differing passwords no user is stored and the registration window stays open.
            Assert.Null(s.Data.theUser);
            Assert.True(r.theWindow.theObject.activeSelf);
        }
    }
}
