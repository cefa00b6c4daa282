using UnityEngine;
using FenraRix;
using UnityEngine.UI;

public class GrushButtonPush : MonoBehaviour {

	public GameObject ImageGrushButton;
	public AudioSource AudioBegin;

	void Start() 
	{
		ImageGrushButton.SetActive(false);
		// The image shows while the brush waits for its button; AudioBegin plays when the wait begins.
		GrushAPIScript.Instance.SetWaitingForButtonCallback((bool waiting) =>
			{
				if (waiting && !ImageGrushButton.activeSelf)
					AudioBegin.Play();
				ImageGrushButton.SetActive(waiting);
			});
	}
}
