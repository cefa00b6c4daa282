using System;
using System.Collections.Generic;
using FenraRix;
using UnityEngine;
using UnityEngine.UI;

public class GobrushButton : MonoBehaviour
{
	public Text timetext;

	public Text modeltext;

	private byte[] data;

	public LiveGrushScript LiveGrush;

	public MonsterObject mo;

	private static Dictionary<string, int> modelMap;

	public float brushtime = 120f;

	public void Gobrushbutton()
	{
		// Gettime runs before the flag check, so brushtime is updated even when no command is
		// sent.
		byte duration = Gettime(timetext);
		if (LiveGrush._charCommandsbool)
		{
			byte mode = Getmode(modeltext);
			// Time since 1970-01-01 is measured from local DateTime.Now, and only the first four
			// bytes that UTCdata returns go into the packet.
			TimeSpan timeSpan = DateTime.Now - new DateTime(1970, 1, 1);
			byte[] array = LiveGrush.UTCdata(timeSpan);
			// Eight-byte packet: four time bytes, then the mode, then the duration in seconds,
			// then two zero bytes.
			data = new byte[8]
			{
				array[0],
				array[1],
				array[2],
				array[3],
				mode,
				duration,
				0,
				0
			};
			LiveGrush.SendCommandBytes(data, Debugbtlog);
		}
	}

	private byte Getmode(Text text)
	{
		byte result = 1;
		string text2 = text.text;
		if (text2 != null)
		{
			// The map is static and filled on first use, so every instance shares it.
			if (modelMap == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add("White", 0);
				dictionary.Add("美白", 1);
				dictionary.Add("Clean", 2);
				dictionary.Add("清洁", 3);
				dictionary.Add("Polish", 4);
				dictionary.Add("抛光", 5);
				dictionary.Add("Massage", 6);
				dictionary.Add("按摩", 7);
				dictionary.Add("Sensitive", 8);
				dictionary.Add("敏感", 9);
				modelMap = dictionary;
			}
			if (modelMap.TryGetValue(text2, out int value))
			{
				// English and Chinese labels are paired onto one mode code. For example, "Clean"
				// (2) and "清洁" (3) both give 2, and unknown text keeps the default 1.
				switch (value)
				{
				case 10:
					break;
				case 0:
					result = 1;
					break;
				case 1:
					result = 1;
					break;
				case 2:
					result = 2;
					break;
				case 3:
					result = 2;
					break;
				case 4:
					result = 3;
					break;
				case 5:
					result = 3;
					break;
				case 6:
					result = 4;
					break;
				case 7:
					result = 4;
					break;
				case 8:
					result = 5;
					break;
				case 9:
					result = 5;
					break;
				}
			}
		}
		return result;
	}

	private byte Gettime(Text text)
	{
		// Any text other than "2:00" or "2:30" returns 96 and leaves brushtime unchanged. For
		// example, "2:30" gives 150.
		byte result = 96;
		string text2 = text.text;
		if (text2 != null)
		{
			if (text2 == "2:00")
			{
				result = 120;
				brushtime = 120f;
			}
			else if (text2 == "2:30")
			{
				result = 150;
				brushtime = 150f;
			}
		}
		return result;
	}

	/// <summary>
	/// Passed to SendCommandBytes as its callback.
	/// </summary>
	private void Debugbtlog()
	{
		Debug.Log("成功发送" + data);
	}
}
