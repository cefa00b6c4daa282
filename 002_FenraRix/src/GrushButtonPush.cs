using UnityEngine;
using FenraRix;
using UnityEngine.UI;

public class GrushButtonPush : MonoBehaviour {

	public GameObject ImageGrushButton;
	public AudioSource AudioBegin;

	void Start() 
	{
		ImageGrushButton.SetActive(false);
		// Registers an empty handler, so button-wait changes are received but nothing is shown or
		// played.
		GrushAPIScript.Instance.SetWaitingForButtonCallback((bool waiting) =>
			{
			});
	}
}
