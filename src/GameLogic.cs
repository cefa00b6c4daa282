/*
 * Tracks how long the brush stays on each surface of each tooth during a session, colors the tooth
 * images from those times, and builds the session records and score. GrushAPIScript.OnToothUpdate
 * delivers tooth events, and OnToothUpdate turns them into a current tooth, a current surface and
 * a blinking highlight. Each frame, Update credits Time.deltaTime to neighbouring slots of the
 * outside, inside or bite array and then recolors. mo.islow selects the active jaw: upper teeth
 * use slots 0–15 and lower teeth use slots 16–31. updateEvent, upperUpdaload and lowerUpload send
 * one summary record and the per-surface records, all sharing a data id built from curTime;
 * OpenOverbrush shows the score and starts a ten-second countdown that ends in
 * gamebutton.SureClick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenraRix;
using System;
using LitJson;
using GrushDataManage;

public class GameLogic : MonoBehaviour
{
    /// <summary>
    /// Shared session state: started and isfinish gate all tracking, islow picks the lower jaw,
    /// TotalTime and TotalTime2 give the reported duration, and updateEvent saves
    /// liveGrush.LastTemp.
    /// </summary>
    public MonsterObject mo;

    /// <summary>
    /// Seconds credited to the outer surface of each slot. Slots 0–15 are upper teeth and 16–31 are
    /// lower teeth, matching the ranges used by the dimming and upload methods. Values only grow
    /// during a session, and Reset sets them back to zero.
    /// </summary>
    public float[] TeethNumber = new float[32];
    /// <summary>
    /// Seconds on the inner surface, indexed like TeethNumber.
    /// </summary>
    public float[] TeethNumberin = new float[32];
    /// <summary>
    /// Seconds on the bite surface, indexed like TeethNumber. addTime only ever fills slots 0–4,
    /// 11–15, 16–20 and 27–31 here, so the other slots stay at zero.
    /// </summary>
    public float[] TeethNumberBi = new float[32];

    /// <summary>
    /// Outer-surface images, one per slot. Entries may be null, and the coloring and dimming
    /// methods skip null ones. Color shows progress (white, yellow, green) and alpha shows whether
    /// the slot's jaw is active.
    /// </summary>
    public Image[] toothObjs = new Image[32];
    /// <summary>
    /// Inner-surface images, indexed like toothObjs.
    /// </summary>
    public Image[] toothObjinside = new Image[32];
    /// <summary>
    /// Bite-surface images, indexed like toothObjs.
    /// </summary>
    public Image[] toothObjBi = new Image[32];

    /// <summary>
    /// Surface name from the last Enter event. addTime and blinkTooth match "Outside" and "Inside"
    /// exactly and treat any other value as the bite surface.
    /// </summary>
    private string currentSurface;
    /// <summary>
    /// Tooth number as text from the last Enter event, such as "17". Only Enter changes it, so
    /// addTime keeps crediting that tooth until the next Enter arrives.
    /// </summary>
    private string currentTooth;
    /// <summary>
    /// Slot being highlighted. blinkTooth keeps looping only while this still equals its argument,
    /// so assigning a new value ends the old blink within a second.
    /// </summary>
    private int currentId;
   

    private int lastId;
    /// <summary>
    /// Tooth from the previous event, compared with currentTooth so a new blink starts only when
    /// the brush moves to another tooth.
    /// </summary>
    private string lastTooth;
    
    /// <summary>
    /// Reset returns its currentPercent to 0.
    /// </summary>
    public ProgressBar ProgressBar;

    /// <summary>
    /// End-of-session panel, shown by OpenOverbrush and hidden when the StartTime countdown runs
    /// out.
    /// </summary>
    public GameObject Overforthebrush;
    /// <summary>
    /// Shows the remaining countdown as "n s".
    /// </summary>
    public Text TimeText;
    /// <summary>
    /// Shows the score computed by Scorenum.
    /// </summary>
    public Text ScoreText;
    /// <summary>
    /// Its SureClick runs when the countdown reaches zero.
    /// </summary>
    public Gamebutton gamebutton;
    /// <summary>
    /// Receives the stored per-surface durations when the end panel opens.
    /// </summary>
    public ColorLastSession lastSession;

    /// <summary>
    /// Shows the BrushdataTime value that updateEvent stored.
    /// </summary>
    public Text brushtime;
    /// <summary>
    /// Prompt text set through updateHint.
    /// </summary>
    public Text hint; 

    //Entity for local display
    public DateTime curTime = DateTime.Now;
    //count down
    int TotalTime = 10;

    /// <summary>
    /// Returns the session to its start: zero times, white visible images, lower jaw dimmed to
    /// alpha 0.3, and a prompt to begin with the upper teeth. curTime and currentId are left as
    /// they are.
    /// </summary>
    public void Reset()

    {

        lastId = 0;

        // Clearing lastTooth makes the first Enter after a reset count as a change of tooth,
        // because any tooth string differs from null.
        currentTooth = currentSurface = lastTooth = null;

        ProgressBar.currentPercent = 0;

        for (int i = 0; i < TeethNumber.Length; i++)
        {

            TeethNumber[i] = 0;

            TeethNumberin[i] = 0;

            TeethNumberBi[i] = 0;

            // changeToWhite also sets alpha to 1, so the whole mouth is opaque until
            // transparentLower dims the lower half below.
            changeToWhite(i);

            if (toothObjs[i] != null)

            {

                // Shows any image that a stopped blink may have left hidden.
                toothObjs[i].gameObject.SetActive(true);

            }

            if (toothObjinside[i] != null)

            {

                toothObjinside[i].gameObject.SetActive(true);

            }

            if (toothObjBi[i] != null)

            {

                toothObjBi[i].gameObject.SetActive(true);

            }

        }
        // With every time at zero nothing reaches the 1 s threshold, so setColor leaves all images
        // white.
        setColor();

        // The prompt starts with the upper teeth, so only slots 16–31 are dimmed here.
        transparentLower();

        // Picks the prompt language from the device language; both branches give the same
        // upper-teeth prompt, in Simplified Chinese or in English.
        if (Application.systemLanguage.ToString() == "ChineseSimplified" || Application.systemLanguage.ToString() == "Chinese")

        {

            updateHint("开始刷上牙部分");

        }

        else

        {

            updateHint("Brush Upper First");

        }

    }

    /// <summary>
    /// Reset runs before the handler is subscribed, so the first tooth event already finds zeroed
    /// arrays and a fresh display.
    /// </summary>
    private void OnEnable()
    {
        Reset();
        BluetoothLEHardwareInterface.Log("***** GameLogic OnEnable");
        GrushAPIScript.OnToothUpdate += OnToothUpdate;
    }
    /// <summary>
    /// Unsubscribing removes this instance from the static event, so a disabled game no longer
    /// receives tooth updates.
    /// </summary>
    private void OnDisable()
    {
        BluetoothLEHardwareInterface.Log("***** GameLogic OnDisable");
        GrushAPIScript.OnToothUpdate -= OnToothUpdate;
    }

    // Update is called once per frame  
    void Update()
    {

        // Timing and coloring run every frame, but only between mo.started and mo.isfinish.
        // addTime comes first so the colors include this frame's time.
        if (!mo.isfinish && mo.started)
        {
            addTime();
            setColor();
        }
    }

    public void updateHint(string s)
    {
        hint.text = s;
    }

    /// <summary>
    /// Dims slots 0–15 on all three surfaces to alpha 0.3 and keeps each image's color. The loop
    /// bound comes from toothObjs, so the other two arrays must be at least as long. A later
    /// setColor that turns a slot yellow or green writes a color with alpha 1 and so undims that
    /// slot.
    /// </summary>
    public void transparentUpper()
    {
        for (int i = 0; i < toothObjs.Length / 2; i++)
        {
            if (toothObjs[i] != null)
            {
                var tempColor = toothObjs[i].color;
                tempColor.a = 0.3f;
                toothObjs[i].color = tempColor;
            }
            if (toothObjinside[i] != null)
            {
                var tempColor = toothObjinside[i].color;
                tempColor.a = 0.3f;
                toothObjinside[i].color = tempColor;
            }
            if (toothObjBi[i] != null)
            {
                var tempColor = toothObjBi[i].color;
                tempColor.a = 0.3f;
                toothObjBi[i].color = tempColor;
            }
        }

    }

    /// <summary>
    /// Same as transparentUpper for slots 16–31. The start index is fixed at 16 rather than derived
    /// from the array length.
    /// </summary>
    public void transparentLower()
    {
        for (int i = 16; i < toothObjs.Length; i++)
        {
            if (toothObjs[i] != null)
            {
                var tempColor = toothObjs[i].color;
                tempColor.a = 0.3f;
                toothObjs[i].color = tempColor;
            }
            if (toothObjinside[i] != null)
            {
                var tempColor = toothObjinside[i].color;
                tempColor.a = 0.3f;
                toothObjinside[i].color = tempColor;
            }
            if (toothObjBi[i] != null)
            {
                var tempColor = toothObjBi[i].color;
                tempColor.a = 0.3f;
                toothObjBi[i].color = tempColor;
            }
        }
    }

    /// <summary>
    /// Restores full opacity on slots 0–15 without changing their color.
    /// </summary>
    public void recoverUpper()
    {
        for (int i = 0; i < toothObjs.Length / 2; i++)
        {
            if (toothObjs[i] != null)
            {
                var tempColor = toothObjs[i].color;
                tempColor.a = 1f;
                toothObjs[i].color = tempColor;
            }
            if (toothObjinside[i] != null)
            {
                var tempColor = toothObjinside[i].color;
                tempColor.a = 1f;
                toothObjinside[i].color = tempColor;
            }
            if (toothObjBi[i] != null)
            {
                var tempColor = toothObjBi[i].color;
                tempColor.a = 1f;
                toothObjBi[i].color = tempColor;
            }
        }
    }

    /// <summary>
    /// Restores full opacity on slots 16–31 without changing their color.
    /// </summary>
    public void recoverLower()
    {
        for (int i = 16; i < toothObjs.Length; i++)
        {
            if (toothObjs[i] != null)
            {
                var tempColor = toothObjs[i].color;
                tempColor.a = 1f;
                toothObjs[i].color = tempColor;
            }
            if (toothObjinside[i] != null)
            {
                var tempColor = toothObjinside[i].color;
                tempColor.a = 1f;
                toothObjinside[i].color = tempColor;
            }
            if (toothObjBi[i] != null)
            {
                var tempColor = toothObjBi[i].color;
                tempColor.a = 1f;
                toothObjBi[i].color = tempColor;
            }
        }
    }

    //blink the tooth when the user brushing on it
    public IEnumerator blinkTooth(int i)
    {
        // Only OnToothUpdate starts this, right after StopAllCoroutines, so one blink runs at a
        // time. Each pass flips the slot and its neighbour between hidden and shown, then waits
        // one second. The loop ends when currentId moves to another slot or the session finishes;
        // if that happens on a hidden pass, the images stay hidden until allActive runs on the
        // next tooth update.
        Debug.Log("got called " + i);
        while (currentId == i && (mo.isfinish == false))
        {

            // The surface is read again on each pass, so a surface change on the same tooth moves
            // the blink to that surface's images.
            if (currentSurface == "Outside")
            {
                // Only the main slot's state is tested; the neighbour is set to match it, so the
                // pair always flips together.
                if (toothObjs[i].IsActive() == true)
                {
                    toothObjs[i].gameObject.SetActive(false);
                    // Each blink toggles the tooth together with one neighbour. Indices up to 8,
                    // and 16–23, pair with i+1, and the rest pair with i-1.
                    if (i <= 8 || (i >= 16 && i <= 23))
                    {
                        toothObjs[i + 1].gameObject.SetActive(false);
                    }
                    else
                    {
                        // For example, i = 9 falls here and pairs with 8, and i = 24 pairs with
                        // 23. As started from OnToothUpdate, i is 1–14 or 17–30, so i - 1 and i +
                        // 1 stay inside the array.
                        toothObjs[i - 1].gameObject.SetActive(false);
                    }
                }
                else
                {
                    toothObjs[i].gameObject.SetActive(true);
                    if (i <= 8 || (i >= 16 && i <= 23))
                    {
                        toothObjs[i + 1].gameObject.SetActive(true);

                    }
                    else
                    {
                        toothObjs[i - 1].gameObject.SetActive(true);
                    }
                }

            }
            else if (currentSurface == "Inside")
            {
                // Inner images blink by the same rule as the outer ones.
                if (toothObjinside[i].IsActive() == true)
                {
                    toothObjinside[i].gameObject.SetActive(false);
                    if (i <= 8 || (i >= 16 && i <= 23))
                    {
                        toothObjinside[i + 1].gameObject.SetActive(false);
                    }
                    else
                    {
                        toothObjinside[i - 1].gameObject.SetActive(false);
                    }

                }
                else
                {
                    toothObjinside[i].gameObject.SetActive(true);
                    if (i <= 8 || (i >= 16 && i <= 23))
                    {
                        toothObjinside[i + 1].gameObject.SetActive(true);

                    }
                    else
                    {
                        toothObjinside[i - 1].gameObject.SetActive(true);
                    }

                }

            }
            else
            {
                // Bite entries, the neighbour included, are null-checked here, unlike the outer
                // and inner images above.
                if (toothObjBi[i] != null)
                {
                    if (toothObjBi[i].IsActive() == true)
                    {
                        toothObjBi[i].gameObject.SetActive(false);
                        if (i <= 8 || (i >= 16 && i <= 23))
                        {
                            if (toothObjBi[i + 1] != null)
                            {
                                toothObjBi[i + 1].gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            if (toothObjBi[i - 1] != null)
                            {
                                toothObjBi[i - 1].gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        toothObjBi[i].gameObject.SetActive(true);
                        if (i <= 8 || (i >= 16 && i <= 23))
                        {
                            if (toothObjBi[i + 1] != null)
                            {
                                toothObjBi[i + 1].gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (toothObjBi[i - 1] != null)
                            {
                                toothObjBi[i - 1].gameObject.SetActive(true);
                            }
                        }
                    }
                }


            }
            // A one-second wait per pass gives a two-second cycle: one second shown, one second
            // hidden.
            yield return new WaitForSeconds(1f);
        }

    }

    //set the time for each tooth surface to the a text color
    public void setColor()
    {
        // Recomputes every color from the accumulated seconds. At least 2 s turns a surface green,
        // at least 1 s turns it yellow, and under 1 s leaves it unchanged (white after Reset).
        // Times only grow within a session, so a color never steps back.
        for (int i = 0; i < TeethNumber.Length; i++)
        {
            // for molar, the bite surface can be counted into outside
            if (i == 1 || i == 2 || i == 3 || i == 4 || i == 11 || i == 12 || i == 13 || i == 14 || i == 17 || i == 18 || i == 19 || i == 20 || i == 27 || i == 28 || i == 29 || i == 30)
            {
                // For the listed slots, the outer color depends on outer time alone; their bite
                // time colors the bite image in the third loop.
                if (TeethNumber[i] >= 2)
                {
                    changeoutToGreen(i);
                }
                else if (TeethNumber[i] >= 1)
                {
                    changeoutToYellow(i);
                }
            }
            else
            {
                // For every other slot, bite time is added to outer time. For example, slot 0 with
                // 0.6 s outside and 0.5 s bite totals 1.1 s and turns yellow. The same bite
                // seconds also count toward the inner sum below.
                if ((TeethNumber[i] + TeethNumberBi[i]) >= 2)
                {
                    changeoutToGreen(i);
                }
                else if ((TeethNumber[i] + TeethNumberBi[i]) >= 1)
                {
                    changeoutToYellow(i);
                }
            }
        }



        // Inner surfaces use the same split of slots and the same thresholds as the outer ones.
        for (int i = 0; i < TeethNumberin.Length; i++)
        {
            if (i == 1 || i == 2 || i == 3 || i == 4 || i == 11 || i == 12 || i == 13 || i == 14 || i == 17 || i == 18 || i == 19 || i == 20 || i == 27 || i == 28 || i == 29 || i == 30)
            {
                if (TeethNumberin[i] >= 2)
                {
                    changeinToGreen(i);
                }
                else if (TeethNumberin[i] >= 1)
                {
                    changeinToYellow(i);
                }
            }
            else
            {
                if ((TeethNumberin[i] + TeethNumberBi[i]) >= 2)
                {
                    changeinToGreen(i);
                }
                else if ((TeethNumberin[i] + TeethNumberBi[i]) >= 1)
                {
                    changeinToYellow(i);
                }
            }


        }

        for (int i = 0; i < TeethNumberBi.Length; i++)
        {
            if (i == 1 || i == 2 || i == 3 || i == 4 || i == 11 || i == 12 || i == 13 || i == 14 || i == 17 || i == 18 || i == 19 || i == 20 || i == 27 || i == 28 || i == 29 || i == 30)
            {

                // Bite images are colored only for the listed slots; the other slots' bite images
                // keep their color, which is white after Reset.
                if (TeethNumberBi[i] >= 2)
                {
                    changebiToGreen(i);
                }
                else if (TeethNumberBi[i] >= 1)
                {
                    changebiToYellow(i);
                }
            }
        }
    }


    /// <summary>
    /// Sets all three surfaces of slot i to opaque white and skips null images; Reset uses it to
    /// clear progress colors.
    /// </summary>
    public void changeToWhite(int i)
    {
        if (toothObjs[i] != null)
        {
            toothObjs[i].color = Color.white;
        }
        if (toothObjinside[i] != null)
        {
            toothObjinside[i].color = Color.white;
        }
        if (toothObjBi[i] != null)
        {
            toothObjBi[i].color = Color.white;
        }

    }

    /// <summary>
    /// Each of these setters writes a full color, alpha 1 included, to one surface of slot i, and
    /// does nothing when that image is null.
    /// </summary>
    public void changeinToYellow(int i)
    {
        if (toothObjinside[i] != null)
        {
            toothObjinside[i].color = Color.yellow;
        }

    }
    public void changeoutToYellow(int i)
    {
        if (toothObjs[i] != null)
        {
            toothObjs[i].color = Color.yellow;
        }

    }
    public void changebiToYellow(int i)
    {
        if (toothObjBi[i] != null)
        {
            toothObjBi[i].color = Color.yellow;
        }

    }


    public void changeinToGreen(int i)
    {
        if (toothObjinside[i] != null)
        {
            toothObjinside[i].color = Color.green;
        }

    }
    public void changeoutToGreen(int i)
    {
        if (toothObjs[i] != null)
        {
            toothObjs[i].color = Color.green;
        }

    }
    public void changebiToGreen(int i)
    {
        if (toothObjBi[i] != null)
        {
            toothObjBi[i].color = Color.green;
        }

    }

    //add the time period to the tooth surface the user is brushing right now
    public void addTime()
    {
        // Credits this frame's Time.deltaTime to the current tooth and surface. Only the active
        // jaw counts: with mo.islow false only teeth "1" to "16" match, and with it true only "17"
        // to "32" match, so an event from the other jaw adds nothing. Most branches credit two
        // slots, so one second of brushing can add two seconds to the overall totals.
        if (!mo.islow)
        {
            // Teeth "1" to "9" credit slots n-1 and n, "10" repeats "9", and "11" to "16" credit
            // n-2 and n-1. For example, tooth "3" brushed outside for 1.5 s puts 1.5 s on slots 2
            // and 3, turning both yellow.
            if (currentTooth == "1")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[0] += Time.deltaTime;
                    TeethNumber[1] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {

                    TeethNumberin[0] += Time.deltaTime;
                    TeethNumberin[1] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[0] += Time.deltaTime;
                    TeethNumberBi[1] += Time.deltaTime;
                }


            }
            else if (currentTooth == "2")
            {

                if (currentSurface == "Outside")
                {
                    TeethNumber[1] += Time.deltaTime;
                    TeethNumber[2] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[1] += Time.deltaTime;
                    TeethNumberin[2] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[1] += Time.deltaTime;
                    TeethNumberBi[2] += Time.deltaTime;
                }

            }
            else if (currentTooth == "3")
            {

                if (currentSurface == "Outside")
                {
                    TeethNumber[2] += Time.deltaTime;
                    TeethNumber[3] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[3] += Time.deltaTime;
                    TeethNumberin[2] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[3] += Time.deltaTime;
                    TeethNumberBi[2] += Time.deltaTime;
                }



            }
            else if (currentTooth == "4")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[4] += Time.deltaTime;
                    TeethNumber[3] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[3] += Time.deltaTime;
                    TeethNumberin[4] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[3] += Time.deltaTime;
                    TeethNumberBi[4] += Time.deltaTime;
                }

            }
            else if (currentTooth == "5")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[4] += Time.deltaTime;
                    TeethNumber[5] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[5] += Time.deltaTime;
                    TeethNumberin[4] += Time.deltaTime;
                }
                else
                {
                    // Bite time on tooth "5" goes to slot 4 only.
                    TeethNumberBi[4] += Time.deltaTime;
                }

            }
            else if (currentTooth == "6")
            {
                // Teeth "6" to "11" have no bite branch, so bite time on them is not recorded.
                if (currentSurface == "Outside")
                {
                    TeethNumber[5] += Time.deltaTime;
                    TeethNumber[6] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[5] += Time.deltaTime;
                    TeethNumberin[6] += Time.deltaTime;
                }

            }
            else if (currentTooth == "7")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[7] += Time.deltaTime;
                    TeethNumber[6] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[7] += Time.deltaTime;
                    TeethNumberin[6] += Time.deltaTime;
                }


            }
            else if (currentTooth == "8")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[7] += Time.deltaTime;
                    TeethNumber[8] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[7] += Time.deltaTime;
                    TeethNumberin[8] += Time.deltaTime;
                }




            }
            else if (currentTooth == "9")
            {


                if (currentSurface == "Outside")
                {
                    TeethNumber[9] += Time.deltaTime;
                    TeethNumber[8] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[9] += Time.deltaTime;
                    TeethNumberin[8] += Time.deltaTime;
                }




            }
            else if (currentTooth == "10")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[9] += Time.deltaTime;
                    TeethNumber[8] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[9] += Time.deltaTime;
                    TeethNumberin[8] += Time.deltaTime;
                }
            }
            else if (currentTooth == "11")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[9] += Time.deltaTime;
                    TeethNumber[10] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[9] += Time.deltaTime;
                    TeethNumberin[10] += Time.deltaTime;
                }

            }
            else if (currentTooth == "12")
            {

                if (currentSurface == "Outside")
                {
                    TeethNumber[11] += Time.deltaTime;
                    TeethNumber[10] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[11] += Time.deltaTime;
                    TeethNumberin[10] += Time.deltaTime;
                }
                else
                {
                    // Bite time on tooth "12" goes to slot 11 only.
                    TeethNumberBi[11] += Time.deltaTime;
                }


            }
            else if (currentTooth == "13")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[11] += Time.deltaTime;
                    TeethNumber[12] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[11] += Time.deltaTime;
                    TeethNumberin[12] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[11] += Time.deltaTime;
                    TeethNumberBi[12] += Time.deltaTime;
                }


            }
            else if (currentTooth == "14")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[13] += Time.deltaTime;
                    TeethNumber[12] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[13] += Time.deltaTime;
                    TeethNumberin[12] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[13] += Time.deltaTime;
                    TeethNumberBi[12] += Time.deltaTime;
                }

            }
            else if (currentTooth == "15")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[13] += Time.deltaTime;
                    TeethNumber[14] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[13] += Time.deltaTime;
                    TeethNumberin[14] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[13] += Time.deltaTime;
                    TeethNumberBi[14] += Time.deltaTime;
                }


            }
            else if (currentTooth == "16")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[15] += Time.deltaTime;
                    TeethNumber[14] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[15] += Time.deltaTime;
                    TeethNumberin[14] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[15] += Time.deltaTime;
                    TeethNumberBi[14] += Time.deltaTime;
                }
            }
        }
        else
        {
            // Lower teeth follow the same pattern: "17" to "24" credit n-1 and n, "25" repeats
            // "24", and "26" to "32" credit n-2 and n-1.
            if (currentTooth == "17")
           {
                if (currentSurface == "Outside")
                {
                    TeethNumber[16] += Time.deltaTime;
                    TeethNumber[17] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[16] += Time.deltaTime;
                    TeethNumberin[17] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[16] += Time.deltaTime;
                    TeethNumberBi[17] += Time.deltaTime;
                }

            }
            else if (currentTooth == "18")
            {

                if (currentSurface == "Outside")
                {
                    TeethNumber[18] += Time.deltaTime;
                    TeethNumber[17] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[18] += Time.deltaTime;
                    TeethNumberin[17] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[18] += Time.deltaTime;
                    TeethNumberBi[17] += Time.deltaTime;
                }


            }
            else if (currentTooth == "19")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[18] += Time.deltaTime;
                    TeethNumber[19] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[18] += Time.deltaTime;
                    TeethNumberin[19] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[18] += Time.deltaTime;
                    TeethNumberBi[19] += Time.deltaTime;
                }
            }
            else if (currentTooth == "20")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[20] += Time.deltaTime;
                    TeethNumber[19] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[20] += Time.deltaTime;
                    TeethNumberin[19] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[20] += Time.deltaTime;
                    TeethNumberBi[19] += Time.deltaTime;
                }
            }
            else if (currentTooth == "21")
            {

                if (currentSurface == "Outside")
                {
                    TeethNumber[20] += Time.deltaTime;
                    TeethNumber[21] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[20] += Time.deltaTime;
                    TeethNumberin[21] += Time.deltaTime;
                }
                else
                {
                    // Bite time on tooth "21" goes to slot 20 only; teeth "22" to "27" have no
                    // bite branch.
                    TeethNumberBi[20] += Time.deltaTime;
                }
            }
            else if (currentTooth == "22")
            {

                if (currentSurface == "Outside")
                {
                    TeethNumber[22] += Time.deltaTime;
                    TeethNumber[21] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[22] += Time.deltaTime;
                    TeethNumberin[21] += Time.deltaTime;
                }

            }
            else if (currentTooth == "23")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[22] += Time.deltaTime;
                    TeethNumber[23] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[22] += Time.deltaTime;
                    TeethNumberin[23] += Time.deltaTime;
                }

            }
            else if (currentTooth == "24")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[24] += Time.deltaTime;
                    TeethNumber[23] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[24] += Time.deltaTime;
                    TeethNumberin[23] += Time.deltaTime;
                }
            }
            else if (currentTooth == "25")
            {

                if (currentSurface == "Outside")
                {
                    TeethNumber[24] += Time.deltaTime;
                    TeethNumber[23] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[24] += Time.deltaTime;
                    TeethNumberin[23] += Time.deltaTime;
                }
            }
            else if (currentTooth == "26")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[25] += Time.deltaTime;
                    TeethNumber[24] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[25] += Time.deltaTime;
                    TeethNumberin[24] += Time.deltaTime;
                }

            }
            else if (currentTooth == "27")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[25] += Time.deltaTime;
                    TeethNumber[26] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[25] += Time.deltaTime;
                    TeethNumberin[26] += Time.deltaTime;
                }

            }
            else if (currentTooth == "28")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[27] += Time.deltaTime;
                    TeethNumber[26] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[27] += Time.deltaTime;
                    TeethNumberin[26] += Time.deltaTime;
                }
                else
                {
                    // Bite time on tooth "28" goes to slot 27 only.
                    TeethNumberBi[27] += Time.deltaTime;
                }

            }
            else if (currentTooth == "29")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[27] += Time.deltaTime;
                    TeethNumber[28] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[27] += Time.deltaTime;
                    TeethNumberin[28] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[27] += Time.deltaTime;
                    TeethNumberBi[28] += Time.deltaTime;
                }

            }
            else if (currentTooth == "30")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[29] += Time.deltaTime;
                    TeethNumber[28] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[29] += Time.deltaTime;
                    TeethNumberin[28] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[29] += Time.deltaTime;
                    TeethNumberBi[28] += Time.deltaTime;
                }

            }
            else if (currentTooth == "31")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[29] += Time.deltaTime;
                    TeethNumber[30] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[29] += Time.deltaTime;
                    TeethNumberin[30] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[29] += Time.deltaTime;
                    TeethNumberBi[30] += Time.deltaTime;
                }

            }
            else if (currentTooth == "32")
            {
                if (currentSurface == "Outside")
                {
                    TeethNumber[31] += Time.deltaTime;
                    TeethNumber[30] += Time.deltaTime;
                }
                else if (currentSurface == "Inside")
                {
                    TeethNumberin[31] += Time.deltaTime;
                    TeethNumberin[30] += Time.deltaTime;
                }
                else
                {
                    TeethNumberBi[31] += Time.deltaTime;
                    TeethNumberBi[30] += Time.deltaTime;
                }

            }
        }

    }

    //Upload the data for all tooth surface, one uploadtooth info for one toothsurface
    public void updateEvent()
    {
        // Builds and posts the session summary. The sum covers all 96 stored times.
        float total = 0;
        for (int i = 0; i < 32; i++)
        {
            total += TeethNumber[i];
            total += TeethNumberin[i];
            total += TeethNumberBi[i];
        }
        // The cast truncates, so a total of 63.9 s gives 63 points; since most brushing seconds
        // land in two slots, each counted second can add up to two points.
        int points = (int)total;
        int period = 1;
        // The parts are joined as text, e.g. "20245614:minute:second". Together with the grusher
        // id, this string forms t_data_id, which links the session record to its per-tooth records.
        string timeString = curTime.Year.ToString() + curTime.Month + curTime.Day + curTime.Hour + ":" + curTime.Minute + ":" + curTime.Second;

        // The period is 1 for hours 0 to 12 and 2 from hour 13 on, so 12:45 counts as period 1 and
        // 13:00 as period 2.
        if (curTime.Hour <= 12)
        {
            period = 1;
        }
        else
        {
            period = 2;
        }
        // Whole-second duration from the two MonsterObject times, truncated; for example, 130.8 −
        // 10.2 = 120.6 gives 120.
        int interval = (int)(mo.TotalTime2 - mo.TotalTime);
        // Fields are written as name|value and joined by commas. t_data_id is the grusher id
        // followed by timeString, the same key that upperUpdaload and lowerUpload build, as long
        // as curTime does not change between the calls.
        string eventInfo = "t_grusher_id|" + SceneInfoSync.Instance.GrusherId + ",t_brush_tooth_event_duration|" + interval + ",t_point|" + points + ",t_brush_tooth_event_time_interval|" + period + ",t_brush_tooth_event_time|" + curTime.Year + "-" + curTime.Month + "-" + curTime.Day + "@" + curTime.Hour + ":" + curTime.Minute + ":" + curTime.Second + ",t_data_id|" + SceneInfoSync.Instance.GrusherId + timeString;
        eventInfo += ",t_brush_tooth_game_name|" + "Adult";
        Debug.Log("上传的Even数据：" + eventInfo);
        BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_event", eventInfo);

        // Keeps mo.liveGrush.LastTemp under a yyyy-MM-dd key taken from curTime, and the session
        // time as BrushdataTime, which OpenOverbrush later shows.
        GameDataManager.SetFloat(curTime.ToString("yyyy-MM-dd"), mo.liveGrush.LastTemp);
        GameDataManager.SetString("BrushdataTime", curTime.ToString("yyyy-MM-dd HH:mm"));
    }

    public void upperUpdaload()
    {
        // Sends one record per surface for slots 0–15 and saves the same durations locally.
        // Durations are truncated to whole seconds, so 1.9 s is sent as 1. timeString is built
        // exactly as in updateEvent, so these records share its t_data_id.
        string timeString = curTime.Year.ToString() + curTime.Month + curTime.Day + curTime.Hour + ":" + curTime.Minute + ":" + curTime.Second;
        string timeString2 = curTime.Year + "-" + curTime.Month + "-" + curTime.Day + "@" + curTime.Hour + ":" + curTime.Minute + ":" + curTime.Second;
        for (int i = 0; i <= 15; i++)
        {
            int TeethNumberInt = (int)TeethNumber[i];
            string number = TeethNumberInt.ToString();

            int TeethNumberinInt = (int)TeethNumberin[i];
            string numberin = TeethNumberinInt.ToString();
            // Tooth ids are one-based: slot 0 becomes "1_outside", "1_inside" and "1_up".
            string toothid = (i + 1) + "_outside";
            string toothidin = (i + 1) + "_inside";
            string toothidbi = (i + 1) + "_up";
            string toothout = "t_toooth_id|" + toothid + ",t_grusher_id|" + SceneInfoSync.Instance.GrusherId + ",t_brush_tooth_time|" + timeString2 + ",t_brush_tooth_duration|" + number + ",t_data_id|" + SceneInfoSync.Instance.GrusherId + timeString;
            string toothin = "t_toooth_id|" + toothidin + ",t_grusher_id|" + SceneInfoSync.Instance.GrusherId + ",t_brush_tooth_time|" + timeString2 + ",t_brush_tooth_duration|" + numberin + ",t_data_id|" + SceneInfoSync.Instance.GrusherId + timeString;
            Debug.Log("上牙外侧brush tooth info " + toothout);
            Debug.Log("上牙内侧brush tooth info " + toothin);
            BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", toothout);
            BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", toothin);
            // Local copies use the same tooth ids; OpenOverbrush later hands
            // GameDataManager.GetBrushDataLArray() to lastSession.
            GameDataManager.SetBrushDataLArray(toothid, TeethNumberInt);
            GameDataManager.SetBrushDataLArray(toothidin, TeethNumberinInt);

            // Bite records are sent only for slots 0–4 and 11–15, the upper slots addTime can
            // fill. That gives 42 posts for the upper jaw: 16 outer, 16 inner and 10 bite.
            if ((i == 0 || i == 1 || i == 2 || i == 3 || i == 4 || i == 11 || i == 12 || i == 13 || i == 14 || i == 15))
            {

                int TeethNumberBiInt = (int)TeethNumberBi[i];
                string numberbi = TeethNumberBiInt.ToString();
                string toothinbi = "t_toooth_id|" + toothidbi + ",t_grusher_id|" + SceneInfoSync.Instance.GrusherId + ",t_brush_tooth_time|" + timeString2 + ",t_brush_tooth_duration|" + numberbi + ",t_data_id|" + SceneInfoSync.Instance.GrusherId + timeString;
                Debug.Log("上牙咀嚼面" + toothinbi);
                BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", (toothinbi));
                GameDataManager.SetBrushDataLArray(toothidbi, TeethNumberBiInt);
            }
        }
    }



    public void lowerUpload()
    {
        // Mirrors upperUpdaload for slots 16–31, whose ids run from "17_..." to "32_...".
        string timeString = curTime.Year.ToString() + curTime.Month + curTime.Day + curTime.Hour + ":" + curTime.Minute + ":" + curTime.Second;
        string timeString2 = curTime.Year + "-" + curTime.Month + "-" + curTime.Day + "@" + curTime.Hour + ":" + curTime.Minute + ":" + curTime.Second;
        for (int i = 16; i <= 31; i++)
        {
            int TeethNumberInt = (int)TeethNumber[i];
            string number = TeethNumberInt.ToString();

            int TeethNumberinInt = (int)TeethNumberin[i];
            string numberin = TeethNumberinInt.ToString();
            string toothid = (i + 1) + "_outside";
            string toothidin = (i + 1) + "_inside";
            string toothidbi = (i + 1) + "_up";
            string toothout = "t_toooth_id|" + toothid + ",t_grusher_id|" + SceneInfoSync.Instance.GrusherId + ",t_brush_tooth_time|" + timeString2 + ",t_brush_tooth_duration|" + number + ",t_data_id|" + SceneInfoSync.Instance.GrusherId + timeString;
            string toothin = "t_toooth_id|" + toothidin + ",t_grusher_id|" + SceneInfoSync.Instance.GrusherId + ",t_brush_tooth_time|" + timeString2 + ",t_brush_tooth_duration|" + numberin + ",t_data_id|" + SceneInfoSync.Instance.GrusherId + timeString;
            Debug.Log("下牙外侧brush tooth info " + toothout);
            Debug.Log("下牙内侧brush tooth info " + toothin);
            BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", toothout);
            BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", toothin);
            GameDataManager.SetBrushDataLArray(toothid, TeethNumberInt);
            GameDataManager.SetBrushDataLArray(toothidin, TeethNumberinInt);

            // Bite records go for slots 16–20 and 27–31, again 42 posts in total for this jaw.
            if ((i == 16 || i == 17 || i == 18 || i == 19 || i == 20 || i == 27|| i == 28 || i == 29 || i == 30 || i == 31))
            {
                int TeethNumberBiInt = (int)TeethNumberBi[i];
                string numberbi = TeethNumberBiInt.ToString();
                string toothinbi = "t_toooth_id|" + toothidbi + ",t_grusher_id|" + SceneInfoSync.Instance.GrusherId + ",t_brush_tooth_time|" + timeString2 + ",t_brush_tooth_duration|" + numberbi + ",t_data_id|" + SceneInfoSync.Instance.GrusherId + timeString;
                Debug.Log("下牙咀嚼面" + toothinbi);
                BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data", (toothinbi));
                GameDataManager.SetBrushDataLArray(toothidbi, TeethNumberBiInt);
            }
        }
    }


    /// <summary>
    /// Handles each tooth event from GrushAPIScript. The event's string form must split on '-' into
    /// at least three parts: tooth, surface and action. Only the action "Enter" changes the current
    /// tooth and surface, and events outside a running session only re-show the images.
    /// </summary>
    private void OnToothUpdate(ToothUpdateScript toothUpdate)
    {

        Debug.Log(toothUpdate.ToString());
        allActive(); // refresh the whitetooth when the user can the check the review after brushing



        if (!mo.isfinish && mo.started)
        {


            // parts[0] and parts[1] are read again below from fresh splits of the same string,
            // with the same result.
            string[] parts = toothUpdate.ToString().Split('-');
            {

                if (parts[2] == "Enter")
                {
                    currentTooth = toothUpdate.ToString().Split('-')[0];
                    // A tooth that is not numbered (Tooth Castle's letter teeth) gives 0 and
                    // matches none of the numbered teeth below.
                    int tooth;
                    Int32.TryParse(currentTooth, out tooth);


                    currentSurface = toothUpdate.ToString().Split('-')[1];

                    
                        // The default slot is the tooth number minus one; for example, "12" gives
                        // 11. Because blinkTooth compares against currentId, this alone stops any
                        // blink on a different slot.
                        currentId = tooth - 1;
                    Debug.Log(currentTooth + " " + currentSurface + " " + currentId  +"current ID");
                    // A new blink coroutine starts only when the tooth changes, and it replaces the
                    // old one, which may blink the same index.
                    if (lastTooth != currentTooth)
                        {
                            BluetoothLEHardwareInterface.Log(string.Format("***** mo.isslow {0}, currentTooth: {1}", mo.islow, currentTooth));
                            // Blinks start only for teeth of the active jaw. An Enter on the other
                            // jaw still changes currentId, which ends the running blink.
                            if (!mo.islow)
                            {
                                if (currentTooth == "1" ||
                                    currentTooth == "2" ||
                                    currentTooth == "3" ||
                                    currentTooth == "4" ||
                                    currentTooth == "5" ||
                                    currentTooth == "6" ||
                                    currentTooth == "7" ||
                                    currentTooth == "8" ||
                                    currentTooth == "9" ||
                                    currentTooth == "10" ||
                                    currentTooth == "11" ||
                                    currentTooth == "12" ||
                                    currentTooth == "13" ||
                                    currentTooth == "14" ||
                                    currentTooth == "15" ||
                                    currentTooth == "16")
                                {
                                    // change the tooth id to corresponding id in the array
                                    if (currentTooth == "1")
                                    {
                                        // The end teeth are shifted inward: "1" blinks slot 1 with
                                        // neighbour 2, and "16" blinks slot 14 with neighbour 13.
                                        currentId = 1;
                                    }
                                    else if (currentTooth == "16")
                                    {
                                        currentId = 14;
                                    }
                                    // StopAllCoroutines ends any older blink before the new one
                                    // starts, and also stops any other coroutine on this
                                    // component, StartTime included.
                                    StopAllCoroutines();
                                    StartCoroutine(blinkTooth(currentId));
                                }
                            }
                            if (mo.islow)
                            {

                                if (currentTooth == "17" ||
                                    currentTooth == "18" ||
                                    currentTooth == "19" ||
                                    currentTooth == "20" ||
                                    currentTooth == "21" ||
                                    currentTooth == "22" ||
                                    currentTooth == "23" ||
                                    currentTooth == "24" ||
                                    currentTooth == "25" ||
                                    currentTooth == "26" ||
                                    currentTooth == "27" ||
                                    currentTooth == "28" ||
                                    currentTooth == "29" ||
                                    currentTooth == "30" ||
                                    currentTooth == "31" ||
                                    currentTooth == "32")
                                {
                                    if (currentTooth == "17")
                                    {
                                        // "17" blinks slot 17 with neighbour 18, and "32" blinks
                                        // slot 30 with neighbour 29.
                                        currentId = 17;
                                    }
                                    else if (currentTooth == "32")
                                    {
                                        currentId = 30;
                                    }
                                    StopAllCoroutines();
                                    StartCoroutine(blinkTooth(currentId));
                                }
                            }
                        }
                    
                }
                // This runs for every event of a running session, not only Enter; other actions
                // leave currentTooth unchanged, so the change test above is not affected.
                lastTooth = currentTooth;
            }
        }

    }

    /// <summary>
    /// Shows every image on all three surfaces and undoes any hide a blink left behind.
    /// OnToothUpdate runs this on every event, even after the session ends.
    /// </summary>
    public void allActive()
    {

        for (int i = 0; i < toothObjs.Length; i++)
        {
            if (toothObjinside[i] != null)
            {
                toothObjinside[i].gameObject.SetActive(true);
            }
            if (toothObjs[i] != null)
            {
                toothObjs[i].gameObject.SetActive(true);
            }
            if (toothObjBi[i] != null)
            {
                toothObjBi[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Opens the end panel: it computes and stores the score, shows the panel, starts the
    /// ten-second countdown, fills the last-session view from stored per-surface data, and shows
    /// whatever brushing time updateEvent last saved.
    /// </summary>
    public void OpenOverbrush()
    {
        Scorenum();
        Overforthebrush.SetActive(true);
        Timeover();
        lastSession.GetLastSessionCallBack(GameDataManager.GetBrushDataLArray());
        brushtime.text = GameDataManager.GetString("BrushdataTime");
    }


    /// <summary>
    /// Scores the session by how many surface slots reached each time band. CountBands skips slots
    /// 0, 15, 16 and 31, which leaves 28 per array and 84 overall, while the divisor is 72, so a
    /// strong session can pass 100 before the cap.
    /// </summary>
    public void Scorenum()
    {
        
        int hundred = this.CountBands(TeethNumber)[0] + this.CountBands(TeethNumberin)[0] + this.CountBands(TeethNumberBi)[0];
        int seventy = this.CountBands(TeethNumber)[1] + this.CountBands(TeethNumberin)[1] + this.CountBands(TeethNumberBi)[1];
        int thirty = this.CountBands(TeethNumber)[2] + this.CountBands(TeethNumberin)[2] + this.CountBands(TeethNumberBi)[2];

        // Each division is integer division done before conversion to double, so fractions are
        // dropped. For example, hundred 50 gives 5000/72 = 69, seventy 10 gives 13 × 0.6 = 7.8,
        // and thirty 5 gives 6 × 0.3 = 1.8, for a total of 78.6 shown as "79".
        double hundredScore = hundred * 100  / 72;
        double seventyScore = seventy * 100  / 72 * 0.6;
        double thirtyScore = thirty * 100  / 72 * 0.3;
        double score = hundredScore + seventyScore + thirtyScore;

        // All 84 slots at 2 s or more would give 8400/72 = 116, which is capped to 100.
        if (score > 100)
        {
            score = 100;
        }


        // The stored score is the same rounded text that is displayed.
        GameDataManager.SetString("BrushdataScore", score.ToString("F0"));
        ScoreText.text = score.ToString("F0");


    }
    /// <summary>
    /// Sorts one array's slots into three bands: at least 2 s, at least 1 s but under 2 s, and
    /// above 0 but under 1 s; a slot at zero counts in no band. Unlike setColor, bite time is not
    /// added to the other surfaces here, so each array is judged on its own values.
    /// </summary>
    private int[] CountBands(float[] Teeth)
    {
        int[] numbers = new int[3]; //return this int:hundred,seventy,thirty,       

        int hundrednum = 0;
        int seventynum = 0;
        int thirtynum = 0;
        for (int i = 0; i < Teeth.Length; i++)
        {
            // Slots 0, 15, 16 and 31 are skipped in all three arrays.
            switch (i)
            {
                case 0:
                    continue;
                case 15:
                    continue;
            }
            switch (i)
            {
                case 16:
                    continue;
                case 31:
                    continue;
            }
               
                if (Teeth[i] >= 2)
                {
                    hundrednum++;
                }
                else if (Teeth[i] >= 1f && Teeth[i] < 2)
                {
                    seventynum++;
                }
                else if (Teeth[i] > 0)
                {
                    thirtynum++;
                }
            
        }

        numbers[0] = hundrednum;
        numbers[1] = seventynum;
        numbers[2] = thirtynum;

        return numbers;
    }

    /// <summary>
    /// Starts the countdown coroutine; OpenOverbrush calls this right after showing the panel.
    /// </summary>
    public void Timeover()
    {
        StartCoroutine(StartTime());
    }

    public IEnumerator StartTime()
    {
        // TotalTime restarts at 10 on each call, so the countdown always runs ten one-second steps
        // and shows the remaining seconds after each.
        TotalTime = 10;
        while (TotalTime > 0)
        {
            yield return new WaitForSeconds(1);
            // The loop ends once TotalTime reaches 0, so the button action runs once.
            TotalTime--;
            TimeText.text = TotalTime.ToString() + " s";
            if (TotalTime <= 0)
            {
                // The label is set back to "10 s" for the next time the panel opens; then the
                // panel is hidden and the button action runs.
                TimeText.text = "10 s";
                Overforthebrush.SetActive(false);
                gamebutton.SureClick();
            }
        }
    }

}
