/*
 * Holds the current child's profile, unlock flags, game counts and currency as a scene-wide
 * singleton set in Awake. Currency properties cascade upward: every fifth gold becomes a silver
 * medal, every fifth silver a gold medal, and every third gold medal a diamond. Each property
 * saves its new value to PlayerPrefs under grusherId plus the property name, so GrusherId must be
 * set before any currency change. The GrusherId setter also records the last active child.
 * HighestScore only ever rises, and Update flips a one-shot flag once a scene other than build
 * index 0 is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneInfoSync : MonoBehaviour
{
    /// <summary>
    /// 为了切换账号，需要先置都级别，再根据云端数据赋值
    /// </summary>
    /// 
    public ChildState childState;

    public GameMode gameMode;

    public static SceneInfoSync Instance
    {
        get { return _instance; }
    }
    static SceneInfoSync _instance;
    /// <summary>
    /// 孩子信息
    /// </summary>
    public Childs child;
    /// <summary>
    /// Defaults used until a child's data is assigned: male and grusherUseHand 1.
    /// </summary>
    public string grusherSex = "男";
    public int grusherUseHand = 1;
    public string parentId;
    //孩子状态
    //人物ID
    public string grusherId;
    public string grusherName;
    public int grusherAge;
    public int ToothBrush;
    public int grusherHeadIndex;
    public int Identity;
    //预留位置
    public int BrushItem;
    //预留位置
    public int AvatarItem;

    /// <summary>
    /// Written only through HighestScore, which ignores values that are not higher.
    /// </summary>
    int highestScore;
    /// <summary>
    /// 金币
    /// </summary>
    public int gold;
    /// <summary>
    /// 银奖
    /// </summary>
    public int silverMedal;
    /// <summary>
    /// 金奖
    /// </summary>
    [HideInInspector]
    public int goldMedal;
    /// <summary>
    /// 钻石
    /// </summary> 
    [HideInInspector]
    public int diamond;

    public string defaultLevel = string.Empty;

    public int _lastScore;

    public int totalScore;
    [HideInInspector]
    public int gameCountCourse;

    [HideInInspector]
    public int gameCountSBB;
    [HideInInspector]
    public int gameCountXYX;
    [HideInInspector]
    public int gameCountALL;

    //花朵:
    [HideInInspector]
    public int flowerCount;

    /// <summary>
    /// 新增游戏
    /// </summary>
    [HideInInspector]
    public bool unlockXYX;

    [HideInInspector]
    public int gameCountXSS;
    [HideInInspector]
    public bool unlockXSS;

    [HideInInspector]
    public int gameCountXLR;
    [HideInInspector]
    public int gameCountYYJ;
    [HideInInspector]
    public int gameCountCat;

    [HideInInspector]
    public bool unlockDog;
    [HideInInspector]
    public int gameCountDog;
    [HideInInspector]
    public bool unlockMonkey;
    [HideInInspector]
    public int gameCountMonkey;

    [HideInInspector]
    public ChildsFriendList childFriendsList;
    [HideInInspector]
    public string childsFriendInfo = string.Empty;

    /// <summary>
    /// 方便找的变量
    /// </summary>
    public string m_toothbrush;
    public string m_toothpaste;
    public string m_music_stick;
    public string m_songs;
    /// <summary>
    /// k:progress, v:score etc.
    /// </summary>
    public Dictionary<int, int[]> BrushSchedule;

    public string GrusherId
    {
        get { return grusherId; }
        set
        {
            grusherId = value;
            // Stored under "lastgrusher" so the most recent child's id survives a restart.
            PlayerPrefs.SetString("lastgrusher", value);
        }
    }
    [HideInInspector]
    public int HighestScore
    {
        get
        {
            return highestScore;
        }
        set
        {
            // From 80, setting 70 leaves it at 80, and setting 95 raises it to 95.
            if (value > highestScore)
            {
                highestScore = value;

            }
        }
    }
    public int Gold
    {
        get
        {
            return gold;
        }
        set
        {
            Debug.Log("Gold" + value);
            // Negative input clamps to 0, so a spend larger than the balance empties gold instead
            // of going below zero.
            if (value < 0)
            {
                gold = 0;
            }
            else
            {
                gold = value;
            }
            // From 4, setting 5 adds one silver medal and saves gold as 0; any nonzero multiple of
            // five, such as 10, also gives one medal and resets to 0.
            if (gold % 5 == 0 && gold != 0)
            {
                // Going through the SilverMedal property, not the field, so the cascade and its
                // save run as well.
                SilverMedal += 1;
                gold = 0;
                Debug.Log("SilverMedal++");
            }
            Debug.Log("setValue,id:" + grusherId + "Gold, value:" + gold);
            // With grusherId "12" the key is "12Gold", keeping each child's balance apart.
            PlayerPrefs.SetInt(grusherId + "Gold", gold);
        }
    }

    public int SilverMedal
    {
        get
        {
            return silverMedal;
        }
        set
        {
            silverMedal = Mathf.Max(0, value);
            // From 4, setting 5 adds one gold medal and saves silver as 0.
            if (silverMedal % 5 == 0 && silverMedal != 0)
            {
                GoldMedal += 1;
                silverMedal = 0;
            }
            PlayerPrefs.SetInt(grusherId + "SilverMedal", silverMedal);
        }
    }
    public int GoldMedal
    {
        get
        {
            return goldMedal;
        }
        set
        {
            goldMedal = Mathf.Max(0, value);
            // Three gold medals turn into one diamond, and the count resets to 0.
            if (goldMedal % 3 == 0 && goldMedal != 0)
            {
                Diamond += 1;
                goldMedal = 0;
            }
            PlayerPrefs.SetInt(grusherId + "GoldMedal", goldMedal);
        }
    }
    public int Diamond
    {
        get
        {
            return diamond;
        }
        set
        {
            diamond = Mathf.Max(0, value);
            PlayerPrefs.SetInt(grusherId + "Diamond", diamond);
        }
    }

    void Awake()
    {
        // Only the first instance becomes Instance; later ones stay alive but are not reachable
        // through it.
        if (_instance == null)
        {
            _instance = this;
        }
    }


    public void DebugLog(object msg)
    {
        Debug.Log(msg);
    }
    private bool showIndex = true;
    void Update()
    {
        // showIndex makes the body run once, at the first frame a scene other than build index 0
        // is active.
        if ((SceneIndex() != 0) && showIndex)
        {
            showIndex = false;
            
        }
    }
    private int SceneIndex()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
    }


}
