/*
 * While enabled, receives tooth updates from GrushAPIScript, logs each one and lightens that
 * tooth's color by WhiteMultiplier. It draws the latest messages in a text area across the bottom
 * fifth of the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using FenraRix;

public class GameExampleScript : MonoBehaviour
{
	private Rect _messageRectangle;
	private List<string> _messageList = new List<string>();

	public int MaxMessages = 3;
	public float WhiteMultiplier = 1.05f;

	void Start()
	{
		var rectHeight = Screen.height * 0.2f;
		_messageRectangle = new Rect(5, Screen.height - rectHeight, Screen.width - 5, rectHeight - 5);
	}

	/// <summary>
	/// Unsubscribing in OnDisable stops a disabled object from receiving updates.
	/// </summary>
	void OnEnable()
	{
		GrushAPIScript.OnToothUpdate += OnToothUpdate;
	}

	void OnDisable()
	{
		GrushAPIScript.OnToothUpdate -= OnToothUpdate;
	}

	void Update()
	{
	}

	private void Message(string message)
	{
		_messageList.Add(message);
		// The list keeps at most MaxMessages entries, dropping the oldest.
		if (_messageList.Count > MaxMessages)
		{
			_messageList.RemoveAt(0);
		}
	}

	private void OnToothUpdate(ToothUpdateScript toothUpdate)
	{
		var msg = toothUpdate.ToString();
		Debug.Log(msg);
		Message(msg);
		// The scaling compounds, so with 1.05 a tooth updated three times ends at about 1.158
		// times its color.
		toothUpdate.Tooth.ToothColor *= WhiteMultiplier;
	}

	void OnGUI()
	{
		GUI.skin.textArea.fontSize = 36;
		if (_messageList != null && _messageList.Count > 0)
		{
			string s = string.Empty;
			for (int i = 0; i < _messageList.Count; i++)
			{
				s += _messageList[i] + "\r\n";
			}
			GUI.TextArea(_messageRectangle, s);
		}
	}
}
