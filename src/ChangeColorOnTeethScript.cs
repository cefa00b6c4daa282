/*
 * Colours each tooth model under this object by its identifier. Start gathers every ToothScript in
 * the hierarchy once. Each SetGrushFactorColor method then maps a tooth's letter, A to T, to a
 * position in a parallel list of values read from a TMPLastGrushSession, painting 1 red, 2 yellow
 * and 3 green. The three methods differ only in which set of session fields they read and in how
 * they handle any other value: the first two log it and leave the colour, the third restores the
 * original colour. They must run after Start, since teeth is filled there.
 */
using FenraRix;
using System.Collections.Generic;
using UnityEngine;

public class ChangeColorOnTeethScript : MonoBehaviour
{
    /// <summary>
    /// Filled once in Start, so teeth added to the hierarchy later are not coloured.
    /// </summary>
    private ToothScript[] teeth;

    void Start()
    {
        teeth = GetComponentsInChildren<ToothScript>();
    }

    void Update()
    {
    }

    /// <summary>
    /// Fixed colouring by identifier alone, with no session data: T red, the listed letters yellow,
    /// all others green.
    /// </summary>
    void setColor()
    {
        foreach (ToothScript tooth in teeth)
        {
            Color newColor;
            if (tooth.Identifier == "T")
            {
                if (ColorUtility.TryParseHtmlString("#FF0000FF", out newColor))
                {
                    // Setting material.color through Renderer.material gives that renderer its own
                    // material copy, so only this tooth changes.
                    tooth.GetComponentInChildren<Renderer>().material.color = newColor;
                }
            }
            else if (tooth.Identifier == "K" || tooth.Identifier == "B" || tooth.Identifier == "L" || tooth.Identifier == "M" || tooth.Identifier == "G" || tooth.Identifier == "R" || tooth.Identifier == "S" || tooth.Identifier == "J")
            {
                if (ColorUtility.TryParseHtmlString("#FAFE04FF", out newColor))
                {
                    tooth.GetComponentInChildren<Renderer>().material.color = newColor;
                }
            }
            else
            {
                if (ColorUtility.TryParseHtmlString("#00B050FF", out newColor))
                {
                    tooth.GetComponentInChildren<Renderer>().material.color = newColor;
                }
            }
        }
    }

    public void SetGrushFactorColor(TMPLastGrushSession lgs)
    {
        // The two lists are parallel: position k of the letters matches position k of the values.
        // Example: a tooth with identifier C finds index 2 and reads lgs.Co. An identifier outside
        // A to T gives -1 from IndexOf, and the lookup then throws.
        List<string> rootIdentifiers = new List<string> { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T" };
        List<int> grushFactors = new List<int> { lgs.Ao, lgs.Bo, lgs.Co, lgs.Do, lgs.Eo, lgs.Fo, lgs.Go, lgs.Ho, lgs.Io, lgs.Jo, lgs.Ko, lgs.Lo, lgs.Mo, lgs.No, lgs.Oo, lgs.Po, lgs.Qo, lgs.Ro, lgs.So, lgs.To };

        foreach (ToothScript tooth in teeth)
        {
            int index = rootIdentifiers.IndexOf(tooth.Identifier);
            if (grushFactors[index] == 1)
            {
                MakeTeethRed(tooth);
            }
            else if (grushFactors[index] == 2)
            {
                MakeTeethYellow(tooth);
            }
            else if (grushFactors[index] == 3)
            {
                MakeTeethGreen(tooth);
            }
            else
            {
                // Values other than 1, 2 and 3 leave the tooth's current colour.
                Debug.Log("Something wrong when reading grushfactor of " + tooth.Identifier);
            }
        }
    }
    public void SetGrushFactorColor2(TMPLastGrushSession lgs)
    {
        List<string> rootIdentifiers = new List<string> { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T" };
        // Same mapping as SetGrushFactorColor, reading the fields ending in i.
        List<int> grushFactors = new List<int> { lgs.Ai, lgs.Bi, lgs.Ci, lgs.Di, lgs.Ei, lgs.Fi, lgs.Gi, lgs.Hi, lgs.Ii, lgs.Ji, lgs.Ki, lgs.Li, lgs.Mi, lgs.Ni, lgs.Oi, lgs.Pi, lgs.Qi, lgs.Ri, lgs.Si, lgs.Ti };

        foreach (ToothScript tooth in teeth)
        {
            int index = rootIdentifiers.IndexOf(tooth.Identifier);
            if (grushFactors[index] == 1)
            {
                MakeTeethRed(tooth);
            }
            else if (grushFactors[index] == 2)
            {
                MakeTeethYellow(tooth);
            }
            else if (grushFactors[index] == 3)
            {
                MakeTeethGreen(tooth);
            }
            else
            {
                Debug.Log("Something wrong when reading grushfactor of " + tooth.Identifier);
            }
        }
    }

    public void SetGrushFactorColor3(TMPLastGrushSession lgs)
    {
        List<string> rootIdentifiers = new List<string> { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T" };
        // Same mapping again, over the fields ending in b.
        List<int> grushFactors = new List<int> { lgs.Ab, lgs.Bb, lgs.Cb, lgs.Db, lgs.Eb, lgs.Fb, lgs.Gb, lgs.Hb, lgs.Ib, lgs.Jb, lgs.Kb, lgs.Lb, lgs.Mb, lgs.Nb, lgs.Ob, lgs.Pb, lgs.Qb, lgs.Rb, lgs.Sb, lgs.Tb };

        foreach (ToothScript tooth in teeth)
        {
            int index = rootIdentifiers.IndexOf(tooth.Identifier);
            if (grushFactors[index] == 1)
            {
                MakeTeethRed(tooth);
            }
            else if (grushFactors[index] == 2)
            {
                MakeTeethYellow(tooth);
            }
            else if (grushFactors[index] == 3)
            {
                MakeTeethGreen(tooth);
            }
            else
            {
                // Unlike the other two methods, an unmatched value resets the tooth to the
                // original colour, so earlier colours do not linger.
                MakeTeethOrig(tooth);
            }
        }
    }

    private void MakeTeethRed(ToothScript tooth)
    {
        Color red;
        // TryParseHtmlString reads #RRGGBBAA here, so the final FF is a fully opaque alpha; if
        // parsing failed, the tooth would keep its colour.
        if (ColorUtility.TryParseHtmlString("#FF0000FF", out red))//Define the color hexadecimal code
        {
            tooth.GetComponentInChildren<Renderer>().material.color = red;
        }
    }

    private void MakeTeethGreen(ToothScript tooth)
    {
        Color green;
        if (ColorUtility.TryParseHtmlString("#00B050FF", out green))//Define the color hexadecimal code
        {
            tooth.GetComponentInChildren<Renderer>().material.color = green;
        }
    }

    private void MakeTeethYellow(ToothScript tooth)
    {
        Color yellow;
        if (ColorUtility.TryParseHtmlString("#FAFE04FF", out yellow))//Define the color hexadecimal code
        {
            tooth.GetComponentInChildren<Renderer>().material.color = yellow;
        }
    }

    private void MakeTeethOrig(ToothScript tooth)
    {
        Color orig;
        if (ColorUtility.TryParseHtmlString("#CCBF96FF", out orig))//Define the color hexadecimal code
        {
            tooth.GetComponentInChildren<Renderer>().material.color = orig;
        }
    }
}
