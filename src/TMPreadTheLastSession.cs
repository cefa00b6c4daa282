/*
 * Loads the last saved session record from lastGrushSession.dat in the persistent data folder with
 * an XmlSerializer. In Start, it writes the record's date into three Text fields. On the first
 * Update where a record is present, it passes the record to changeColor.SetGrushFactorColor. Load
 * returns true only when the file exists and deserializes to a non-null object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class TMPreadTheLastSession : MonoBehaviour
{
    TMPLastGrushSession lastGrushSessionData;
    public Text dataPlace;
    public Text dataPlaceC;
    public Text dataPlaceJ;
    public ChangeColorOnTeethScript changeColor;
    private bool colorSet;
    // Start is called before the first frame update
    void Start()
    {
        if (Load()){
           dataPlace.text = lastGrushSessionData.date;

           dataPlaceC.text = lastGrushSessionData.date;
           dataPlaceJ.text = lastGrushSessionData.date;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // colorSet limits this to at most one frame. The null check keeps it from running when
        // Load found no file.
        if (!colorSet && lastGrushSessionData != null)
        {
            colorSet = true;
            changeColor.SetGrushFactorColor(lastGrushSessionData);
        }
    }

    public bool Load()
    {
        if (File.Exists(Application.persistentDataPath + "/lastGrushSession.dat"))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TMPLastGrushSession));
            FileStream file = File.Open(Application.persistentDataPath + "/lastGrushSession.dat", FileMode.Open);
            // Read as DataCenterScript.Save writes it; Deserialize throws if the file holds anything
            // other than that XML.
            try
            {
                lastGrushSessionData = (TMPLastGrushSession)serializer.Deserialize(XmlReader.Create(file));
            }
            finally
            {
                // Closing in finally releases the file handle even when Deserialize throws. That
                // exception is not caught here, so it still passes out of Load and Start.
                file.Close();
            }
            if (lastGrushSessionData != null)
                return true;
        }

        return false;
    }
}
