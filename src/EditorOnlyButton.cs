/*
 * Hides its parent canvas outside the Unity editor, and its button handler asks the Grush API
 * instance to shut down, logging when that completes.
 */
using UnityEngine;

public class EditorOnlyButton : MonoBehaviour
{
	public GameObject ParentCanvas;

	// Use this for initialization
	void Start()
	{
		if (!Application.isEditor && ParentCanvas != null)
		{
			ParentCanvas.SetActive(false);
		}
	}

	public void OnDeinitializeButton()
	{
		FenraRix.GrushAPIScript.Instance.Shutdown(() =>
		{
			Debug.Log("shutdown complete");
		}, true);
	}
}
