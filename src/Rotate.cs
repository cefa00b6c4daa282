/*
 * Drives a 3D tooth model with two UI actions. Rotating flips the whole base 180° between outer
 * and inner views, and Open swings the upper and lower jaws apart by 45° each. biteCount and
 * rotateCount, each 0 or 1, record the current pose. Update reads them every frame to pick which
 * of three position labels is shown. Each action also reports the new pose to a BrushRecord.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using FenraRix;
using UnityEngine;
using UnityEngine.UI;

public class Rotate : MonoBehaviour
{
    ToothScript[] teeth;
    #region Variables
    /// <summary>
    /// Rotating calls BrushRecord only when this is true. Open calls it regardless of this flag.
    /// </summary>
    public bool _datahas;
    private TMPLastGrushSession lastGrushSessionData;
    public GameObject toothbase;
    ChangeColorOnTeethScript changeColor;

    public GameObject upper;
    public GameObject lower;

    public Button rotatebut;
    public Button openbut;

    /// <summary>
    /// Both counters toggle only between 0 and 1, and Rotating and Open undo each other's pose
    /// before applying their own.
    /// </summary>
    public int biteCount = 0;
    public int rotateCount = 0;

    public Text Position1;
    public Text Position2;
    public Text Position3;

    public BrushRecord br;

    #endregion
    // Use this for initialization
    void Start()
    {
        // The bool result is discarded here, and Load only fills lastGrushSessionData.
        Load();

        teeth = GetComponentsInChildren<ToothScript>();
        Position1.gameObject.SetActive(true);
        Position2.gameObject.SetActive(false);
        Position3.gameObject.SetActive(false);

    }

    // Update is called once per frame
    void Update()
    {

        // Order matters. For example, with rotateCount 0 and biteCount 1, Position1 is first
        // turned on and then off, so only Position3 shows.
        if (rotateCount == 1)
        {

            Position1.gameObject.SetActive(false);
            Position2.gameObject.SetActive(true);
        }
        if (rotateCount == 0)
        {
            Position1.gameObject.SetActive(true);
            Position2.gameObject.SetActive(false);
        }
        if (biteCount == 1)
        {
            Position3.gameObject.SetActive(true);
            Position1.gameObject.SetActive(false);
        }
        if (biteCount == 0)
        {
            Position3.gameObject.SetActive(false);
        }
    }

    public void Rotating()
    {

        // An open jaw is closed first by reversing the ±45° turns, so a flip always starts from a
        // closed bite.
        if (biteCount == 1)
        {
            upper.transform.Rotate(45, 0, 0);
            lower.transform.Rotate(-45, 0, 0);
            biteCount = 0;
        }

        if (rotateCount == 0)
        {
            Debug.Log("rotateCount: " + rotateCount);
            // From rotateCount 0, the base turns 180° to show the inside and rotateCount becomes
            // 1. A second call turns it another 180° back.
            toothbase.transform.Rotate(0f, 180f, 0);
            rotateCount = 1;
            if (_datahas)
            {
                br.BrushInSide();
            }
        }
        else
        {
            toothbase.transform.Rotate(0f, 180f, 0);
            rotateCount = 0;
            if (_datahas)
            {
                br.BrushOutSide();
            }
        }
    }
    public void Open()
    {
        // Open first returns to the outer view so the jaws open facing front.
        if (rotateCount == 1)
        {
            toothbase.transform.Rotate(0f, 180f, 0);
            rotateCount = 0;
        }
        if (biteCount == 0)
        {
            // Upper turns −45° and lower +45°, and the else branch applies the exact inverse to
            // close the jaws.
            br.BrushBiting();
            upper.transform.Rotate(-45, 0, 0);
            lower.transform.Rotate(45, 0, 0);
            biteCount = 1;
        }
        else
        {
            br.BrushOutSide();
            upper.transform.Rotate(45, 0, 0);
            lower.transform.Rotate(-45, 0, 0);
            biteCount = 0;
        }
    }
    public Boolean Load()
    {
        // The same path is built twice, once for the check and once for opening the file.
        if (File.Exists(Application.persistentDataPath + "/lastGrushSession.dat"))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TMPLastGrushSession));
            FileStream file = File.Open(Application.persistentDataPath + "/lastGrushSession.dat", FileMode.Open);
            try
            {
                // The finally block closes the file even when Deserialize throws. The exception
                // still propagates to the caller.
                lastGrushSessionData = (TMPLastGrushSession)serializer.Deserialize(XmlReader.Create(file));
            }
            finally
            {
                file.Close();
            }
            // True only when the file exists and deserializes to a non-null object.
            if (lastGrushSessionData != null)
            {
                return true;
            }
        }
        return false;
    }
}
