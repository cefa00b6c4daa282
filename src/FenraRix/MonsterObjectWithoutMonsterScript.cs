/*
 * Walks a brushing game through a fixed sequence of tooth surfaces, spawning one monster prefab
 * per surface and killing it once the brush has stayed on that surface long enough. Start builds
 * SurfaceList in theOrder's sequence, pauses the game behind the start screen and places the first
 * monster through UpdateCurrentPosition. Tooth updates from GrushAPIScript set currentActive,
 * Update runs the per-surface countdown while it is set, and TimesUp kills the monster and
 * advances. currentSurface is the shared cursor into SurfaceList; it starts at -1, so the first
 * UpdateCurrentPosition call moves it to 0.
 */
using FenraRix;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenraRix
{
public class MonsterObjectWithoutMonsterScript : MonoBehaviour
{

    public LiveGrushScript liveGrush;
    public Visibility startDemoScreen;
    public Visibility startScreen;
    public PauseTheGameScript pauseGame;
    public Visibility winningBox;
    public IncreaseWhenMonsterKill increaseMonsterKill;

    public GameObject monsterPrefab;

    /// <summary>
    /// The monster spawned for the current surface; Unity compares it equal to null once dieMonster
    /// has destroyed it.
    /// </summary>
    private MonsterScript activeMonster;
    List<ToothSurfaceScript> SurfaceList;
    /// <summary>
    /// Surface IDs, each a tooth identifier plus the b, i or o letter built by FindSurfaceID, in
    /// the order the monsters appear; its length fixes SurfaceList's length.
    /// </summary>
    List<string> theOrder;
    Dictionary<string, int> toothIdentifierDictonary;
    public TeethBaseScript teethBase;
    public EventController eventController;
    public SoundController SoundController;

    /// <summary>
    /// Index into SurfaceList of the surface that holds the monster; -1 until the first
    /// UpdateCurrentPosition call.
    /// </summary>
    int currentSurface = -1;
    public bool demo = true;

    /// <summary>
    /// Seconds of brushing needed to kill a monster. currentTime counts down from this and is only
    /// reset when the monster moves on, so brushing that stops and restarts keeps the time already
    /// spent.
    /// </summary>
    private float timeGoal = 0.4f;
    private float currentTime;
    private bool currentActive;

    /// <summary>
    /// Start sets 1 for Chinese and 2 for English. Any other system language keeps the serialized
    /// value, and PlayVoiceIfNecessary plays nothing unless the value is 1 or 2.
    /// </summary>
    public int language;

    void OnEnable()
    {
        // The static events are unsubscribed in OnDisable so a disabled or destroyed object is not
        // called back.
        GrushAPIScript.OnToothUpdate += OnToothUpdate;
        EventController.OnMonsterReplace += OnMonsterReplace;
    }

    void OnDisable()
    {
        GrushAPIScript.OnToothUpdate -= OnToothUpdate;
        EventController.OnMonsterReplace -= OnMonsterReplace;
    }

    void Start()
    {
        // systemLanguage is an enum, so ToString yields its member name.
        if (Application.systemLanguage.ToString() == "ChineseSimplified" || Application.systemLanguage.ToString() == "Chinese") //because some people use Chinese some people use ChineseSimplified
        {
            language = 1;

        }
        else if (Application.systemLanguage.ToString() == "English")
        {
            language = 2;
        }

        SurfaceList = new List<ToothSurfaceScript>();
        theOrder = new List<string>
        {
            "Co",
            "Bo",
            "Bb",
            "Bi",
            "Di",
            "Fi",
            "Eo",
            "Go",
            "Io",
            "Ib",
            "Ii",
            "Hi",
            "Ni",
            "Li",
            "Lb",
            "Lo",
            "Mo",
            "Oo",
            "Qo",
            "So",
            "Sb",
            "Si",
            "Qi",
            "Oi"
        };

        // Both branches pause the game, show the start screen and build the surface list; they
        // differ only in order.
        if (demo)
        {
            
            InitializeSurfaceListFromGivenList();
            pauseGame.PauseTheGame();
            startScreen.MakeVisible();
        }
        else
        {
            pauseGame.PauseTheGame();
            startScreen.MakeVisible();
            InitializeSurfaceListFromGivenList();
        }
        // Places the first monster on SurfaceList[0] while the game is still paused.
        UpdateCurrentPosition();
    }

    void Update()
    {
        // Space skips to the next surface without waiting for the timer.
        if (Input.GetKeyDown("space"))
        {
            Debug.Log("space key was pressed");
            UpdateCurrentPosition();
        }

        // The timer runs only while the latest tooth update was an Enter on the current
        // surface and its monster is still there (after the last one none is).
        if (currentActive && activeMonster != null)
        {
            ActiveTimer();
        }
    }

    /// <summary>
    /// Fills SurfaceList with one null per theOrder entry so slots can be assigned by index, then
    /// puts each child surface of teethBase at the index of its ID. Surfaces whose ID is not listed
    /// are left out, a later surface with a duplicate ID overwrites an earlier one, and listed IDs
    /// with no surface stay null. For example, a surface with ID "Bb" lands at index 2.
    /// </summary>
    void InitializeSurfaceListFromGivenList()
    {

        foreach (string toothID in theOrder)
        {
            SurfaceList.Add(null);
        }

        ToothSurfaceScript[] temp = teethBase.GetComponentsInChildren<ToothSurfaceScript>();
        if (temp != null)
        {
            foreach (ToothSurfaceScript surface in temp)
            {
                string surfaceID = FindSurfaceID(surface);

                if (theOrder.Contains(surfaceID))
                {
                    SurfaceList[theOrder.IndexOf(surfaceID)] = surface;
                }
            }
        }
    }

    /// <summary>
    /// Appends the placement letter to the tooth's identifier, so tooth "B" with its biting surface
    /// gives "Bb". A null surface gives "NA", which matches no entry in theOrder.
    /// </summary>
    string FindSurfaceID(ToothSurfaceScript surface)
    {
        if (surface == null)
        {
            return "NA";
        }

        string currentID = surface.Tooth.Identifier;
        currentID += FindPlacement(surface);
        return currentID;
    }

    /// <summary>
    /// Any position other than Biting or Inside maps to "o".
    /// </summary>
    string FindPlacement(ToothSurfaceScript newSurface)
    {
        if (newSurface.Identifier == ToothSurfaceScript.Position.Biting)
        { // if it is the biting surface
            return "b";
        }
        else if (newSurface.Identifier == ToothSurfaceScript.Position.Inside)
        {
            return "i";
        }
        else
        {
            return "o";
        }
    }

    /// <summary>
    /// Shuffles the list in place; j may equal i, so an element can stay where it is.
    /// </summary>
    void ShuffleSurface(List<ToothSurfaceScript> tmpSurfaceList)
    {
        // Fisher-Yates shuffle algorithm
        for (int i = tmpSurfaceList.Count - 1; i > 0; i--)
        {

            // Pick random element to swap.
            int j = Random.Range(0, i + 1); // x inclusive, y exclusive

            // Swap.
            ToothSurfaceScript tmp = tmpSurfaceList[i];
            tmpSurfaceList[i] = tmpSurfaceList[j];
            tmpSurfaceList[j] = tmp;
        }
    }

    /// <summary>
    /// Called once per frame while the brush is on the monster's surface. Time.deltaTime is 0 while
    /// timeScale is 0, so the countdown halts during a pause. The fraction passed on is time left
    /// over timeGoal: 0.3 s left gives 0.75. After TimesUp it reflects the freshly reset timer,
    /// which is 1, except when the last surface was just cleared.
    /// </summary>
    void ActiveTimer()
    {
        currentTime -= Time.deltaTime;
        if (currentTime < 0)
        {
            TimesUp();
        }
        else
        {
            TimerActive();
        }

        eventController.MonsterAttacked(currentTime / timeGoal);
    }

    /// <summary>
    /// The old monster dies at its own position before UpdateCurrentPosition spawns the next one
    /// and resets the timer. On the last surface it shows the winning box instead.
    /// </summary>
    void TimesUp()
    {
        activeMonster.dieMonster();
        UpdateCurrentPosition();
        this.SoundController.playKillSound();
    }

    void TimerActive()
    {

    }

    /// <summary>
    /// Only sets the flag that Update reads, so the countdown advances per frame, not per event.
    /// </summary>
    public void OnToothUpdate(ToothUpdateScript toothUpdate)
    {
        // Any other update, whether a different surface or a type other than Enter, stops
        // the attack.
        if (checkIfSameToothPlacement(toothUpdate) && toothUpdate.Type == ToothUpdateScript.UpdateType.Enter)
        {
            currentActive = true;
        }
        else
        {
            currentActive = false;
        }
    }

    public void OnMonsterReplace()
    {
    }

    /// <summary>
    /// When the cursor is already on the last index, this shows the winning box (and loads the
    /// overview scene in demo mode), and the second test then fails, so nothing is spawned.
    /// Otherwise it increments the cursor, spawns a monster at that surface and notifies
    /// eventController. It clears currentActive so the new monster needs a fresh Enter update,
    /// resets the timer and plays any voice prompt.
    /// </summary>
    public void UpdateCurrentPosition()
    {
        if (currentSurface == SurfaceList.Count - 1)
        {
            winningBox.MakeVisible();
            if (demo)
            {
                SceneManager.LoadScene("teethOverviewScene");
            }
        }
        if (currentSurface < SurfaceList.Count - 1)
        {
            currentSurface++;
            // Index 12 is the 13th entry of theOrder ("Ni"); there the brush is told to switch
            // between upper and lower.
            if (currentSurface == 12)
            {
                ChangeBrushPosition();
            }
            activeMonster = Instantiate(monsterPrefab, SurfaceList[currentSurface].transform.position, Quaternion.identity).GetComponent<MonsterScript>();
            eventController.NewMonsterPlacement(SurfaceList[currentSurface]);

            currentActive = false;
            currentTime = timeGoal;

            PlayVoiceIfNecessary();
        }
    }

    public void ChangeBrushPosition()
    {
        // Sets the flag to true; nothing here sets it back.
        liveGrush.SwitchUpperLower = true;
    }

    public void ChangeManualUpperLowerChange()
    {
        liveGrush.ManualUpperLowerChange = !liveGrush.ManualUpperLowerChange;

    }

    /// <summary>
    /// Plays a prompt only when the new surface's ID is one of the listed pairs. Each pair maps to
    /// one clip index per language: Chinese uses 13–23 and English uses 1–11, in the same order.
    /// </summary>
    void PlayVoiceIfNecessary()
    {
        Debug.Log("--language--" + language);
        string ID = FindSurfaceID(SurfaceList[currentSurface]);
        if (ID == "Ab" || ID == "Bb")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(13);
            }else if (language == 2){
                this.SoundController.playVoice(1);
            }
        }
        else if (ID == "Ai" || ID == "Bi")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(14);
            }else if (language == 2){
                this.SoundController.playVoice(2);
            }
        }
        else if (ID == "Go" || ID == "Ho")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(15);
            }else if (language == 2){
                this.SoundController.playVoice(3);
            }
        }
        else if (ID == "Ib" || ID == "Jb")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(16);
            }else if (language == 2){
                this.SoundController.playVoice(4);
            }
        }
        else if (ID == "Ii" || ID == "Ji")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(17);
            }else if (language == 2){
                this.SoundController.playVoice(5);
            }
        }
        else if (ID == "Mi" || ID == "Ni")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(18);
            }else if (language == 2){
                this.SoundController.playVoice(6);
            }
        }
        else if (ID == "Kb" || ID == "Lb")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(19);
            }else if (language == 2){
                this.SoundController.playVoice(7);
            }
        }
        else if (ID == "Ko" || ID == "Lo")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(20);
            }else if (language == 2){
                this.SoundController.playVoice(8);
            }
        }
        else if (ID == "Ro" || ID == "Qo")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(21);
            }else if (language == 2){
                this.SoundController.playVoice(9);
            }
        }
        else if (ID == "Sb" || ID == "Tb")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(22);
            }else if (language == 2){
                this.SoundController.playVoice(10);
            }
        }
        else if (ID == "Si" || ID == "Ti")
        {
            if (language == 1)
            {
                this.SoundController.playVoice(23);
            }else if (language == 2){
                this.SoundController.playVoice(11);
            }
        }
    }

    /// <summary>
    /// Splits the update's string form at each '-'.
    /// </summary>
    string[] splitToothUpdate(ToothUpdateScript toothUpdate)
    {
        string tmp = toothUpdate.ToString();
        char separator = '-';

        return tmp.Split(separator);
    }

    /// <summary>
    /// Compares surface references, so a different object with the same ID does not count.
    /// </summary>
    bool checkIfSameToothPlacement(ToothUpdateScript toothUpdate)
    {
        if (toothUpdate.ToothSurface == SurfaceList[currentSurface])
        {
            return true;
        }
        return false;
    }
}

}
