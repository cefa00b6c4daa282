/*
 * Sends the game's data requests to a remote HTTP service and hands the replies back through
 * events. Callers use the public PostTo/PostToServer methods, each of which starts a coroutine.
 * The coroutine turns a comma-and-pipe string into a WWWForm, looks up a relative path by
 * operation name in one of five dictionaries filled in Awake, appends that path to serverAddress
 * and posts. When the reply arrives, select, check and two of the insert cases pick an event by
 * operation name and pass it either the raw text or an object parsed with LitJson; update and
 * delete only log the reply. Awake must run before any request, since the path tables are empty
 * until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Must sit on an active GameObject, because every request runs as a coroutine started with
/// StartCoroutine. If the object is disabled or destroyed while a request is pending, Unity stops
/// that coroutine and no event is raised for it.
/// </summary>
public class BackServer : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance whose Awake runs and never cleared or replaced here. A later
    /// instance still fills and uses its own tables, but GetInstance keeps returning the first one.
    /// </summary>
    private static BackServer _myServer = null;

    private static readonly object locker = new object();

    /// <summary>
    /// 服务器IP地址
    /// </summary>
    public string serverAddress = "http://203.0.113.14/App/";

    /// <summary>
    /// 插入操作地址
    /// </summary>
    private Dictionary<string, string> insertAddress = new Dictionary<string, string>();

    /// <summary>
    /// 更新操作地址
    /// </summary>
    private Dictionary<string, string> updateAddress = new Dictionary<string, string>();

    /// <summary>
    /// 查询操作地址
    /// </summary>
    private Dictionary<string, string> selectAddress = new Dictionary<string, string>();

    /// <summary>
    /// 检查操作地址
    /// </summary>
    private Dictionary<string, string> checkAddress = new Dictionary<string, string>();

    /// <summary>
    /// 删除操作地址
    /// </summary>
    private Dictionary<string, string> deleteAddress = new Dictionary<string, string>();

    /// <summary>
    ///     注册检查回调
    /// </summary>
    public event BackMessageRegister RegBackEvent;

    /// <summary>
    ///     登录检查回调
    /// </summary>
    public event BackMessageLogin LogBackEvent;

    /// <summary>
    /// 密码找回回调
    /// </summary>
    public event BackMessageFindBackPass FindPassBackEvent;

    /// <summary>
    ///  插入儿童信息操作返回数据
    /// </summary>
    public event BackMessageGrusherInsertInfo GrusherInsertInfoEvent;

    /// <summary>
    /// 插入登录账户信息操作返回数据
    /// </summary>
    public event BackMessageUserInsertInfo UserInsertInfoEvent;

    /// <summary>
    /// 查询账户金币信息操作返回数据
    /// </summary>
    public event BackMessageOnGoldInfo OnSelectGoldInfo;

    /// <summary>
    /// 查询用户账户登录信息回调
    /// </summary>
    public event BackMessageOnSelectUserInfo OnSelectUserInfoBackEvent;
    /// <summary>
    /// 查询儿童信息操作返回数据
    /// </summary>
    public event BackMessageOnSelectChildsnfo OnSelectChildsInfoEvent;
    /// <summary>
    /// 查询账户名信息返回数据回调
    /// </summary>
    public event BackMessageOnSelectFriendName OnSelectFriendName;
    /// <summary>
    /// 查询用户朋友信息数据回调
    /// </summary>
    public event BackMessageOnSelectFriendsInfo OnSelectFriendsInfoEvent;
    /// <summary>
    /// 查询儿童朋友信息数据回调
    /// </summary>
    public event BackMessageOnSelectChildFriendsInfo OnSelectChildFriendsInfoEvent;
    /// <summary>
    /// 查询月数据回调
    /// </summary>
    public event BackMessageOnSelectPointMonth OnSelectPointMonth;
    /// <summary>
    /// 查询周数据回调
    /// </summary>
    public event BackMessageOnSelectPointWeek OnSelectPointWeek;
    /// <summary>
    /// 查询上午刷牙时间回调
    /// </summary>
    public event BackMessageOnSelectEventAM OnSelectEventAM;
    /// <summary>
    /// 查询下午刷牙时间回调
    /// </summary>
    public event BackMessageOnSelectEventPM OnSelectEventPM;
    /// <summary>
    /// 获取过去N天每日的刷牙时间回调
    /// </summary>
    public event BackMessageOnSelectEventAll OnSelectEventAll;
    /// <summary>
    /// 查询上一次刷牙记录
    /// </summary>
    public event BackMessageOnSelectLastData OnSelectLastSessionData;
    /// <summary>
    /// 查询刷牙分数回调
    /// </summary>
    public event BackMessageOnSelectEventPoint OnSelectEventPoint;
    /// <summary>
    /// 查询上午刷牙数据回调
    /// </summary>
    public event BackMessageOnSelectDataAM OnSelectEventDataAM;
    /// <summary>
    /// 查询下午刷牙数据回调
    /// </summary>
    public event BackMessageOnSelectDataPM OnSelectEventDataPM;
    /// <summary>
    /// 查询儿童装备信息回调
    /// </summary>
    public event BackMessageOnSelectChildsShopInfo selectChildsShopInfoEvent;
    /// <summary>
    /// 查询儿童刷牙时间回调
    /// </summary>
    public Action<string> BackMessageOnSelectDefineTime;
    /// <summary>
    /// 查询老家长设备信息回调
    /// </summary>
    public event BackMessageOnSelectDeviceInfo selectDeviceInfoEvent;

    /// <summary>
    /// Claims the static instance only if none is set, then fills this instance's path tables.
    /// Dictionary.Add throws ArgumentException on a duplicate key, so each operation name may
    /// appear once per table. The same path may still sit under several names, as regsiteredCheck
    /// and findbackPassword show.
    /// </summary>
    private void Awake()
    {
        Debug.Log("Awake__");
        if (_myServer == null)
        {
            _myServer = this;
        }

        //================================================插入IP地址=====================================================//
        insertAddress.Add("t_parent_info", "login/register.do");               //插入老家长账户信息
        insertAddress.Add("t_feedback_info", "feedback/createNewFeedback.do"); //插入反馈信息
        insertAddress.Add("t_contact_info", "contact/insertContactInfo.do");     //插入问题反馈信息
        insertAddress.Add("t_grusher_info", "grusher/insertGrusherInfofortoothy.do");       //插入儿童信息
        insertAddress.Add("t_habit_info", "habit/insertHabitInfo.do");         //游戏习惯表插入
        insertAddress.Add("t_tooth_info", "tooth/insertToothInfo.do");         //工具表记录儿童的装备
        insertAddress.Add("t_device_info", "device/insertDeviceIndo.do");      //保存老家长设备信息
        insertAddress.Add("t_brush_tooth_event", "tooth/insertBrushEvent.do"); //插入刷牙起止时间
        insertAddress.Add("t_brush_tooth_data", "tooth/insertBrushData.do");   //插入刷牙的数据
        insertAddress.Add("t_point_info", "point/insertPointInfo.do");         //插入得分
        insertAddress.Add("toothbrush", string.Empty);
        insertAddress.Add("toothpaste", string.Empty);
        insertAddress.Add("musicstick", string.Empty);
        insertAddress.Add("songs", string.Empty);
        //================================================更新IP地址=====================================================//
        updateAddress.Add("updatePassword", "login/findbackPassword.do");                   //密码找回
        updateAddress.Add("updateDefineGrusherTime", "tooth/updateDefineBrushTime.do");     //自定义儿童刷牙时间
        updateAddress.Add("updateUserName", "login/updateParentName.do");               //为家长更新姓名
        updateAddress.Add("updateTotalPoint", "grusher/updateTotalPoint.do");           //更新儿童总分
        updateAddress.Add("updateParentFlowers", "login/updateParentRedFlower.do");     //为家长更新红花数
        updateAddress.Add("updateChildFlowers", "grusher/updateGrusherRedFlower.do");   //为儿童更新红花数
        updateAddress.Add("updateCountSBB", "grusher/updateCountSbb.do");               //更新出场率
        updateAddress.Add("updateCountXYX", "grusher/updateCountXyx.do");               //更新出场率
        // Dictionary lookups compare keys exactly, so a caller's operation name must match this
        // key character for character or the lookup throws KeyNotFoundException.
        updateAddress.Add("udpateCountALL", "grusher/updateCountAll.do");               //更新出场率
        updateAddress.Add("updateChildName", "grusher/updateGrusherName.do");            //为儿童更新姓名
        updateAddress.Add("updateParentFriends", "login/updateParentFriends.do");       //更新朋友数量
        updateAddress.Add("updateParentHeadIndex", "login/updateParentsHeadIndex.do");  //更新家长头像
        updateAddress.Add("updateChildHeadIndex", "grusher/updateGrusherHeadindex.do"); //更新儿童头像
        updateAddress.Add("updateChildGolds", "grusher/updateGrusherMedal.do");             //更新儿童金币数量
        updateAddress.Add("updateShopGold", "grusher/updategold.do");
        //================================================查询IP地址=====================================================//
        selectAddress.Add("selectMyAccount", "login/selectAccountInfo.do");        //查询家长账户信息
        selectAddress.Add("selectShopInfo", "grusher/ToothyShoppikaqiu.do");       //查看儿童装备信息
        selectAddress.Add("selectChildsInfo", "login/selectChildsInfo.do");          //查看儿童信息
        selectAddress.Add("selectFriendsInfo", "login/selectFriendsInfo.do");        //查看家长信息
        selectAddress.Add("selectChildFriends", "login/selectGameFriendsInfo.do"); //查看朋友信息
        selectAddress.Add("selectMaxPoint", "login/selectMaxPoint.do");          //获取最大值
        selectAddress.Add("selectAccountName", "login/selectNameByAccount.do");    //查询谁是我的朋友
        selectAddress.Add("selectGrusherTimeAM", "login/selectBrushAmTime.do");    //查询上午儿童刷牙持续时间
        selectAddress.Add("selectFirstdayToTodayByWhere", "login/selecttodayfromMonthfirstday.do"); //查询当月第一天至今天刷牙持续的天数和每天的刷牙持续的时间
        selectAddress.Add("selectGrusherTimePM", "login/selectBrushPmTime.do");                     //查询下午儿童刷牙持续时间
        selectAddress.Add("selectMonthPoints", "point/selectMonthAvgPoint.do");                     //查询月hscore的平均值数据
        selectAddress.Add("selectWeekPoints", "point/selectWeekAvgPoint.do");                       //查询周hscore的平均值数据
        selectAddress.Add("selectBrushTimeAM", "login/selectBrushAmData.do");                       //查询上午刷牙持续时间数据
        selectAddress.Add("selectBrushTimePM", "login/selectBrushPmData.do");                       //查询下午刷牙持续时间数据
        selectAddress.Add("selectRankAll", "point/universalLeaderboard.do");                        //全服榜
        selectAddress.Add("selectRankFriend", "point/friendsUniversalLeaderboard.do");    //游戏榜
        selectAddress.Add("selectChildsShopInfo", string.Empty);
        selectAddress.Add("selectChildsDefineTime", "tooth/requestToothInfoById.do");                 //请求儿童对应的时间表
        selectAddress.Add("selectLastBrushSession", "point/selectLastToothTime.do");                  //获取上一次刷牙的数据
        selectAddress.Add("selectDeviceInfo", "device/selectDeviceInfo.do");                          //获取小牙的信息
        //================================================检查IP地址=====================================================//
        checkAddress.Add("regsiteredCheck", "login/checkPhoneNum.do"); //注册
        checkAddress.Add("loginCheck", "login/login.do");              //登录
        checkAddress.Add("findbackPassword", "login/checkPhoneNum.do");             //检查找回密码操作
        //================================================删除IP地址=====================================================//
        deleteAddress.Add("deleteChild", "grusher/deleteGrusherInfo.do");     //删除儿童信息
        deleteAddress.Add("deleteParent", "login/deleteParents.do");     //删除家长账户
    }

    /// <summary>
    /// Returns null until some instance's Awake has run. Code that calls this from another object's
    /// Awake may therefore get null, depending on Unity's script execution order.
    /// </summary>
    public static BackServer GetInstance()
    {
        return _myServer;
    }

    /// <summary>
    ///     select操作外部接口
    /// </summary>
    /// <param name="operating">操作名</param>
    /// <param name="value">Key值</param>
    public void PostTo_SelectInfo(string operating, string value)
    {
        // Returns at once, and the reply comes later through the event matching operating, so
        // subscribe first. An operating name missing from selectAddress raises
        // KeyNotFoundException inside the coroutine before any request is sent, and then no event
        // fires.
        StartCoroutine(DoSelect(operating, value));
    }

    /// <summary>
    /// 过滤操作外部接口
    /// </summary>
    /// <param name="operating">操作名</param>
    /// <param name="value">Key值</param>
	public void PostTo_CheckInfo(string operating, string value)
    {
        // Starts DoCheck, whose reply reaches RegBackEvent, LogBackEvent or FindPassBackEvent
        // depending on operating. Every comma-separated item in value must contain a '|' here.
        StartCoroutine(DoCheck(operating, value));
    }

    /// <summary>
    /// 录入操作外部接口
    /// </summary>
    /// <param name="tabname">表名</param>
    /// <param name="value">插入的参数对</param>
    /// <param name="data">typed values as column, value, column, value: added as they are, so a ',' or '|' stays in its value</param>
	public void PostToServer_Insert(string tabname, string value, params string[] data)
    {
        // The pairs parsed from value are added to the form first, then the typed pairs from data.
        // An empty data array adds nothing.
        StartCoroutine(DoInsert(tabname, value, data));
    }

    /// <summary>
    ///  删除操作外部接口
    /// </summary>
    /// <param name="operating">操作名</param>
    /// <param name="value">参数对</param>
    public void PostToServer_Delete(string operating, string value)
    {
        // Fire-and-forget: no event reports the outcome, and the reply text is only written to the
        // log.
        StartCoroutine(DoDelete(operating, value));
    }

    /// <summary>
    /// 更新操作外部接口
    /// </summary>
    /// <param name="operating">操作名</param>
    /// <param name="value">参数对</param>
	public void PostToServer_Update(string operating, string value)
    {
        // Fire-and-forget like the delete call. updateAddress must contain operating, and every
        // item in value needs a '|'.
        StartCoroutine(DoUpdate(operating, value));
    }

    /// <summary>
    /// 查询协同程序
    /// </summary>
    /// <param name="operating">操作名</param>
    /// <param name="tabValue">参数对</param>
    private IEnumerator DoSelect(string operating, string tabValue)
    {
        var form = new WWWForm();
        // Items are separated by ',' and key from value by '|'. For example, "k1|a,k2|b" splits
        // into "k1|a" and "k2|b", which become form fields k1=a and k2=b.
        var keyvalue = tabValue.Split(',');
        Debug.Log(keyvalue.Length);
        foreach (var par in keyvalue)
        {
            // Only the first two pieces of an item are used, so "k|a|b" yields field k=a and b is
            // dropped.
            var para = par.Split('|');
            if (para.Length > 1)
            {
                form.AddField(para[0], para[1]);
            }
            else
            {
                // Here an item with no '|' becomes a field with an empty value. The other
                // coroutines read para[1] without this check and throw on such an item.
                form.AddField(para[0], string.Empty);
            }

        }
        // Passing a form makes WWW send a POST. The URL is serverAddress followed directly by the
        // mapped path, so serverAddress must end with '/', because the paths do not begin with
        // one.
        var getData = new WWW(serverAddress + selectAddress[operating], form);
        Debug.Log(serverAddress + selectAddress[operating]);
        // Suspends the coroutine until the response completes or fails. The code after this line
        // runs on Unity's main thread in a later frame.
        yield return getData;
        // On failure only the URL and the error are logged and no event is raised. Subscribers
        // receive nothing in that case, so they cannot wait on a reply to signal failure.
        if (getData.error != null)
        {
            Debug.Log(getData.url + ":" + getData.error);
        }
        else
        {
            Debug.Log(getData.text);
            // The branches below are separate ifs, but the operation names are distinct, so at
            // most one matches. Names with no branch, such as selectRankAll and selectRankFriend,
            // reach no event and are only logged.
            if (operating.Equals("selectMyAccount"))
            {
                if (OnSelectUserInfoBackEvent != null)
                {
                    OnSelectUserInfoBackEvent(getData.text);
                }
            }

            if (operating.Equals("selectShopInfo"))
            {
                if (OnSelectGoldInfo != null)
                {
                    OnSelectGoldInfo(getData.text);
                }
            }

            if (operating.Equals("selectChildsInfo"))
            {
                if (OnSelectChildsInfoEvent != null)
                {
                    OnSelectChildsInfoEvent(getData.text);
                }
            }

            if (operating.Equals("selectChildFriends"))
            {
                if (OnSelectChildFriendsInfoEvent != null)
                {
                    OnSelectChildFriendsInfoEvent(getData.text);
                }
            }

            if (operating.Equals("selectAccountName"))
            {
                if (OnSelectFriendName != null)
                {
                    // Parsing happens only when there is a subscriber. The handler receives
                    // FriendInfo.ToString() rather than the raw body, so what it sees depends on
                    // that class's ToString.
                    FriendInfo msgjson = JsonMapper.ToObject<FriendInfo>(getData.text);
                    OnSelectFriendName(msgjson.ToString());
                }
            }

            if (operating.Equals("selectFriendsInfo"))
            {
                if (OnSelectFriendsInfoEvent != null)
                {
                    OnSelectFriendsInfoEvent(getData.text);
                }
            }

            if (operating.Equals("selectMonthPoints"))
            {
                // The body is parsed before the subscriber check. A reply LitJson cannot map to
                // MonthPointList throws inside the coroutine even when nobody listens, and that
                // ends the coroutine.
                var msg = JsonMapper.ToObject<MonthPointList>(getData.text);
                if (OnSelectPointMonth != null)
                {
                    OnSelectPointMonth(msg);
                }
            }

            if (operating.Equals("selectFirstdayToTodayByWhere"))
            {
                // Same parse-first order as the monthly case; the parsed DaysofarArray object goes
                // to OnSelectEventAll.
                var msg = JsonMapper.ToObject<DaysofarArray>(getData.text);
                if (OnSelectEventAll != null)
                {
                    OnSelectEventAll(msg);
                }
            }

            if (operating.Equals("selectLastBrushSession"))
            {
                // Same parse-first order; handlers get the whole BrushDataLast object, and the log
                // line is written only when a subscriber exists.
                var msg = JsonMapper.ToObject<BrushDataLast>(getData.text);
                if (OnSelectLastSessionData != null)
                {
                    Debug.Log("called proper");
                    OnSelectLastSessionData(msg);
                }
            }


            if (operating.Equals("selectWeekPoints"))
            {
                // Same parse-first order as the monthly branch, using WeekPointList.
                var msg = JsonMapper.ToObject<WeekPointList>(getData.text);
                if (OnSelectPointWeek != null)
                {
                    OnSelectPointWeek(msg);
                }
            }

            if (operating.Equals("selectGrusherTimeAM"))
            {
                // This parse also runs before the subscriber check. Only two fields of TimeAM are
                // forwarded: the event time first, then the data id.
                TimeAM am = JsonMapper.ToObject<TimeAM>(getData.text);
                if (OnSelectEventAM != null)
                {
                    OnSelectEventAM(am.t_brush_tooth_event_time, am.t_data_id);
                }

            }
            if (operating.Equals("selectGrusherTimePM"))
            {

                // Mirrors the morning branch with TimePM, in the same argument order: time first,
                // then id.
                TimePM pm = JsonMapper.ToObject<TimePM>(getData.text);
                if (OnSelectEventPM != null)
                {
                    OnSelectEventPM(pm.t_brush_tooth_event_time, pm.t_data_id);
                }

            }
            if (operating.Equals("selectMaxPoint"))
            {

                // Only the t_point field of the parsed Point reaches OnSelectEventPoint, as a
                // string.
                Point point = JsonMapper.ToObject<Point>(getData.text);
                if (OnSelectEventPoint != null)
                {
                    OnSelectEventPoint(point.t_point);
                }

            }

            if (operating.Equals("selectBrushTimeAM"))
            {
                // Handlers get the whole parsed BrushDataAM object, not the raw text.
                var am = JsonMapper.ToObject<BrushDataAM>(getData.text);
                if (OnSelectEventDataAM != null)
                {
                    OnSelectEventDataAM(am);
                }
            }
            if (operating.Equals("selectBrushTimePM"))
            {
                var pm = JsonMapper.ToObject<BrushDataPM>(getData.text);
                if (OnSelectEventDataPM != null)
                {
                    OnSelectEventDataPM(pm);
                }
            }

            // The raw text goes to selectChildsShopInfoEvent. The earlier selectShopInfo branch
            // feeds OnSelectGoldInfo instead, so the two shop-related names reach different
            // handlers.
            if (operating.Equals("selectChildsShopInfo"))
            {
                //获取儿童装备信息

                Debug.Log("==================查询结果===================:\n" + getData.text);
                if (selectChildsShopInfoEvent != null)
                {
                    selectChildsShopInfoEvent(getData.text);
                }
            }

            if (operating.Equals("selectChildsDefineTime"))
            {
                // BackMessageOnSelectDefineTime is a public Action field rather than an event. Any
                // code may overwrite it with '=' and drop earlier handlers, or invoke it directly;
                // the null check still guards this call.
                if (BackMessageOnSelectDefineTime != null)
                {
                    BackMessageOnSelectDefineTime(getData.text);
                }
            }

            if (operating.Equals("selectDeviceInfo"))
            {
                // Raw reply text is forwarded unparsed, so the subscriber must interpret the
                // device data itself.
                if (selectDeviceInfoEvent != null)
                {
                    selectDeviceInfoEvent(getData.text);
                }
                
            }
        }
    }

    /// <summary>
    /// 返回服务器信息（校验）
    /// </summary>
    /// <param name="operating">操作名</param>
    /// <param name="tabValue">插入的值对</param>
    private IEnumerator DoCheck(string operating, string tabValue)
    {
        var form = new WWWForm();
        var keyvalue = tabValue.Split(',');
        Debug.Log(keyvalue.Length);
        foreach (var par in keyvalue)
        {
            var para = par.Split('|');
            Debug.Log(para[0]);
            // Unlike DoSelect, every item must contain a '|'. para[1] is read unconditionally, so
            // an item such as "k" throws IndexOutOfRangeException and ends the coroutine before
            // anything is posted.
            form.AddField(para[0], para[1]);
        }

        var getData = new WWW(serverAddress + checkAddress[operating], form);
        Debug.Log(serverAddress + checkAddress[operating]);
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            Debug.Log(getData.text);

            // Every check reply is mapped to Msg before branching. A body that does not fit Msg
            // throws here, and then none of the three events fires.
            Msg msgjson = JsonMapper.ToObject<Msg>(getData.text);

            //检查注册是否成功
            if (operating.Equals("regsiteredCheck"))
            {
                // Handlers receive Msg.ToString(), not the raw body. The Msg object is built once
                // and converted to a string for each call.
                if (RegBackEvent != null)
                    RegBackEvent(msgjson.ToString());
            }
            else if (operating.Equals("loginCheck"))
            {
                if (LogBackEvent != null)
                    LogBackEvent(msgjson.ToString());
            }
            else
            {
                // Any operation other than the two above ends up here. That means
                // findbackPassword, and any key later added to checkAddress, reports through
                // FindPassBackEvent.
                Debug.Log(msgjson.ToString());
                if (FindPassBackEvent != null)
                {
                    FindPassBackEvent(msgjson.ToString());
                }
            }
        }
    }

    /// <summary>
    /// 插入操作
    /// </summary>
    /// <param name="tabName">操作名</param>
    /// <param name="tabValue">插入的参数对</param>
    private IEnumerator DoInsert(string tabName, string tabValue, string[] data)
    {
        var form = new WWWForm();
        var keyvalue = tabValue.Split(',');
        Debug.Log(keyvalue.Length);
        foreach (var par in keyvalue)
        {
            var para = par.Split('|');
            Debug.Log(para[0]);
            // Same rule as DoCheck: an item without '|' throws before any typed pair is added.
            form.AddField(para[0], para[1]);
        }
        // Walks data two elements at a time. A length of 4 adds pairs (0,1) and (2,3); a length of
        // 3 adds only data[0]=data[1] and ignores data[2].
        for (int i = 0; i + 1 < data.Length; i += 2)
        {
            form.AddField(data[i], data[i + 1]);
        }
        // tabName selects the path from insertAddress. A table name not listed in Awake throws
        // KeyNotFoundException here, after the form has been built but before anything is sent.
        var getData = new WWW(serverAddress + insertAddress[tabName], form);
        Debug.Log(serverAddress + insertAddress[tabName]);
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }

        else
        {
            Debug.Log(getData.text);
            // Only the child table and the parent table raise events, with the raw reply text.
            // Replies for every other insert table are only logged.
            if (tabName.Equals("t_grusher_info"))
            {
                if (GrusherInsertInfoEvent != null)
                {
                    GrusherInsertInfoEvent(getData.text);
                }
            }

            if (tabName.Equals("t_parent_info"))
            {
                if (UserInsertInfoEvent != null)
                {
                    UserInsertInfoEvent(getData.text);
                }
            }
        }
    }

    /// <summary>
    /// 更新操作
    /// </summary>
    /// <param name="operating">更新操作</param>
    /// <param name="tabValue">插入的参数对</param>
    private IEnumerator DoUpdate(string operating, string tabValue)
    {
        var form = new WWWForm();
        var keyvalue = tabValue.Split(',');
        Debug.Log(keyvalue.Length);
        foreach (var par in keyvalue)
        {
            var para = par.Split('|');
            Debug.Log(para[0]);
            // Same string format and '|' rule as DoCheck.
            form.AddField(para[0], para[1]);
        }

        // updateAddress supplies the path, and an unknown operating throws at this lookup. The
        // reply is only logged, so the caller gets no notice of success or failure.
        var getData = new WWW(serverAddress + updateAddress[operating], form);
        Debug.Log(serverAddress + updateAddress[operating]);
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log(getData.url + ":" + getData.error);
        }
        else
        {
            Debug.Log(getData.text);
        }
    }

    /// <summary>
    /// 删除操作
    /// </summary>
    /// <param name="operating">操作名</param>
    /// <param name="tabValue">插入的参数对</param>
    private IEnumerator DoDelete(string operating, string tabValue)
    {
        // Mirrors DoUpdate but uses deleteAddress. It adds an entry log naming the operation, so a
        // failed lookup can be traced to the requested key.
        Debug.Log("BackServer: DeleteCoroutine operating = " + operating);

        var form = new WWWForm();
        var keyvalue = tabValue.Split(',');
        Debug.Log(keyvalue.Length);
        foreach (var par in keyvalue)
        {
            var para = par.Split('|');
            Debug.Log(para[0]);
            // Same rule as the other coroutines: every comma-separated item must carry a '|' or
            // the coroutine throws at para[1].
            form.AddField(para[0], para[1]);
        }

        var getData = new WWW(serverAddress + deleteAddress[operating], form);
        Debug.Log(serverAddress + deleteAddress[operating]);
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {  
            Debug.Log(getData.text);
        }

    }

    /// <summary>
    /// These delegates are nested in BackServer, so other code names them as
    /// BackServer.BackMessageRegister and so on. String-taking handlers receive either the raw
    /// reply body or a parsed object's ToString(), depending on the branch that raises them.
    /// </summary>
    public delegate void BackMessageRegister(string msg);

    public delegate void BackMessageLogin(string msg);

    public delegate void BackMessageFindBackPass(string msg);

    public delegate void BackMessageGrusherInsertInfo(string msg);

    public delegate void BackMessageUserInsertInfo(string msg);

    public delegate void BackMessageOnSelectUserInfo(string msg);

    public delegate void BackMessageOnGoldInfo(string msg);

    public delegate void BackMessageOnSelectChildsnfo(string msg);

    public delegate void BackMessageOnSelectFriendName(string msg);

    public delegate void BackMessageOnSelectFriendsInfo(string msg);

    public delegate void BackMessageOnSelectChildFriendsInfo(string msg);

    /// <summary>
    /// The typed delegates receive the object LitJson built from the reply. Their handlers depend
    /// on the reply's field names matching that class.
    /// </summary>
    public delegate void BackMessageOnSelectPointMonth(MonthPointList monthlyAvgArrays);

    public delegate void BackMessageOnSelectPointWeek(WeekPointList weeklyAvgArrays);

    /// <summary>
    /// Both arguments come from one parsed reply: the brushing event time first, then the data id.
    /// </summary>
    public delegate void BackMessageOnSelectEventAM(string time, string id);

    public delegate void BackMessageOnSelectEventPM(string time, string id);

    public delegate void BackMessageOnSelectEventAll(DaysofarArray daytimes);

    /// <summary>
    /// The handler receives the full BrushDataLast object parsed from the selectLastBrushSession
    /// reply.
    /// </summary>
    public delegate void BackMessageOnSelectLastData(BrushDataLast data);

    /// <summary>
    /// The point arrives as a string taken straight from Point.t_point, with no numeric conversion.
    /// </summary>
    public delegate void BackMessageOnSelectEventPoint(string point);

    public delegate void BackMessageOnSelectDataAM(BrushDataAM dataAm);

    public delegate void BackMessageOnSelectDataPM(BrushDataPM dataPm);

    public delegate void BackMessageOnSelectChildsShopInfo(string shopInfo);

    public delegate void BackMessageOnSelectDeviceInfo(string deviceInfo);
}
