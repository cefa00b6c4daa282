using UnityEngine;
using FenraRix;

public class Begin : MonoBehaviour
{
    private LiveGrushScript _LiveGrushScript;
    public AudioSource bg;
    // Use this for initialization
    void Start()
    {
        _LiveGrushScript = FindObjectOfType<LiveGrushScript>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    
    /// <summary>
    /// Signals the device button as pushed to the scene's LiveGrush, found in Start.
    /// </summary>
    public void mMakeVisibility()
    {
        _LiveGrushScript.ButtonPushed = true;
    }

    public void playBg()
    {
        bg.Play();
    }
}
