using UnityEngine;
using FenraRix;
using UnityEngine.UI;

public class BrushPlacement : MonoBehaviour {

	public Text theText;

	
	void OnEnable() {
		// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled label from
		// receiving static events.
		GrushAPIScript.OnToothUpdate += OnToothUpdate;
	}

	void OnDisable() {
		GrushAPIScript.OnToothUpdate -= OnToothUpdate;
	}
		
	void Start() {
		theText.text = "Brush position";
	}

	
	void Update() {

	}


	/// <summary>
	/// Shows the first and second dash-separated fields of the update's text: the tooth and the
	/// surface.
	/// </summary>
	void OnToothUpdate(ToothUpdateScript toothUpdate) {

		string[] splitArray = splitToothUpdate (toothUpdate);

		theText.text = splitArray [0] + " " + splitArray [1];
	}


	//This makes the split array for the onToothUpdate
	private string[] splitToothUpdate(ToothUpdateScript toothUpdate)
	{
		string toothUpdateString = toothUpdate.ToString ();

		char seperator = '-';
		return toothUpdateString.Split (seperator);

	}

}
