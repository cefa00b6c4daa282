/*
 * Shows one status panel at a time from theMessages for the brush connection flow: scanning, place
 * the brush, and no data received. Start picks a language code from the system language and, for
 * Chinese only, rewrites the texts. PlaceBrush uses that code to choose a voice clip when the yes
 * object is active.
 */
using UnityEngine;
using System.Collections.Generic;
using FenraRix;
using UnityEngine.UI;

public class BlueToothMessageScript : MonoBehaviour {	
	public LiveGrushScript liveGrush;	
	public int CurrentSelected = 0;
	public List<Visibility> theMessages;
	public SoundController soundController;

	private bool active = false;
	public int language= 0;//0=en|1=ch|2=en|3=ja|4=es

	public GameObject yes;

	public Text tit;
	public Text df_text;
	public Text Good_text;

	// Use this for initialization
	void Start()
	{
		CloseAll();
		// Both the simplified and the generic Chinese system language select code 1; other
		// languages keep the texts set in the scene.
		if ("ChineseSimplified" == Application.systemLanguage.ToString() || Application.systemLanguage.ToString() == "Chinese")
		{
			language = 1;
			tit.text = "";
			theMessages[0].transform.GetChild(2).GetComponent<Text>().text = "搜索牙刷";
			theMessages[1].transform.GetChild(2).GetComponent<Text>().text = "请水平持有牙刷按下按钮";
			df_text.text = "得分:";
			Good_text.text = "拥有健康牙齿，笑容更美丽。";

		}
		else
		{
            if ("English" == Application.systemLanguage.ToString())
			{
				language = 2;
			}
			else if ("Japanese" == Application.systemLanguage.ToString())
			{
				language = 3;
			}
			else if ("Spanish" == Application.systemLanguage.ToString())
			{
				language = 4;
			}

		}
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Scanning()
	{
		// Each show method hides everything before showing its panel, so only one is visible;
		// indices 0 to 2 need theMessages to hold at least three entries.
		CloseAll();
		theMessages[0].MakeVisible();
	}

	public void PlaceBrush()
	{
		CloseAll();
		theMessages[1].MakeVisible();
		// Language 0 stays set when the system language matches none of the checks, and then no
		// voice is played.
		if (yes.active)
        {
            if(language==1)
            {
                soundController.playVoice(12);
            }
			else if (language == 2)
            {
                soundController.playVoice(0);
            }
            else if (language == 3)
            {
                soundController.playVoice(24);
            }
            else if (language == 4)
            {
                soundController.playVoice(36);
            }

        }
	}


	public void NotReceivingGrush()
	{
		CloseAll();
		theMessages[2].MakeVisible();
	}

	public void closeWindow()
	{
		CloseAll();
	}

	public void CloseAll()
	{
		if (theMessages != null)
		{
			// hide all messages
			foreach (Visibility mg in theMessages)
			{
				mg.MakeInvisible();
			}
		}
	}
}
