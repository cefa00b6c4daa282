/*
 * Shows the finished session's score in the system language, reveals up to three stars, and on the
 * first frame records the score in three text files under the persistent data folder. Times.txt
 * holds one date per line, Factor.txt that day's average score, and Counts.txt how many sessions
 * the average covers; the three are written together so their lines match up. A new date appends a
 * line to each file, while a repeat on the same date rewrites the last lines of Factor.txt and
 * Counts.txt through ChangeData and IncreaseCounts. Save is separate and writes the in-memory
 * score list as a binary file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;


public class CalculatingWinningScene : MonoBehaviour
{

    /// <summary>
    /// Source of the score; totalFactor is read fresh every frame, so the label and stars follow it
    /// while the file save uses only the first frame's value.
    /// </summary>
    public GrushFactorCount grushFactorCount;
    public Visibility star1;
    public Visibility star2;
    public Visibility star3;
    public Text thisText;
    /// <summary>
    /// Star thresholds are exclusive: a score must be strictly above each value. With the defaults,
    /// a score of 50 shows star 1 only, and 81 shows all three.
    /// </summary>
    public int star1condition = 20;
    public int star2condition = 50;
    public int star3condition = 80;
    /// <summary>
    /// In-memory record: Update adds one date and one score per scene instance, and Save serializes
    /// factors.
    /// </summary>
    public List<int> factors = new List<int>();
    public List<string> times = new List<string>();
    int saves = 0;
    /// <summary>
    /// Written as the count for a new day's line; it stays 1 because the same-day branch updates
    /// the file, not this field.
    /// </summary>
    int firstCount = 1;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        int factor = this.grushFactorCount.totalFactor;

        // Update runs every frame, so saves limits the file update to once per instance of this
        // screen.
        if (saves == 0)
        {
            DateTime time = DateTime.Now;
            // The year is kept, so the same day in another year starts a new line.
            string date = time.ToString("yyyy-MM-dd");
            times.Add(date);
            factors.Add(factor);

            // Times.txt decides the path: when it is missing, all three files are started
            // together, so they are expected to be present or absent as a set.
            if (IsFile(Application.persistentDataPath, "Times.txt"))
            {

                // Only the last stored date matters, because the last line of each file always
                // describes the most recent day.
                ArrayList storedTimes = LoadFile(Application.persistentDataPath, "Times.txt");
                // A different date starts a new day by appending one line to each file, which
                // keeps line n of all three files describing the same day.
                if (!date.Equals(storedTimes[storedTimes.Count - 1]))
                {
                    firstCount = 1;
                    CreateFile2(Application.persistentDataPath, "Times.txt", date);
                    CreateFile(Application.persistentDataPath, "Factor.txt", factor);
                    CreateFile(Application.persistentDataPath, "Counts.txt", firstCount);
                }
                else
                {

                    ArrayList storedFactors = LoadFile(Application.persistentDataPath, "Factor.txt");
                    ArrayList storedCounts = LoadFile(Application.persistentDataPath, "Counts.txt");
                    // Same day: the new score is folded into the stored average, weighted by the
                    // session count. Example: average 60 over 2 sessions plus a new 90 gives
                    // (2*60+90)/3 = 70. Integer division drops any fraction, so 60 then 61
                    // averages to 60.
                    int counts = int.Parse((string)storedCounts[storedCounts.Count - 1]);
                    int initFactor = int.Parse((string)storedFactors[storedFactors.Count-1]);
                    int final_value = (counts * initFactor + factor) / (counts + 1);
                    // The line count is passed as the 1-based line number, so the last line is the
                    // one replaced.
                    ChangeData(Application.persistentDataPath, "Factor.txt", storedFactors.Count, final_value);
                    IncreaseCounts(Application.persistentDataPath, "Counts.txt", storedCounts.Count);
                }


            }
            else
            {
                CreateFile2(Application.persistentDataPath, "Times.txt", date);
                CreateFile(Application.persistentDataPath, "Factor.txt", factor);
                CreateFile(Application.persistentDataPath, "Counts.txt", firstCount);
            }
            saves++;
        }

        // Languages outside these branches leave the text as it was set in the scene.
        if (("ChineseSimplified" == Application.systemLanguage.ToString()) || (Application.systemLanguage.ToString() == "Chinese"))
        {
            thisText.text = "分数: " + factor;
        }
        else if ("English" == Application.systemLanguage.ToString())
        {
            thisText.text = "Score: " + factor;
        }
        else if ("Japanese" == Application.systemLanguage.ToString())
        {
            thisText.text = "ハイスコア: " + factor;
        }
        else if ("Spanish" == Application.systemLanguage.ToString())
        {
            thisText.text = "Puntuación: " + factor;
        }
        else if ("German" == Application.systemLanguage.ToString())
        {
            thisText.text = "Punkte: " + factor;
        }

        // These checks run every frame, so a score that rises past a threshold later still reveals
        // its star; nothing here hides a star again.
        if (factor > star1condition)
        {
            star1.MakeVisible();
        }

        if (factor > star2condition)
        {
            star2.MakeVisible();
        }

        if (factor > star3condition)
        {
            star3.MakeVisible();
        }
    }


    /// <summary>
    /// Returns the list object itself, so callers see and can change the same entries.
    /// </summary>
    public List<int> getFactor()
    {
        return factors;

    }
    /// <summary>
    /// Overwrites factor.dat with a binary copy of the factors list; this file is separate from the
    /// three text files Update keeps.
    /// </summary>
    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/factor.dat");
        bf.Serialize(file, factors);
        file.Close();
    }

    /// <summary>
    /// lineNumber is 1-based and the whole line is replaced. A number past the end throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void ChangeData(string path, string name, int lineNumber, int  factor)
    {
        // The whole file is read into memory and rewritten, which is how a single line can be
        // replaced.
        string[] fileListAry = File.ReadAllLines(path + "/" + name);
        fileListAry[lineNumber-1] = factor + string.Empty;
        File.WriteAllLines(path + "/" + name, fileListAry);
    }

    /// <summary>
    /// Same 1-based line rule as ChangeData; the line must hold an integer or int.Parse throws, and
    /// the value is stored back one higher.
    /// </summary>
    private void IncreaseCounts(string path, string name, int lineNumber)
    {
        string[] fileListAry = File.ReadAllLines(path + "/" + name);
        int counts = int.Parse(fileListAry[lineNumber-1]) + 1;
        fileListAry[lineNumber-1] = counts + string.Empty;
        File.WriteAllLines(path + "/" + name, fileListAry);
    }

    /// <summary>
    /// Appends one line holding info, creating the file first if needed; CreateFile2 does the same
    /// for a string and is used for the dates.
    /// </summary>
    private void CreateFile(string path, string name, int info)
    {
        StreamWriter sw;
        FileInfo t = new FileInfo(path + "/" + name);
        if (!t.Exists)
        {
            sw = t.CreateText();
        }
        else
        {
            sw = t.AppendText();
        }
        sw.WriteLine(info);
        sw.Dispose();
    }

    private void CreateFile2(string path, string name, string info)
    {
        StreamWriter sw;
        FileInfo t = new FileInfo(path + "/" + name);
        if (!t.Exists)
        {
            sw = t.CreateText();
        }
        else
        {
            sw = t.AppendText();
        }
        sw.WriteLine(info);
        sw.Dispose();
    }

    private bool IsFile(string path, string name)
    {
        FileInfo t = new FileInfo(path + "/" + name);
        if (!t.Exists)
        {
            return false;
        }

        return true;
    }



    /// <summary>
    /// Returns every line of the file in order as strings, or null if it cannot be opened; callers
    /// cast entries back to string before parsing.
    /// </summary>
    private ArrayList LoadFile(string path, string name)
    {
        StreamReader sr = null;
        try
        {
            sr = File.OpenText(path + "/" + name);
        }
        catch (Exception)
        {
            return null;
        }
        string line;
        ArrayList arrlist = new ArrayList();
        while ((line = sr.ReadLine()) != null)
        {
            arrlist.Add(line);

        }
        sr.Close();
        sr.Dispose();
        return arrlist;
    }


}
