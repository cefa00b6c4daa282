/*
 * Collects per-surface brushing factors for one session, pairs them up and writes them to an XML
 * file when the last monster is gone. Start picks a language code from the system language and
 * builds the sixty surface ids. AddGrushSessionData feeds factors into the session object and the
 * score counter. OnLastMonsterGone runs FinalizeGrushFactor and then Save, which flattens the
 * session dictionary into a TMPLastGrushSession with a date whose format depends on the language.
 * Exit events from the toothbrush add contact time per surface into a separate dictionary, and
 * Load reads the saved file back into lastGrushSessionData.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using FenraRix;

public class DataCenterScript : MonoBehaviour {

	public RegisterData theUser;
	public GrusherData thePlayer;
	public List<GrusherData> theGrusherDatas;
	
	public GrushSessionData currentGrushSessionData;
	public GrushFactorCount grushFactorCount;

	public bool userAgreement = false;
	bool remember = false ;
	string Avatar;
	string Material;

	System.Collections.Generic.Dictionary<string, int> grushfactor;
	int CumulativeGrushfactor;
	
	UnityEngine.Time timestamp;
	LocationInfo location;

    TMPLastGrushSession lastGrushSessionData;
    private List<string> surfaces;
    private Dictionary<FenraRix.ToothSurfaceScript, TimeSpan> timeSpentOnSurface;

    /// <summary>
    /// Language code set once in Start: 1 for Chinese (simplified or plain), 2 English, 3 Japanese,
    /// 4 Spanish, 5 German; any other system language leaves it at 0, and CreateTMPLastGrushSession
    /// then writes no date.
    /// </summary>
    public int language;

	/// <summary>
	/// Unsubscribing in OnDisable keeps the static events from calling this instance once it is
	/// disabled.
	/// </summary>
	void OnEnable()
	{
		GrushAPIScript.OnToothUpdate += OnToothUpdate;
		EventController.OnLastMonsterGone += OnLastMonsterGone;
	}
	
	void OnDisable()
	{
		GrushAPIScript.OnToothUpdate -= OnToothUpdate;
		EventController.OnLastMonsterGone -= OnLastMonsterGone;
	}
	void Start () {
        		
		if("ChineseSimplified" == Application.systemLanguage.ToString() 
		   || Application.systemLanguage.ToString() == "Chinese")
		{
			language = 1;
		}
		else if("English" == Application.systemLanguage.ToString())
		{
			language = 2;
		}
		else if("Japanese" == Application.systemLanguage.ToString())
		{
			language = 3;
		}
		else if("Spanish" == Application.systemLanguage.ToString())
		{
			language = 4;
		}
		else if("German" == Application.systemLanguage.ToString())
		{
			language = 5;
		}

        // Created here rather than at declaration, so the Exit handling in
        // UpdateTimeSpentOnSurface relies on Start having run first.
        timeSpentOnSurface = new Dictionary<ToothSurfaceScript, TimeSpan>();

        theGrusherDatas=new List<GrusherData>();
        currentGrushSessionData = new GrushSessionData();

		// Must run before FinalizeGrushFactor, which indexes the list built here.
		MakeSurfaceIds();
	}
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Builds sixty ids in letter-major order: Ab, Ai, Ao, Bb, Bi, Bo, and so on up to Tb, Ti, To.
	/// The id at index 3k+s has letter k and suffix b, i or o for s = 0, 1, 2, so the same suffix
	/// of the next letter sits three places later, which FinalizeGrushFactor relies on.
	/// </summary>
	private void MakeSurfaceIds()
	{
		surfaces = new List<string>();
		foreach(string num in new List<string> {"A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T"})
		{
			surfaces.Add(num+ "b");	
			surfaces.Add(num+ "i");
			surfaces.Add(num+ "o");
		}
	}

	private void FinalizeGrushFactor()
	{
		// The bound is checked only after the three calls, so i starts each pass at 0, 6, 12 and
		// so on up to 54; after that pass it reaches 60 and the loop stops, having used each of
		// the sixty ids once.
		for(int i = 0 ; i < surfaces.Count; i+=3)
		{
			// Each i++ steps to the next surface and the loop adds 3 more, so i grows by 6 per
			// pass; pairs each surface of one letter with the same surface of the next (A with B,
			// C with D, ... S with T), the last pass reaching index 59.
			currentGrushSessionData.EqualizePair(surfaces[i], surfaces[3+i++]);
			currentGrushSessionData.EqualizePair(surfaces[i], surfaces[3+i++]);
			currentGrushSessionData.EqualizePair(surfaces[i], surfaces[3+i++]);
		}
	}

    /// <summary>
    /// Copies the session dictionary into the flat fields of TMPLastGrushSession, one branch per
    /// letter. Each lookup uses the Dictionary indexer, so a surface id missing from grushfactor
    /// throws KeyNotFoundException and Save stops before serializing.
    /// </summary>
    private TMPLastGrushSession CreateTMPLastGrushSession()
    {   
        TMPLastGrushSession tmpLastGrushSession = new TMPLastGrushSession();
        Dictionary<string, int> surface2GrushFactor = currentGrushSessionData.grushfactor;

		foreach(string num in new List<string> {"A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T"})
		{
			string b = num+"b";
			string i = num+"i";
			string o = num+"o";
			if (num == "A")
			{
				tmpLastGrushSession.Ao = surface2GrushFactor [o] ;
				tmpLastGrushSession.Ai = surface2GrushFactor [i] ;
				tmpLastGrushSession.Ab = surface2GrushFactor [b] ;
			}
			else if (num == "B")
			{
				tmpLastGrushSession.Bo = surface2GrushFactor [o] ;
				tmpLastGrushSession.Bi = surface2GrushFactor [i] ;
				tmpLastGrushSession.Bb = surface2GrushFactor [b] ;
			}
			else if (num == "C")
			{
				// For C through H and M through R, only the o and i values are copied; the b ids
				// of those letters are not read.
				tmpLastGrushSession.Co = surface2GrushFactor [o] ;
				tmpLastGrushSession.Ci = surface2GrushFactor [i] ;
			}
			else if (num == "D")
			{
				tmpLastGrushSession.Do = surface2GrushFactor [o] ;
				tmpLastGrushSession.Di = surface2GrushFactor [i] ;
			}
			else if (num == "E")
			{
				tmpLastGrushSession.Eo = surface2GrushFactor [o] ;
				tmpLastGrushSession.Ei = surface2GrushFactor [i] ;
			}
			else if (num == "F")
			{
				tmpLastGrushSession.Fo = surface2GrushFactor [o] ;
				tmpLastGrushSession.Fi = surface2GrushFactor [i] ;
			}
			else if (num == "G")
			{
				tmpLastGrushSession.Go = surface2GrushFactor [o] ;
				tmpLastGrushSession.Gi = surface2GrushFactor [i] ;
			}
			else if (num == "H")
			{
				tmpLastGrushSession.Ho = surface2GrushFactor [o] ;
				tmpLastGrushSession.Hi = surface2GrushFactor [i] ;
			}
			else if (num == "I")
			{
				tmpLastGrushSession.Io = surface2GrushFactor [o] ;
				tmpLastGrushSession.Ii = surface2GrushFactor [i] ;
				tmpLastGrushSession.Ib = surface2GrushFactor [b] ;
			}
			else if (num == "J")
			{
				tmpLastGrushSession.Jo = surface2GrushFactor [o] ;
				tmpLastGrushSession.Ji = surface2GrushFactor [i] ;
				tmpLastGrushSession.Jb = surface2GrushFactor [b] ;
			}
			else if (num == "K")
			{
				tmpLastGrushSession.Ko = surface2GrushFactor [o] ;
				tmpLastGrushSession.Ki = surface2GrushFactor [i] ;
				tmpLastGrushSession.Kb = surface2GrushFactor [b] ;
			}
			else if (num == "L")
			{
				tmpLastGrushSession.Lo = surface2GrushFactor [o] ;
				tmpLastGrushSession.Li = surface2GrushFactor [i] ;
				tmpLastGrushSession.Lb = surface2GrushFactor [b] ;
			}
			else if (num == "M")
			{
				tmpLastGrushSession.Mo = surface2GrushFactor [o] ;
				tmpLastGrushSession.Mi = surface2GrushFactor [i] ;
			}
			else if (num == "N")
			{
				tmpLastGrushSession.No = surface2GrushFactor [o] ;
				tmpLastGrushSession.Ni = surface2GrushFactor [i] ;
			}
			else if (num == "O")
			{
				tmpLastGrushSession.Oo = surface2GrushFactor [o] ;
				tmpLastGrushSession.Oi = surface2GrushFactor [i] ;
			}
			else if (num == "P")
			{
				tmpLastGrushSession.Po = surface2GrushFactor [o] ;
				tmpLastGrushSession.Pi = surface2GrushFactor [i] ;
			}
			else if (num == "Q")
			{
				tmpLastGrushSession.Qo = surface2GrushFactor [o] ;
				tmpLastGrushSession.Qi = surface2GrushFactor [i] ;
			}
			else if (num == "R")
			{
				tmpLastGrushSession.Ro = surface2GrushFactor [o] ;
				tmpLastGrushSession.Ri = surface2GrushFactor [i] ;
			}
			else if (num == "S")
			{
				tmpLastGrushSession.So = surface2GrushFactor [o] ;
				tmpLastGrushSession.Si = surface2GrushFactor [i] ;
				tmpLastGrushSession.Sb = surface2GrushFactor [b] ;
			}
			else if (num == "T")
			{
				tmpLastGrushSession.To = surface2GrushFactor [o];
				tmpLastGrushSession.Ti = surface2GrushFactor [i] ;
				tmpLastGrushSession.Tb = surface2GrushFactor [b] ;
			}
		}
        // Local time is used, and the month name from "MMMM" follows the current culture. Chinese
        // and Japanese get year-month-day, the other three get month name, day and year, and every
        // format is followed by a line break and 24-hour hours and minutes.
        System.DateTime dateTime = System.DateTime.Now;
        
		if(language == 1)
		{
			tmpLastGrushSession.date = dateTime.ToString ("yyyy-MM-dd") + "\n" + dateTime.ToString ("HH:mm");
		}
		else if(language == 2)
		{

			tmpLastGrushSession.date = dateTime.ToString ("MMMM dd, yyyy") + "\n" + dateTime.ToString ("HH:mm");
		}
		else if(language == 3)
		{
			tmpLastGrushSession.date = dateTime.ToString ("yyyy-MM-dd") + "\n" + dateTime.ToString ("HH:mm");
		}
		else if(language == 4)
		{
			tmpLastGrushSession.date = dateTime.ToString ("MMMM dd, yyyy") + "\n" + dateTime.ToString ("HH:mm");
		}
		else if(language == 5)
		{
			tmpLastGrushSession.date = dateTime.ToString ("MMMM dd, yyyy") + "\n" + dateTime.ToString ("HH:mm");
		}
		Debug.Log (tmpLastGrushSession.date);


        return tmpLastGrushSession;
	}
	/// <summary>
	/// The OnToothUpdate function will be run whenever the toothbrush moves.  The input
	/// parameter will always be one of two options: Enter or Exit.  An Enter event means
	/// the toothbrush has recently come in contact with a new tooth surface, while an
	/// Exit event means it has left the last tooth surface it was touching.  This can be
	/// used in conjunction with the timer to judge the amount of contact with the tooth
	/// surface without adding unnecessary code.
	/// </summary>
	void OnToothUpdate(ToothUpdateScript toothUpdate)
	{
        UpdateTimeSpentOnSurface(toothUpdate);
    }

    /// <summary>
    /// Only Exit events change the totals; Enter events are ignored because the surface's EnterTime
    /// is read when the surface is left. Each exit adds ExitTime minus EnterTime to that surface's
    /// running total, so a 3.5 s contact followed later by a 1 s contact on the same surface leaves
    /// 4.5 s.
    /// </summary>
    private void UpdateTimeSpentOnSurface(ToothUpdateScript toothUpdate)
    {
        ToothSurfaceScript toothSurface = toothUpdate.ToothSurface;

        if (timeSpentOnSurface.ContainsKey(toothSurface) && toothUpdate.Type == ToothUpdateScript.UpdateType.Exit)
        {
            TimeSpan timeOnSurface = toothSurface.ExitTime - toothSurface.EnterTime;
            timeSpentOnSurface[toothSurface] = timeSpentOnSurface[toothSurface] + timeOnSurface;
        }
        else if (!timeSpentOnSurface.ContainsKey(toothSurface) && toothUpdate.Type == ToothUpdateScript.UpdateType.Exit)
        {
            timeSpentOnSurface.Add(toothSurface, toothSurface.ExitTime - toothSurface.EnterTime);
        }
    }


    
   
	/// <summary>
	/// Keeps the surface's factor for the saved session and counts it in the score.
	/// </summary>
	public void AddGrushSessionData(string surfaceID , int factor)
	{
		currentGrushSessionData.AddGrushFactor (surfaceID, factor);
		grushFactorCount.AddFactor (factor);

	}




    public void Save()
    {
        // File.Create replaces any earlier file, so only the latest session is kept; the content
        // is XML despite the .dat name.
        XmlSerializer serializer = new XmlSerializer(typeof(TMPLastGrushSession));
        FileStream file = File.Create(Application.persistentDataPath + "/lastGrushSession.dat");

        TMPLastGrushSession data = CreateTMPLastGrushSession();

        serializer.Serialize(file, data);  

        file.Close();
   }
   
    public void Load()
    {
        
        // When no file exists, lastGrushSessionData keeps whatever it held before.
        if(File.Exists(Application.persistentDataPath + "/lastGrushSession.dat"))
        {   
            XmlSerializer serializer = new XmlSerializer(typeof(TMPLastGrushSession));
            FileStream file = File.Open(Application.persistentDataPath + "/lastGrushSession.dat", FileMode.Open);

            try
            {
                // DTD processing is prohibited and external resolution is disabled, so a document
                // containing a DTD raises XmlException and ends in the null branch below.
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                XmlReader reader = XmlReader.Create(file, settings);
                lastGrushSessionData = (TMPLastGrushSession)serializer.Deserialize(reader);
            }
            catch (InvalidOperationException)
            {
                // XmlSerializer reports content that does not match TMPLastGrushSession as
                // InvalidOperationException; either failure leaves the field null rather than
                // partly filled.
                lastGrushSessionData = null;
            }
            catch (XmlException)
            {
                lastGrushSessionData = null;
            }

            file.Close();

        }

       
    }

    /// <summary>
    /// The pairs are equalized before Save so the file holds the finalized factors; reversing the
    /// two calls would store the raw ones.
    /// </summary>
    void OnLastMonsterGone()
    {
        FinalizeGrushFactor();
        Save();
    }


}
