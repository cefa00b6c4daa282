/*
 * Displays the session score and reveals stars the same way as CalculatingWinningScene, but keeps
 * nothing on disk and translates the label only for Chinese, English and Japanese.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;


public class CalculatingWinningScene2 : MonoBehaviour
{

    public GrushFactorCount grushFactorCount;
    public Visibility star1;
    public Visibility star2;
    public Visibility star3;
    public Text thisText;
    public int star1condition = 20;
    public int star2condition = 50;
    public int star3condition = 80;
    public List<int> factors = new List<int>();
    public List<string> times = new List<string>();
    int i = 0;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        int factor = this.grushFactorCount.totalFactor;

        // Any other system language leaves the text unchanged.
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

        // A star needs a score strictly above its threshold; with the defaults, 20 gives none and
        // 21 gives the first.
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
    /// Returns the list object itself; nothing in this class adds to it.
    /// </summary>
    public List<int> getFactor()
    {
        return factors;

    }
}
