using UnityEngine;
using UnityEngine.SceneManagement;

public class Visibility : MonoBehaviour {

    public GameObject theObject;
    public bool visible = true;

    // Use this for initialization
    void Start () {
        // The start state comes from the inspector field, so the object begins in the state set
        // there.
        if(visible)
        {
            theObject.SetActive(true);
        }
        else
        {
            theObject.SetActive(false);
        }
            
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Sets the object to be shown
    /// </summary>
    public void MakeVisible()
    {
        theObject.SetActive(true);
        visible = true;
    }

    /// <summary>
    /// Sets the object to hide
    /// </summary>
    public void MakeInvisible()
    {
        theObject.SetActive(false);
        visible = false;
    }

    /// <summary>
    /// Changes the object's visibility state
    /// </summary>
    public void CangeVisibility()
    {
        if (visible)
        {
            theObject.SetActive(false);
            visible = false;
        }
        else
        {
            theObject.SetActive(true);
            visible = true;
        }
    }

    public void GoToLogin()
    {
        // The scene named "LogIn" must be in the build settings or loading fails.
        SceneManager.LoadScene("LogIn");
    }
}
